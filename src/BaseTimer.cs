/*
 * Dims or restores a UI control and its whole subtree by rewriting colour alpha. Colliders are
 * switched off whenever the alpha is not exactly 1, so a dimmed control also stops taking touches.
 * _active records which state was applied last.
 */
using UnityEngine;

public class BaseTimer : MonoBehaviour
{
	protected bool _active = true;

	protected void Enable(Transform _transform)
	{
		ChangeButtonAlpha(_transform, 1f);
		_active = true;
	}

	protected void Disable(Transform _transform)
	{
		ChangeButtonAlpha(_transform, 0.35f);
		_active = false;
	}

	/// <summary>
	/// The bar is dimmed first, which disables every collider under it. Then the item's subtree is
	/// restored and the bar's own collider is switched back on.
	/// </summary>
	protected void Disable(MenuBottomBar _menuBottomBar, GameObject _item)
	{
		ChangeButtonAlpha(_menuBottomBar.transform, 0.35f);
		ChangeButtonAlpha(_item.transform, 1f);
		_menuBottomBar.GetComponent<Collider>().enabled = true;
		_active = false;
	}

	protected void ChangeButtonAlpha(Transform _transform, float _alpha)
	{
		exSprite _sprite = _transform.GetComponent<exSprite>();
		exSpriteFont _font = _transform.GetComponent<exSpriteFont>();
		EasyFontTextMesh _textMesh = _transform.GetComponent<EasyFontTextMesh>();
		exSpriteBorder _border = _transform.GetComponent<exSpriteBorder>();
		Renderer _renderer = _transform.GetComponent<Renderer>();

		// Only the first of these component kinds found, in this order, gets its alpha changed,
		// and the colour's RGB is kept.
		if(_sprite != null)
		{
			_sprite.color = WithAlpha(_sprite.color, _alpha);
		}
		else if(_font != null)
		{
			_font.topColor = WithAlpha(_font.topColor, _alpha);
			_font.botColor = WithAlpha(_font.botColor, _alpha);
		}
		else if(_textMesh != null)
		{
			_textMesh.FontColorTop = WithAlpha(_textMesh.FontColorTop, _alpha);
			_textMesh.FontColorBottom = WithAlpha(_textMesh.FontColorBottom, _alpha);
		}
		else if(_border != null)
		{
			_border.color = WithAlpha(_border.color, _alpha);
		}
		else if(_renderer != null)
		{
			_renderer.material.SetColor("_Color", WithAlpha(_renderer.material.GetColor("_Color"), _alpha));
		}

		Collider _collider = _transform.GetComponent<Collider>();
		if(_collider != null)
			_collider.enabled = _alpha == 1f;

		// Children are handled the same way, so the whole hierarchy shares the alpha.
		foreach(Transform _child in _transform)
		{
			ChangeButtonAlpha(_child, _alpha);
		}
	}

	private static Color WithAlpha(Color _color, float _alpha)
	{
		return new Color(_color.r, _color.g, _color.b, _alpha);
	}
}
