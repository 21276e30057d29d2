// Stand-in for the Unity engine: Material and Shader, records of the properties set on them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader(string _name)
		{
			name = _name;
		}

		/// <summary>
		/// An unknown name creates and caches a new Shader here, so this never gives null; Unity
		/// returns null when no shader has that name.
		/// </summary>
		public static Shader Find(string _name)
		{
			Shader shader;
			if (!shaders.TryGetValue(_name, out shader))
			{
				shader = new Shader(_name);
				shaders[_name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material(Shader _shader)
		{
			shader = _shader;
			name = _shader != null ? _shader.name : "";
		}

		public Material(Material _source)
		{
			shader = _source.shader;
			colors = _source.colors;
			textures = _source.textures;
			name = _source.name;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetColor(string _name, Color _value)
		{
			colors = new Dictionary<string, Color>(colors) { [_name] = _value };
		}

		public Color GetColor(string _name)
		{
			Color value;
			return colors.TryGetValue(_name, out value) ? value : Color.white;
		}

		public void SetTexture(string _name, Texture _value)
		{
			textures = new Dictionary<string, Texture>(textures) { [_name] = _value };
		}

		public Texture GetTexture(string _name)
		{
			Texture value;
			return textures.TryGetValue(_name, out value) ? value : null;
		}
	}
}
