/*
 * Draws a stat as a bar scaled against maxValue, with an optional number. It can also compare two
 * values, drawing the smaller on the base bar and the larger on a second bar, with the signed
 * difference as text.
 */
using UnityEngine;

public class CarSpecsBar2 : MonoBehaviour
{
	public BravoText specName;
	public exSprite icon;
	public Transform bar;
	public Transform barDif;
	public BravoText textValue;
	public BravoText textValueDif;
	public float maxValue = 1f;

	public void Set(float _value)
	{
		SetBar(bar, _value);
		if (barDif != null)
			barDif.gameObject.SetActive(false);
		if (textValue != null)
			textValue.SetText(Format(_value));
		if (textValueDif != null)
			textValueDif.gameObject.SetActive(false);
	}

	public void Set(float _value, float _other)
	{
		float dif = _other - _value;
		SetBar(bar, Mathf.Min(_value, _other));
		if (barDif != null)
		{
			// For example, value 0.4 and other 0.6 with maxValue 1 give bar 0.4, second bar 0.6,
			// text "0.6" and difference "+0.2". Equal values hide both difference parts.
			barDif.gameObject.SetActive(!Mathf.Approximately(dif, 0f));
			SetBar(barDif, Mathf.Max(_value, _other));
		}
		if (textValue != null)
			textValue.SetText(Format(_other));
		if (textValueDif != null)
		{
			textValueDif.gameObject.SetActive(!Mathf.Approximately(dif, 0f));
			textValueDif.SetText((dif > 0f ? "+" : "") + Format(dif));
		}
	}

	private void SetBar(Transform _bar, float _value)
	{
		if (_bar == null)
			return;
		// Fill is clamped to 0..1, and is 0 when maxValue is not positive.
		float fill = maxValue > 0f ? Mathf.Clamp01(_value / maxValue) : 0f;
		_bar.localScale = new Vector3(fill, _bar.localScale.y, _bar.localScale.z);
	}

	private string Format(float _value)
	{
		// Shows up to two decimals with a point in any culture: 1.234 gives "1.23" and 2 gives
		// "2".
		return _value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
	}
}
