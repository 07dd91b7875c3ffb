// Stand-in for the UI toolkit's buttons: a sprite that raises onTouchUpInside when the mouse goes
// down and up inside it while it is visible. The zoom button has its origin at its centre.
using UnityEngine;

public class UIButton : UISprite
{
	public event System.Action<UIButton> onTouchUpInside;

	public UIButton(UIToolkit manager, string file, string highlightedFile, float x, float y, int depth)
		: base(manager, file, x, y, depth)
	{
	}

	public static UIButton create(UIToolkit manager, string file, string highlightedFile, float x, float y)
	{
		return create(manager, file, highlightedFile, x, y, 1);
	}

	public static UIButton create(UIToolkit manager, string file, string highlightedFile, float x, float y, int depth)
	{
		return new UIButton(manager, file, highlightedFile, x, y, depth);
	}

	internal void TouchUpInside()
	{
		if (onTouchUpInside != null) onTouchUpInside(this);
	}
}

public class UIZoomButton : UIButton
{
	/// <summary>The top-left corner goes to x, y; the origin is the centre.</summary>
	public UIZoomButton(UIToolkit manager, string file, string highlightedFile, float x, float y, int depth)
		: base(manager, file, highlightedFile, x, y, depth)
	{
		centerize();
		localPosition = new Vector3(x + width * 0.5f, -(y + height * 0.5f), depth);
	}

	public static new UIZoomButton create(UIToolkit manager, string file, string highlightedFile, float x, float y)
	{
		return create(manager, file, highlightedFile, x, y, 1);
	}

	public static new UIZoomButton create(UIToolkit manager, string file, string highlightedFile, float x, float y, int depth)
	{
		return new UIZoomButton(manager, file, highlightedFile, x, y, depth);
	}

	public static UIZoomButton create(string file, string highlightedFile, float x, float y)
	{
		return create(UIToolkit.first, file, highlightedFile, x, y, 1);
	}
}
