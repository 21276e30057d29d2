/*
 * Abstract base for a customizable vehicle that holds its paint choices as indexes into
 * TRN2Utils.colorsArray plus a decal texture. Subclasses supply UpdateTextures and use ReplaceNode
 * and UpdatePartPivot to swap model parts in at pivot transforms. CombinedTexture redirects a
 * part's renderers to a TextureUpdater texture and pushes the owner's colours and decal into it.
 * The decal and colour setters store the value and rebuild textures, while skid and neon are only
 * stored.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class VehicleParts : MonoBehaviour {
    public class CombinedTexture {
        public enum SourceColor { Skin, Spoiler }

        Texture2D							diffuse;
        private TextureUpdater				textureUpdater;
        private VehicleParts				owner;
		private SourceColor					sourceColor;

        /// <summary>
        /// Each instance creates its own TextureUpdater object from a Resources prefab, which stays
        /// in the scene until Destroy is called.
        /// </summary>
        public CombinedTexture(VehicleParts _owner, SourceColor _sourceColor) {
            owner = _owner;
			sourceColor = _sourceColor;
			
            textureUpdater = (Instantiate(Resources.Load("TextureUpdater")) as GameObject).GetComponent<TextureUpdater>();
		}

		public void Destroy() {
			if(textureUpdater != null)
				GameObject.Destroy(textureUpdater.gameObject);
		}

		/// <summary>
		/// The diffuse is taken from the first MeshRenderer found. Only renderers sharing that
		/// exact texture are switched to the updater's texture, through per-renderer material
		/// instances.
		/// </summary>
		public void Set(GameObject _go) {
			MeshRenderer meshRenderer = _go.GetComponentInChildren<MeshRenderer>();
			
			// Grab diffuse
			diffuse = (Texture2D)meshRenderer.sharedMaterial.GetTexture("_MainTex");

			// Set updater
			foreach(MeshRenderer mr in _go.GetComponentsInChildren<MeshRenderer>()) {
				if(mr.sharedMaterial.GetTexture("_MainTex") == diffuse)
					mr.material.SetTexture("_MainTex", textureUpdater.GetTexture());
			}
		}

        public void UpdateTexture() {

			// The base colour comes from skinColor or spoilerColor depending on sourceColor. The
			// decal tint is white unless the decal was loaded as tintable.
			textureUpdater.SetSkin(TRN2Utils.colorsArray[sourceColor == SourceColor.Skin ? owner.skinColor : owner.spoilerColor],
									diffuse,
									owner.decal,
									owner.tintableDecal ? TRN2Utils.colorsArray[owner.decalColor] : Color.white);
        }
    }

	[HideInInspector]
	public Texture2D		decal;			// tintable or not-tintable texture
	[HideInInspector]
	public int				decalColor;
	bool					tintableDecal;

	[HideInInspector]
	public int				skinColor;
    [HideInInspector]
    public int				spoilerColor;
    [HideInInspector]
    public int				skid;
    [HideInInspector]
    public int				neon;
	public string           path;

    [HideInInspector]
	public Blackboard.ScenarioType	category;
	
	protected static string[]		carTypePath = new string[] {"F1", "Offroad", "Boat"};

	/// <summary>
	/// Every listed key must be present, since the dictionary indexer throws on a missing key.
	/// Textures are not rebuilt here.
	/// </summary>
	protected void InitCommonParts(Dictionary<string, int> _data) {
		LoadDecal(_data["decal"]);
		decalColor		= _data["decalColor"];
        skinColor       = _data["skinColor"];
        spoilerColor    = _data["spoilerColor"];
        skid            = _data["skid"];
        neon            = _data["neon"];
	}

	protected abstract void UpdateTextures();

	void LoadDecal(int _decal) {
		// The plain "decal_N" resource is tried first as a non-tintable decal; otherwise
		// "decal_Nt" is loaded as tintable. If neither exists, decal ends up null and marked
		// tintable.
		Object decalObj = Resources.Load("decals/decal_" + _decal);
		if(decalObj != null) {
			decal = decalObj as Texture2D;
			tintableDecal = false;
		}
		else {
			decal = Resources.Load("decals/decal_" + _decal + "t") as Texture2D;
			tintableDecal = true;
		}
	}

	public void SetDecal(int _decal) {
		// Decal 0 clears the decal without loading anything and leaves tintableDecal as it was.
		if(_decal == 0) {
			decal = null;
		}
		else {
			LoadDecal(_decal);
		}

		UpdateTextures();
	}

	public void SetDecalColor(int _colorIdx) {
            decalColor = _colorIdx;
			UpdateTextures();
	}

	public void SetSkinColor(int _colorIdx) {
            skinColor = _colorIdx;
            UpdateTextures();
    }

    public void SetSpoilerColor(int _colorIdx) {
            spoilerColor = _colorIdx;
            UpdateTextures();
    }

    public void SetSkidColor(int _colorIdx) {
            skid = _colorIdx;
    }

    public void SetNeonColor(int _colorIdx) {
            neon = _colorIdx;
    }

	protected static GameObject ReplaceNode(Transform _pivot, string _path) {
		Object part = Resources.Load(_path);
		// A missing resource logs an error, returns null and leaves the pivot in place.
		if(part == null) {
			Debug.LogError("Resource " + _path + " not found");
			return null;
		}
		// The new part copies the pivot's pose, parent and name, gets unit scale, and the pivot is
		// destroyed.
		GameObject replacement = Instantiate(part) as GameObject;
		replacement.transform.rotation = _pivot.rotation;
		replacement.transform.position = _pivot.position;
		replacement.transform.parent = _pivot.parent;
        replacement.transform.localScale = Vector3.one;
		replacement.name = _pivot.name;

		Destroy(_pivot.gameObject);
		return replacement;
	}

	protected GameObject UpdatePartPivot(GameObject _part, GameObject _parent, string _pivot, string _name) {
		GameObject	result;
		
		// With no part, the existing pivot child is kept and only renamed. Otherwise the part
		// takes its position, rotation and parent, but not its scale, and the pivot is destroyed.
		if(_part == null) {
			result = _parent.transform.FindChild(_pivot).gameObject;
		}
		else {
			Transform	t = _parent.transform.FindChild(_pivot);
			_part.transform.position = t.position;
			_part.transform.rotation = t.rotation;
			_part.transform.parent = t.parent;

			Destroy(t.gameObject);
			result = _part;
		}
		
		result.name = _name;
		return result;
	}

	void OnApplicationPause(bool _paused) {
		// On resume, textures are rebuilt one frame later.
		if(!_paused) {
			TRN2Utils.DoOnNextFrame(this, () => {
				UpdateTextures();
			});
		}
	}
}
