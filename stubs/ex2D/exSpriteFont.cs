// Stand-in for ex2D (2D sprite plug-in): a bitmap-font text keeping text, scale and colours, sized from the text and font size; its mesh is a quad of that size.
using UnityEngine;

public class exSpriteFont : MonoBehaviour
{
	public string text = "";
	public float fontSize = 32f;
	public Vector2 scale = Vector2.one;
	public bool useMultiline;
	public Color topColor = Color.white;
	public Color botColor = Color.white;
	public TextAnchor anchor = TextAnchor.MiddleCenter;

	private MeshFilter cachedMeshFilter;

	public MeshFilter meshFilter
	{
		get
		{
			if (cachedMeshFilter == null)
			{
				cachedMeshFilter = GetComponent<MeshFilter>();
				if (cachedMeshFilter == null)
				{
					cachedMeshFilter = gameObject.AddComponent<MeshFilter>();
				}
			}
			if (cachedMeshFilter.sharedMesh == null)
			{
				cachedMeshFilter.sharedMesh = new Mesh();
			}
			return cachedMeshFilter;
		}
	}

	public void CalculateSize(out float[] _lineWidths, out float[] _lineOffsets, out float _halfWidthScaled, out float _halfHeightScaled, out float _offsetX, out float _offsetY)
	{
		string[] lines = useMultiline ? (text ?? "").Split('\n') : new string[] { (text ?? "").Replace('\n', ' ') };
		// Each character counts as half the font size wide, unlike ex2D's measured glyph widths,
		// so "abc" at size 32 is 48 wide.
		float charWidth = fontSize * 0.5f;
		float width = 0f;
		_lineWidths = new float[lines.Length];
		for (int i = 0; i < lines.Length; i++)
		{
			_lineWidths[i] = lines[i].Length * charWidth;
			width = Mathf.Max(width, _lineWidths[i]);
		}
		_lineOffsets = new float[lines.Length];
		for (int i = 0; i < lines.Length; i++)
		{
			_lineOffsets[i] = (width - _lineWidths[i]) * 0.5f;
		}
		_halfWidthScaled = width * scale.x * 0.5f;
		_halfHeightScaled = lines.Length * fontSize * scale.y * 0.5f;
		_offsetX = 0f;
		_offsetY = 0f;
		switch (anchor)
		{
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.LowerLeft:
				_offsetX = -_halfWidthScaled;
				break;
			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				_offsetX = _halfWidthScaled;
				break;
		}
		switch (anchor)
		{
			case TextAnchor.UpperLeft:
			case TextAnchor.UpperCenter:
			case TextAnchor.UpperRight:
				_offsetY = -_halfHeightScaled;
				break;
			case TextAnchor.LowerLeft:
			case TextAnchor.LowerCenter:
			case TextAnchor.LowerRight:
				_offsetY = _halfHeightScaled;
				break;
		}
	}

	public void ForceUpdateMesh(Mesh _mesh)
	{
		float[] lineWidths, lineOffsets;
		float halfWidth, halfHeight, offsetX, offsetY;
		CalculateSize(out lineWidths, out lineOffsets, out halfWidth, out halfHeight, out offsetX, out offsetY);
		Vector3 center = new Vector3(-offsetX, offsetY, 0f);
		// Unlike ex2D's per-glyph quads, this stub sets only four corner vertices, with no
		// triangles or UVs.
		_mesh.vertices = new Vector3[]
		{
			center + new Vector3(-halfWidth, -halfHeight, 0f),
			center + new Vector3(-halfWidth, halfHeight, 0f),
			center + new Vector3(halfWidth, halfHeight, 0f),
			center + new Vector3(halfWidth, -halfHeight, 0f)
		};
		_mesh.RecalculateBounds();
	}
}
