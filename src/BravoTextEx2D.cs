/*
 * Adapts the BravoText base to an exSpriteFont on the same object. Text, scale, colour and
 * multiline settings are written straight onto that component, and size and offset are read back
 * from its CalculateSize. Every member reaches the component through one cached lookup, and writes
 * to text or scale rebuild its shared mesh.
 */
using UnityEngine;

[RequireComponent(typeof(exSpriteFont))]
[AddComponentMenu("Bravo/Text/BravoText For ex2D")]
public class BravoTextEx2D : BravoText 
{
	/// <summary>
	/// Filled lazily by GetTextComponent; RequireComponent keeps an exSpriteFont on this object.
	/// </summary>
	exSpriteFont ex2dTextComponent;
	
	protected override void SetTextWithoutUpdateScale (string _newText)
	{
		GetTextComponent ().text = _newText;
		GetTextComponent().ForceUpdateMesh(GetTextComponent().meshFilter.sharedMesh);
	}
	
	public override string GetText ()
	{
		string ret = GetTextComponent ().text;
		return ret;
	}
	
	public override Vector2 GetSize ()
	{
		float halfWidth, halfHeight, offsetX, offsetY;
		float[] lineWidths, lineOffsets;
		GetTextComponent().CalculateSize(out lineWidths, out lineOffsets, out halfWidth, out halfHeight, out offsetX, out offsetY);
		// CalculateSize reports half extents, so doubling gives full width and height: halfWidth 3
		// gives width 6.
		Vector2 size = new Vector2(halfWidth*2f, halfHeight*2f);
		return size;
	}
	
	protected override Vector2 GetOffset ()
	{
		float halfWidth, halfHeight, offsetX, offsetY;
		float[] lineWidths, lineOffsets;
		GetTextComponent().CalculateSize(out lineWidths, out lineOffsets, out halfWidth, out halfHeight, out offsetX, out offsetY);
		Vector2 pos = new Vector2( offsetX, offsetY ); 
		return pos;
	}
	
	protected override void SetScale (float _xscale, float _yscale)
	{
		GetTextComponent().scale = new Vector2(_xscale, _yscale);
		GetTextComponent().ForceUpdateMesh(GetTextComponent().meshFilter.sharedMesh);
	}

	public override Vector2 GetScale ()
	{
		return GetTextComponent().scale;
	}
	
	protected override void ResetScale()
	{
		// Unlike SetScale, this does not rebuild the mesh.
		GetTextComponent().scale = Vector2.one;
	}	
	
	public override void SetMultiLine(bool _isMultiline)
	{
		multiline = _isMultiline;
		GetTextComponent().useMultiline = _isMultiline; 
		// Turning multiline on sets the scale to the base class's maxScale.
		if(_isMultiline)
			GetTextComponent().scale=maxScale;
	}
	
	public exSpriteFont GetTextComponent() 
	{
		if(ex2dTextComponent == null) {
			ex2dTextComponent = GetComponent<exSpriteFont>();
		}
		return ex2dTextComponent;
	}
	
	protected override void SetColor(Color _color)
	{
		GetTextComponent().topColor = _color;
		// Both gradient ends get the same colour, so GetColor reading only topColor returns it.
		GetTextComponent().botColor = _color;
	}
	
	protected override Color GetColor()
	{
		return GetTextComponent().topColor;
	}
}
