/*
 * Base for text components. SetText passes the string to the subclass, with null becoming empty,
 * then restores the scale recorded as maxScale unless the text is multiline.
 */
using UnityEngine;
using com.torvabex.LocalizationSystem;

public abstract class BravoText : MonoBehaviour
{
	public bool multiline;
	public Vector2 maxScale = Vector2.zero;

	public void SetText(string _text)
	{
		SetTextWithoutUpdateScale(_text ?? string.Empty);
		UpdateScale();
	}

	public void SetText(int _number)
	{
		SetText(_number.ToString());
	}

	public void SetKey(string _key)
	{
		SetText(LocalizationManager.getInstance().GetText(_key));
	}

	private void UpdateScale()
	{
		// A zero maxScale means unset, so the scale at the first text change becomes the one
		// restored afterwards.
		if (maxScale == Vector2.zero)
			maxScale = GetScale();
		if (multiline)
			return;
		SetScale(maxScale.x, maxScale.y);
	}

	protected abstract void SetTextWithoutUpdateScale(string _text);
	public abstract string GetText();
	public abstract Vector2 GetSize();
	protected abstract Vector2 GetOffset();
	protected abstract void SetScale(float _xscale, float _yscale);
	public abstract Vector2 GetScale();
	protected abstract void ResetScale();
	public abstract void SetMultiLine(bool _isMultiline);
	protected abstract void SetColor(Color _color);
	protected abstract Color GetColor();
}
