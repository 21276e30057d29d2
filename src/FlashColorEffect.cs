/*
 * Flickers a per-object material instance: each frame the tint is the Set color with its RGB
 * scaled by a random factor between minValue and maxValue.
 */
using UnityEngine;

public class FlashColorEffect : MonoBehaviour {
	public float minValue = 0.0f;
	public float maxValue = 0.4f;
	
	private Color color;
	private Material material;

	public void Awake () {
		material = gameObject.GetComponent<Renderer>().material;
	}
	
	public void Set(Color _color) {
		color = _color;
		
		material.SetColor("_TintColor", color);
	}
	
	void Update () {
		if(material != null) {
			float value = minValue + Random.Range(0.0f, maxValue - minValue);
			Color target = new Color(color.r * value, color.g * value, color.b * value);
			
			material.SetColor("_TintColor", target);
		}
	}
}
