/*
 * Draws a flat strip through a list of points, each with its own position, width and color.
 * SetVertexCount sizes the point list and the mesh arrays and must come before the per-point
 * setters. Those setters mark the strip dirty, and UpdateMesh rebuilds it only then, at Start and
 * whenever the object is about to render. SetEndIndex reorders the triangle indices so the points
 * act as a ring.
 */
using UnityEngine;
using System.Collections.Generic; // This enables to use List<T>

[RequireComponent (typeof (MeshFilter), typeof (MeshRenderer))]


public class CustomLineRenderer : MonoBehaviour {

    public class CustomLineVertex
    {
        public Vector3 position = Vector3.zero;
        public Color color = Color.white;
        public float width = 1f;
    }

	Mesh  mesh;
    int[] indices;
    Vector2[] uvs;
	List<CustomLineVertex> points;
	bool  isDirty = false; // Whether something changed and the mesh needs updating
    float startLineWidth;

    void Awake () {
		// Initialize the mesh for rendering
		mesh = new Mesh ();
    
		points = new List<CustomLineVertex>();
        GetComponent<MeshFilter>().sharedMesh = this.mesh;
    }
	
	void Start () {
        UpdateMesh();
	}

    void OnWillRenderObject() {
        UpdateMesh();
    }

    /// <summary>
    /// Wraps past the last point back to 0, so with 4 points the next of 3 is 0, and
    /// GetPreviousIndex wraps below 0 to the last point.
    /// </summary>
    private int GetNextIndex(int i) {
        int j = i+1;
        if(j >= points.Count) {
            j-=points.Count;
        }
        return j;
    }

    private int GetPreviousIndex(int i) {
        int j = i-1;
        if(j < 0) {
            j+=points.Count;
        }
        return j;
    }

    void UpdateMesh() {
        
        if(isDirty) {
            Vector3 [] vertices = mesh.vertices;
            Vector3 [] normals  = mesh.normals;
            Color   [] colors   = mesh.colors;

            Vector3 lastNormal = Vector3.zero;

            for (int i = 0; i < points.Count-1; i++) {

                var realUp = Vector3.up;
                var realTangent = points[i + 1].position - points[i].position;

                // Crossing with world up gives a sideways direction in the horizontal plane, and
                // this direction is zero for a vertical segment.
                var itsVerticalDir = Vector3.Cross(realTangent, realUp);
                var itsVerticalDirNormal = itsVerticalDir.normalized;

                // Adding the previous segment's direction makes inner points use the bisector of
                // their two segments, and the first point uses its own segment alone.
                var itsAddition = lastNormal + itsVerticalDirNormal;
                var itsHalfDifference = itsAddition.normalized * points[i].width / 2f;

                vertices[i * 2]     = points[i].position - itsHalfDifference;
                vertices[i * 2 + 1] = points[i].position + itsHalfDifference;

                normals[i * 2] = normals[i * 2 + 1] = realUp;

                colors[i * 2] = colors[i * 2 + 1] = points[i].color;

                // The last point has no outgoing segment, so it is filled while handling the final
                // one, using that segment's direction unaveraged.
                if (i == points.Count - 2)
                {
                    vertices[i * 2 + 2] = points[i + 1].position - itsVerticalDirNormal * points[i + 1].width / 2;
                    vertices[i * 2 + 3] = points[i + 1].position + itsVerticalDirNormal * points[i + 1].width / 2;

                    normals[i * 2 + 2] = normals[i * 2 + 3] = realUp;
                    colors[i * 2 + 2] = colors[i * 2 + 3] = points[i+1].color;
                }

                lastNormal = itsVerticalDirNormal;
            }



            mesh.vertices = vertices;
            mesh.normals = normals;
            mesh.colors = colors;
            mesh.uv = uvs;

            // Mathf.Max keeps the size at zero when there are no points.
            int[] triangles = new int[Mathf.Max(points.Count - 1, 0) * 6];
            for (int j = 0; j < points.Count - 1; j++)
            {
                // Triangles go through indices rather than raw vertex numbers, so the order set by
                // SetEndIndex decides which points are joined.
                triangles[j * 6]     = indices[j * 2];
                triangles[j * 6 + 1] = indices[j * 2 + 1];
                triangles[j * 6 + 2] = indices[j * 2 + 3];
                triangles[j * 6 + 3] = indices[j * 2];
                triangles[j * 6 + 4] = indices[j * 2 + 3];
                triangles[j * 6 + 5] = indices[j * 2 + 2];
            }
            mesh.triangles = triangles;

            // A fixed cube 1000 units wide around the origin replaces computed bounds, so culling
            // ignores where the points lie.
            mesh.bounds = new Bounds(Vector3.zero, new Vector3(1000,1000,1000));

            isDirty = false;
        }
    }

