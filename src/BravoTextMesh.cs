/*
 * Adapts a Unity TextMesh to the BravoText base class. Text and anchor are read and written on the
 * TextMesh, color on its renderer's material, and scale on the transform's x and y. Size is the
 * extent of the renderer's world-space bounds, and GetOffset turns the anchor and that size into a
 * half-size vector.
 */
using UnityEngine;

public class BravoTextMesh : BravoText 
{
	/// <summary>
	/// Filled lazily by GetTextComponent; stays null if the object has no TextMesh.
	/// </summary>
	TextMesh textComponent;
		
	protected override void SetTextWithoutUpdateScale (string _newText)
	{
		GetTextComponent().text = _newText;
	}
	
	public override string GetText ()
	{
		return GetTextComponent().text;
	}
	
	public override Vector2 GetSize ()
	{
		// Renderer bounds are world-space and axis-aligned, so the size includes transform scale
		// and grows under rotation.
		Bounds b = GetComponent<MeshRenderer>().GetComponent<Renderer>().bounds;
		
		return new Vector2(b.max.x-b.min.x, b.max.y-b.min.y);
	}
	
	protected override Vector2 GetOffset ()
	{
		Vector2 pivotOffset = Vector2.zero;
		TextAnchor pivot = GetTextComponent().anchor;
		Vector2 size = GetSize();

		// Each of the nine anchors gives a half-width or half-height per axis. For example, size
		// (4, 2) with UpperRight gives (2, -1).
		switch(pivot) {
			case TextAnchor.LowerCenter:
				pivotOffset = new Vector2(0,size.y/2);
				break;
			case TextAnchor.LowerLeft:
				pivotOffset = new Vector2(-size.x/2,size.y/2);
				break;
			case TextAnchor.LowerRight:
				pivotOffset = new Vector2(size.x/2,size.y/2);
				break;
				
			case TextAnchor.MiddleCenter:
				pivotOffset = Vector2.zero;
				break;
			case TextAnchor.MiddleLeft:
				pivotOffset = new Vector2(-size.x/2,0);
				break;
			case TextAnchor.MiddleRight:
				pivotOffset = new Vector2(size.x/2,0);
				break;
				
			case TextAnchor.UpperCenter:
				pivotOffset = new Vector2(0,-size.y/2);
				break;
			case TextAnchor.UpperLeft:
				pivotOffset = new Vector2(-size.x/2,-size.y/2);
				break;
			case TextAnchor.UpperRight:
				pivotOffset = new Vector2(size.x/2,-size.y/2);
				break;
		}
		return pivotOffset;
	}
	
	public override void SetMultiLine(bool _isMultiline)
	{
		// Only stores the flag; the TextMesh is left unchanged.
		multiline = _isMultiline;
	}
	
	protected override void SetScale (float _xscale, float _yscale)
	{
		// Z scale is kept so only the 2D text scale changes.
		transform.localScale = new Vector3(_xscale, _yscale, transform.localScale.z);
	}
	
	public override Vector2 GetScale ()
	{
		return new Vector2(transform.localScale.x,transform.localScale.y);
	}
	
	protected override void ResetScale()
	{
		transform.localScale = Vector3.one;
	}
	
	public TextMesh GetTextComponent() 
	{
		if(textComponent == null) {
			textComponent = GetComponent<TextMesh>();
		}
		return textComponent;
	}
	
	protected override void SetColor(Color _color)
	{
		// Reading Renderer.material creates a per-renderer material copy, so the color does not
		// change the shared material.
		GetTextComponent().GetComponent<Renderer>().material.color = _color;
	}
	
	protected override Color GetColor()
	{
		return GetTextComponent().GetComponent<Renderer>().material.color;
	}
}
