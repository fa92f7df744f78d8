// Stand-in for the Unity engine (UnityEngine.UI.dll): UI components as plain state holders.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary>
	/// Derives from Behaviour in this stub, while Unity's Graphic is abstract and derives from
	/// UIBehaviour.
	/// </summary>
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
		public enum OriginHorizontal { Left, Right }
		[SerializeField] float fill = 1;
		public Sprite sprite;
		public Type type;
		public FillMethod fillMethod = FillMethod.Radial360;
		public int fillOrigin;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class InputField : Behaviour
	{
		public string text = "";
	}

	public class Toggle : Behaviour
	{
		public bool isOn = true;
	}

	public class Slider : Behaviour
	{
		[SerializeField] float v;
		public float minValue = 0, maxValue = 1;
		public float value { get { return v; } set { v = Mathf.Clamp(value, minValue, maxValue); } }
	}

	/// <summary>
	/// Unlike Unity's Button, this stub has no onClick event.
	/// </summary>
	public class Button : Behaviour { }

	public class Dropdown : Behaviour
	{
		public class OptionData
		{
			public string text;
			public OptionData(string text) { this.text = text; }
		}
		[SerializeField] int v;
		public List<OptionData> options = new List<OptionData>();
		public int value { get { return v; } set { v = Mathf.Clamp(value, 0, options.Count - 1); } }
		public void ClearOptions() { options.Clear(); v = 0; }
		public void AddOptions(List<string> names) { foreach (string s in names) options.Add(new OptionData(s)); }
	}
}

namespace UnityEngine.Networking
{
	internal class NetworkingNamespace { }
}

namespace UnityEngine.Rendering
{
	internal class RenderingNamespace { }
}
