// Stand-in for the Unity engine: Input (touches, keys, and a mouse that follows the first touch with no button held) fed by the host through SetTouches and SetKey.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> released = new HashSet<KeyCode>();
		static Touch[] currentTouches = new Touch[0];
		static bool touchesSet;
		static Vector3 mouse;

		public static int touchCount
		{
			get { return currentTouches.Length; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])currentTouches.Clone(); }
		}

		public static Vector3 mousePosition
		{
			get { return mouse; }
		}

		public static bool GetKeyDown(KeyCode _key)
		{
			return pressed.Contains(_key);
		}

		public static bool GetKeyUp(KeyCode _key)
		{
			return released.Contains(_key);
		}

		/// <summary>
		/// All three mouse-button queries always give false in this stub, even while touches are
		/// set; Unity reports real buttons and by default also simulates button 0 from touches.
		/// </summary>
		public static bool GetMouseButton(int _button)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int _button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int _button)
		{
			return false;
		}

		/// <summary>
		/// In this stub an axis jumps straight to -1, 0 or 1 from the held keys, with no smoothing;
		/// Unity's default Horizontal and Vertical axes ramp toward that value over several frames.
		/// </summary>
		public static float GetAxis(string _axisName)
		{
			switch (_axisName)
			{
				case "Horizontal":
					return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
				case "Vertical":
					return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
				default:
					throw new ArgumentException("Input Axis " + _axisName + " is not setup.");
			}
		}

		static float Axis(KeyCode _key, KeyCode _alternative)
		{
			return held.Contains(_key) || held.Contains(_alternative) ? 1f : 0f;
		}

		public static void SetTouches(params Touch[] _touches)
		{
			currentTouches = (Touch[])_touches.Clone();
			touchesSet = true;
			if (_touches.Length > 0)
			{
				mouse = _touches[0].position;
			}
		}

		public static void SetKey(KeyCode _key, bool _down)
		{
			if (_down)
			{
				held.Add(_key);
			}
			else
			{
				held.Remove(_key);
			}
		}

		internal static void BeginFrame()
		{
			pressed = new HashSet<KeyCode>(held);
			pressed.ExceptWith(heldLastFrame);
			released = new HashSet<KeyCode>(heldLastFrame);
			released.ExceptWith(held);
			heldLastFrame = new HashSet<KeyCode>(held);
			if (!touchesSet)
			{
				List<Touch> next = new List<Touch>();
				foreach (Touch touch in currentTouches)
				{
					if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
					{
						Touch stationary = touch;
						stationary.phase = TouchPhase.Stationary;
						next.Add(stationary);
					}
				}
				currentTouches = next.ToArray();
			}
			touchesSet = false;
		}

		internal static void Reset()
		{
			held.Clear();
			heldLastFrame.Clear();
			pressed.Clear();
			released.Clear();
			currentTouches = new Touch[0];
			touchesSet = false;
			mouse = Vector3.zero;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304
	}
}