    public int VertexCount {
        get { return points.Count; }
    }

    public void SetVertexCount(int aCount)
    {
        // With two vertices per point, the cap keeps the vertex count at or below 65534, within a
        // 16-bit index range.
        aCount = Mathf.Clamp(aCount, 0, 32767);
        if (points.Count > aCount)
        {
            points.RemoveRange(aCount, points.Count - aCount);
        }
        while (points.Count < aCount)
            points.Add (new CustomLineVertex ());

        // The new arrays start zeroed and are filled only by the next UpdateMesh after a setter
        // marks the strip dirty.
        mesh.vertices = new Vector3[points.Count * 2];
        mesh.normals  = new Vector3[points.Count * 2];
        mesh.colors   = new   Color[points.Count * 2];
        indices = new    int[points.Count * 2];
        uvs     = new Vector2[points.Count * 2];

        for (int i = 0; i < points.Count; i++)
        {
            indices[i * 2] = i * 2;
            indices[i * 2 + 1] = i * 2 + 1;

            // u runs from 0 at the first point to 1 at the last, giving 0, 0.25, 0.5, 0.75, 1 for
            // five points, and v is 0 on one edge and 1 on the other.
            uvs[i * 2] = uvs[i * 2 + 1] = new Vector2((float)i / Mathf.Max(points.Count - 1, 1), 0);
            uvs[i * 2 + 1].y = 1;

        }

        mesh.RecalculateBounds();
    }

    public void SetPosition(int aIndex, Vector3 aPosition)
    {
        if (aIndex < 0 || aIndex >= points.Count)
            return;
        points[aIndex].position = aPosition;
        isDirty = true;
    }

    public void SetWidth(int aIndex, float aWidth)
    {
        if (aIndex < 0 || aIndex >= points.Count)
            return;
        points[aIndex].width = aWidth;
        isDirty = true;
    }

    public void SetColor(int aIndex, Color aColor)
    {
        if (aIndex < 0 || aIndex >= points.Count)
            return;
        points[aIndex].color = aColor;
        isDirty = true;
    }

    public void SetStartEndWidth(float aStartWidth, float aEndWidth)
    {
        
        for (int i = 0; i < points.Count; i++)
        {
            // With 3 points from 1 to 3, the widths become 1, 2, 3.
            points[i].width = Mathf.Lerp(aStartWidth, aEndWidth, (float)i / Mathf.Max(points.Count - 1, 1));
        }
        startLineWidth = aStartWidth;
        isDirty = true;
    }

    public void SetLineWidth(float width)
    {
        // SetStartEndWidth also records the start width, so SetLineWidth(2) after
        // SetStartEndWidth(2, 5) changes nothing.
        if (width != startLineWidth)
        {

            for (int i = 0; i < points.Count; i++)
            {
                points[i].width = width;
            }
            startLineWidth = width;
            isDirty = true;
        }
    }

    public void SetColor(Color aStart, Color aEnd)
    {
        for (int i = 0; i < points.Count; i++)
        {
            points[i].color = Color.Lerp(aStart, aEnd, (float)i / Mathf.Max(points.Count - 1, 1) );
        }
        isDirty = true;
    }

    /// <summary>
    /// With 4 points and start 1, the index order is 2, 3, 0, 1, so segments 2-3, 3-0 and 0-1 are
    /// drawn and points 1 and 2 are left unjoined.
    /// </summary>
    public void SetEndIndex(int start)
    {
        var i = GetNextIndex(start);
        for (var j = 0; j < points.Count; j++) {
           indices[j * 2] = i * 2;
           indices[j * 2 + 1] = i * 2 + 1;
           i = GetNextIndex(i);
        }
        isDirty = true;

    }
}
