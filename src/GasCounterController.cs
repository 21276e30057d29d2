/*
 * Draws a horizontal gauge with one slot per unit of the chosen gas meter's capacity: filled slots
 * for held units, empty ones for the rest. It stretches the background and its box collider to
 * fit. Start hides both templates and records the frame width, and Update rebuilds only when the
 * unit count changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GasCounterController : MonoBehaviour {

    public enum GasMeterType {Normal, Multiplayer}

    public GasMeterType gasMeterType;
    public exSpriteBorder bg;
    public GameObject gasBar;
    public GameObject gasBarEmpty;
    public float barW;

    private List<GameObject> gasBars = new List<GameObject>();
    private int prevGasCount;
    private float spriteBorderW;
    private exSpriteBorder bgSprite;

	// Use this for initialization
	void Start () {
        gasBar.SetActive(false);
        gasBarEmpty.SetActive(false);

        // Frame padding is the starting background width less one bar; e.g. width 50, barW 20
        // gives 30, so a 5-slot meter later yields 30 + 100 = 130.
        spriteBorderW = bg.width - barW;

        prevGasCount = GetGasMeter().GetNumUnits();
        RebuildGasBars();
	}

    void RebuildGasBars() {
        // Old slots are deactivated rather than destroyed.
        foreach (GameObject go in gasBars) {
            go.SetActive(false);
        }
        gasBars.Clear();

        for (int i = 0; i < GetGasMeter().maxSize; i++) {
            // Slot i is filled when i is below the unit count: 3 units of 5 fill slots 0–2 and
            // leave 3–4 empty, each offset barW*i right of the template.
            GameObject go = PoolManager.Get(i < GetGasMeter().GetNumUnits() ? (gasBar) : (gasBarEmpty), 
                                gasBar.transform.position + barW*i*Vector3.right,
                                Quaternion.identity);

            go.transform.parent = bg.transform;

            go.SetActive(true);

            gasBars.Add(go);
        }

        bg.width = spriteBorderW + barW*GetGasMeter().maxSize;

        BoxCollider boundingBox = bg.GetComponent<BoxCollider>();
        // The centre sits at half the width, so the collider spans from the background's origin to
        // its right edge.
        boundingBox.center = new Vector3(bg.width*0.5f, 0, 0);
        boundingBox.size  = new Vector3( bg.width, bg.height, 1);
    }

	// Update is called once per frame
	void Update () {
        // Only a change in unit count triggers a rebuild, so a change to maxSize alone is not
        // redrawn.
        if (prevGasCount != GetGasMeter().GetNumUnits()) {
            RebuildGasBars();
            prevGasCount = GetGasMeter().GetNumUnits();
        }
    }

    private GasMeter GetGasMeter() {
        if (gasMeterType == GasMeterType.Normal) {
            return Blackboard.Instance.gasMeter;
        } else if (gasMeterType == GasMeterType.Multiplayer) {
            return Blackboard.Instance.multiplayerGasMeter;
        }
        return null;
    }

}
