// Stand-in for the Unity engine: cameras, renderers, materials and textures; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		/// <summary>
		/// This stub drops the width and height, while a Unity Texture2D keeps them as its size.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out var c) ? c : new Color(0, 0, 0, 0); }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out var t) ? t : null; }
	}

	public class Renderer : Component
	{
		[NonSerialized] Material[] mats;

		public Material[] materials { get { return mats ?? (mats = new[] { new Material() }); } set { mats = value; } }
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				var g = GameObject.FindGameObjectWithTag("MainCamera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}
	}
}
