/*
 * Keeps one lazily created texture per component and fills it with the tinted diffuse. A tinted
 * decal, sampled at scaled nearest coordinates, can be blended in while the diffuse alpha is kept;
 * the texture is destroyed with the component.
 */
using UnityEngine;

public class TextureUpdater : MonoBehaviour {
	private Texture2D	texture;

	public Texture2D GetTexture() {
		if(texture == null)
			texture = new Texture2D(1, 1);
		return texture;
	}

	public void SetSkin(Color _skin, Texture2D _diffuse, Texture2D _decal, Color _decalColor) {
		Texture2D result = GetTexture();
		int width = _diffuse.width;
		int height = _diffuse.height;
		// Loading a blank PNG resizes the texture, since LoadImage replaces both size and data.
		if(result.width != width || result.height != height) {
			Texture2D blank = new Texture2D(width, height);
			result.LoadImage(blank.EncodeToPNG());
			Destroy(blank);
		}

		for(int y = 0; y < height; y++) {
			for(int x = 0; x < width; x++) {
				Color color = _diffuse.GetPixel(x, y) * _skin;
				if(_decal != null) {
					Color decal = _decal.GetPixel(x * _decal.width / width, y * _decal.height / height) * _decalColor;
					float alpha = color.a;
					color = Color.Lerp(color, decal, decal.a);
					color.a = alpha;
				}
				result.SetPixel(x, y, color);
			}
		}
		result.Apply();
	}

	void OnDestroy() {
		if(texture != null)
			Destroy(texture);
	}
}
