// Stand-in for the Unity engine: the UI graphics; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

		public Sprite sprite;
		public float fillAmount = 1f;
		public Type type;
		public FillMethod fillMethod;
		public int fillOrigin;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}
}
