// Stand-in for NGUI's widgets (UIWidget, UISprite, UILabel), its anchor (UIAnchor) and its UI
// camera (UICamera): the values the game sets, kept for the host to read.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = new Color(1f, 1f, 1f, 1f);
	public Pivot pivot = Pivot.Center;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 20;
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 pixelOffset;
}

public class UICamera : MonoBehaviour
{
}
