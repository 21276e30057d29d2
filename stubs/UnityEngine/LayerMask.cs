// Stand-in for the Unity engine: LayerMask, a set of layers, with the project's layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// Layer names are a fixed array indexed by layer number, whereas Unity reads them from the
		/// project's layer settings.
		/// </summary>
		static readonly string[] names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"HUD", "InfoPopUp", "LoadingPopUp", "NitroRadar", "WheelColliders", "Tutorial"
		};

		public int value { get; set; }

		public static implicit operator int(LayerMask _mask)
		{
			return _mask.value;
		}

		public static implicit operator LayerMask(int _value)
		{
			return new LayerMask { value = _value };
		}

		public static int NameToLayer(string _layerName)
		{
			for (int i = 0; i < names.Length; i++)
			{
				if (names[i].Length > 0 && names[i] == _layerName)
				{
					return i;
				}
			}
			return -1;
		}

		public static int GetMask(params string[] _layerNames)
		{
			int mask = 0;
			foreach (string name in _layerNames)
			{
				int layer = NameToLayer(name);
				if (layer >= 0)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
