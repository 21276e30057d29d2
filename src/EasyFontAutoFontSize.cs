/*
 * Sets an EasyFontTextMesh font size from an orthographic HUD camera and the screen resolution.
 * Start takes the camera from the field or from a "HUDCamera"-tagged object, then calls
 * RefreshText.
 */
using UnityEngine;

public class EasyFontAutoFontSize : MonoBehaviour {
	
	EasyFontTextMesh easyFont;
	
	public Camera hudCamera;
	
	public float quality = 1;
	
	float magicNumber = 0.0000004f;
	
	// Use this for initialization
	void Start () {
		easyFont = GetComponent<EasyFontTextMesh>();

		if(hudCamera == null)
		{
			GameObject hudObject = GameObject.FindGameObjectWithTag("HUDCamera");
			
			if(hudObject == null) {
				Debug.LogError("[ERROR] Hud camera not assigned on gameobject: " + name);
				return;
			}
			else {
				hudCamera = hudObject.GetComponent<Camera>();
			}
		}

		
		if(hudCamera != null)
		{
			if(!hudCamera.orthographic) {
				Debug.LogError("[ERROR] HUD camera must be in ortographic for AutoFontSize to work");
				return;
			}
			else {
				RefreshText();
			}
		}
	}
	
	public void RefreshText() {
		if(hudCamera != null && hudCamera.orthographic) {
			// Width plus height, not their product.
			float actResolution = Screen.height + Screen.width;
			// Example: Size.y 1000, orthographicSize 5, quality 1, screen 1920+1080=3000 gives
			// 1000*5*1*0.0000004*3000 = 6; the int cast truncates fractions.
			easyFont.FontSize = (int)(easyFont.Size.y * hudCamera.orthographicSize * quality * magicNumber * actResolution);
		}
	}
}
