// Stand-in for the UI toolkit's sprite: a frame of its toolkit's atlas at a position and depth;
// its size is the frame's times the absolute scale. Nothing is drawn: the host lists it.
using UnityEngine;

public class UISprite : UIObject
{
	public readonly UIToolkit manager;
	public readonly string name;
	public int depth;
	float frameWidth, frameHeight;

	public UISprite(UIToolkit manager, string name, float x, float y, int depth)
	{
		UITextureInfo info = manager.textureInfoForFilename(name);
		this.manager = manager;
		this.name = name;
		this.depth = depth;
		frameWidth = info.frame.width;
		frameHeight = info.frame.height;
		localPosition = new Vector3(x, -y, depth);
		manager.elements.Add(this);
	}

	public override float width { get { return frameWidth * Mathf.Abs(localScale.x); } }
	public override float height { get { return frameHeight * Mathf.Abs(localScale.y); } }

	/// <summary>Replaces the frame size; a negative width reaches left of the origin.</summary>
	public void setSize(float width, float height)
	{
		frameWidth = width;
		frameHeight = height;
	}

	/// <summary>Makes the centre the origin; the origin stays where it is.</summary>
	public void centerize()
	{
		centered = true;
	}

	public override string ToString()
	{
		return GetType().Name + " " + name;
	}
}
