// Stand-in for the UI toolkit's positionable object: a position in pixels from the screen's
// top-left (y negative downwards), relative to its parent; the origin is the top-left corner, or
// the centre once centred. Positioning helpers place the element's anchor point on the screen.
using UnityEngine;

public enum UIxAnchor { Left, Right, Center }
public enum UIyAnchor { Top, Bottom, Center }
public enum UIAnimationProperty { Position, Scale, Alpha }

public static class UI
{
	public static int scaleFactor = 1;
}

public class UIObject
{
	static int made;

	/// <summary>Order of making: of two overlapping elements, the later one lies on top.</summary>
	internal readonly int serial = ++made;

	public UIObject parentUIObject;
	public Vector3 localPosition;
	protected bool centered;
	bool isHidden;
	Color tint = Color.white;

	public virtual Vector3 localScale { get; set; } = Vector3.one;

	public Vector3 scale { get { return localScale; } set { localScale = value; } }

	public Vector3 position {
		get { return parentUIObject == null ? localPosition : parentUIObject.position + localPosition; }
	}

	public virtual float width { get { return 0; } }
	public virtual float height { get { return 0; } }

	public virtual bool hidden { get { return isHidden; } set { isHidden = value; } }
	public virtual Color color { get { return tint; } set { tint = value; } }

	/// <summary>Drawn and touchable: not hidden and not fully transparent.</summary>
	public bool visible { get { return !hidden && color.a > 0; } }

	/// <summary>The drawn rectangle in screen pixels from the top-left; a negative width reaches left of the origin.</summary>
	public Rect screenRect {
		get {
			Vector3 p = position;
			float w = width, h = height;
			float x = p.x - (centered ? w * 0.5f : 0), y = -p.y - (centered ? h * 0.5f : 0);
			return new Rect(Mathf.Min(x, x + w), Mathf.Min(y, y + h), Mathf.Abs(w), Mathf.Abs(h));
		}
	}

	public void pixelsFromTopLeft(float top, float left, UIyAnchor yAnchor = UIyAnchor.Top, UIxAnchor xAnchor = UIxAnchor.Left)
	{
		Place(left * UI.scaleFactor, top * UI.scaleFactor, xAnchor, yAnchor);
	}

	public void pixelsFromCenter(float top, float left, UIyAnchor yAnchor = UIyAnchor.Center, UIxAnchor xAnchor = UIxAnchor.Center)
	{
		Place(Screen.width * 0.5f + left * UI.scaleFactor, Screen.height * 0.5f + top * UI.scaleFactor, xAnchor, yAnchor);
	}

	public void pixelsFromBottomRight(float bottom, float right, UIyAnchor yAnchor = UIyAnchor.Bottom, UIxAnchor xAnchor = UIxAnchor.Right)
	{
		Place(Screen.width - right * UI.scaleFactor, Screen.height - bottom * UI.scaleFactor, xAnchor, yAnchor);
	}

	public void positionFromBottomRight(float percentFromBottom, float percentFromRight, UIyAnchor yAnchor = UIyAnchor.Bottom, UIxAnchor xAnchor = UIxAnchor.Right)
	{
		Place(Screen.width * (1 - percentFromRight), Screen.height * (1 - percentFromBottom), xAnchor, yAnchor);
	}

	public void positionCenter()
	{
		Place(Screen.width * 0.5f, Screen.height * 0.5f, UIxAnchor.Center, UIyAnchor.Center);
	}

	/// <summary>Puts the anchor point of the element (its left, centre or right; top, centre or bottom) at x, y.</summary>
	void Place(float x, float y, UIxAnchor xAnchor, UIyAnchor yAnchor)
	{
		float left = x - width * (xAnchor == UIxAnchor.Left ? 0 : (xAnchor == UIxAnchor.Center ? 0.5f : 1f));
		float top = y - height * (yAnchor == UIyAnchor.Top ? 0 : (yAnchor == UIyAnchor.Center ? 0.5f : 1f));
		if (centered) {
			left += width * 0.5f;
			top += height * 0.5f;
		}
		localPosition = new Vector3(left, -top, localPosition.z);
	}

	public void fromTo(float duration, UIAnimationProperty property, Vector3 from, Vector3 to, System.Func<float, float> ease)
	{
		UIAnimation.Start(this, duration, property, from, to, ease);
	}

	public void to(float duration, UIAnimationProperty property, Vector3 target, System.Func<float, float> ease)
	{
		Vector3 from = property == UIAnimationProperty.Position ? localPosition : (property == UIAnimationProperty.Scale ? localScale : new Vector3(color.a, 0, 0));
		UIAnimation.Start(this, duration, property, from, target, ease);
	}

	public void alphaFromTo(float duration, float from, float to, System.Func<float, float> ease)
	{
		UIAnimation.Start(this, duration, UIAnimationProperty.Alpha, new Vector3(from, 0, 0), new Vector3(to, 0, 0), ease);
	}
}
