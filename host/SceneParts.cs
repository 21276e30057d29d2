// The host: small builders for the objects of scenes and prefabs.
using UnityEngine;

public static class SceneParts
{
	/// <summary>
	/// Creates an object under an optional parent. With a parent, it takes the parent's layer, so
	/// cameras that cull by layer still draw it; without one, it stays a root object on its default
	/// layer. The local position is set after parenting, so it is measured from the parent.
	/// </summary>
	public static GameObject Node(GameObject _parent, string _name, Vector3 _localPosition)
	{
		GameObject go = new GameObject(_name);
		if (_parent != null)
		{
			go.layer = _parent.layer;
			go.transform.parent = _parent.transform;
		}
		go.transform.localPosition = _localPosition;
		return go;
	}

	/// <summary>
	/// Adds a BravoTextEx2D with the given text. When asked, an EasyFontTextMesh is added to the
	/// same object after the text is set.
	/// </summary>
	public static BravoText Text(GameObject _parent, string _name, Vector3 _localPosition, string _text, bool _easyFont = false)
	{
		GameObject go = Node(_parent, _name, _localPosition);
		BravoText text = go.AddComponent<BravoTextEx2D>();
		text.SetText(_text);
		if (_easyFont)
			go.AddComponent<EasyFontTextMesh>();
		return text;
	}

	/// <summary>
	/// Builds a touch control from a box collider of the given size, an optional label on the same
	/// object, and finally the control of type T, which is returned.
	/// </summary>
	public static T Button<T>(GameObject _parent, string _name, Vector3 _localPosition, Vector3 _size, string _label) where T : UIControl
	{
		GameObject go = Node(_parent, _name, _localPosition);
		go.AddComponent<BoxCollider>().size = _size;
		if (_label != null)
			go.AddComponent<BravoTextEx2D>().SetText(_label);
		return go.AddComponent<T>();
	}

	public static BoundingBoxButton Button(GameObject _parent, string _name, Vector3 _localPosition, Vector2 _size, string _label)
	{
		// The collider gets depth 10 and no label of its own. A non-empty label goes on a child
		// one unit nearer the camera (z -1).
		BoundingBoxButton button = Button<BoundingBoxButton>(_parent, _name, _localPosition, new Vector3(_size.x, _size.y, 10f), null);
		if (!string.IsNullOrEmpty(_label))
			Text(button.gameObject, _name + "Label", new Vector3(0f, 0f, -1f), _label);
		return button;
	}

	public static MoneyButton Money(GameObject _parent, string _name, Vector3 _localPosition, int _type)
	{
		// The empty label means the button has no label child. The amount is shown by its own text
		// child, which starts at "0".
		BoundingBoxButton button = Button(_parent, _name, _localPosition, new Vector2(150f, 50f), "");
		MoneyButton money = button.gameObject.AddComponent<MoneyButton>();
		money.moneyType = _type;
		money.text = Text(button.gameObject, _name + "Text", new Vector3(0f, 0f, -1f), "0");
		return money;
	}

	public static ToggleBoundingboxButton Toggle(GameObject _parent, string _name, Vector3 _localPosition, params string[] _items)
	{
		ToggleBoundingboxButton toggle = Button<ToggleBoundingboxButton>(_parent, _name, _localPosition, new Vector3(160f, 50f, 10f), null);
		// One text child per item is added to the toggle's items in argument order, named after
		// the item and shown in upper case.
		foreach (string item in _items)
			toggle.items.Add(Text(toggle.gameObject, item, new Vector3(0f, 0f, -1f), item.ToUpperInvariant()).gameObject);
		return toggle;
	}

	public static Camera Camera2D(GameObject _go, int _cullingMask, float _depth)
	{
		Camera cam = _go.AddComponent<Camera>();
		cam.orthographic = true;
		// An orthographic size of 320 makes the view 640 units tall.
		cam.orthographicSize = 320f;
		cam.nearClipPlane = 1f;
		cam.farClipPlane = 2000f;
		cam.cullingMask = _cullingMask;
		cam.depth = _depth;
		return cam;
	}
}
