// Stand-in for the Unity engine: the UI components the scripts use.
namespace UnityEngine.UI {

public class Text : Component {
	public string text="";
	public Color color;
}

public class Image : Component {
	public float fillAmount;
	public Color color;
	public readonly RectTransform rectTransform=new RectTransform();
}

public class InputField : Component {
	public string text="";
}
}
