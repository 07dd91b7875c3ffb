using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen or panel: sprites and text instances that move with the layer and are shown or hidden
/// together. A child hidden when it was added, or through SetHidden, stays hidden when the layer
/// is shown.
/// </summary>
public class LayerBase : UIObject
{
	public delegate void OnClickAction();
	public delegate void OnClickActionWithTag(int tag);

	private List<UIObject> children = new List<UIObject>();
	private HashSet<UIObject> hiddenChildren = new HashSet<UIObject>();
	private bool isHidden;

	public override float width
	{
		get { return Screen.width; }
	}

	public override bool hidden
	{
		get { return isHidden; }
		set
		{
			isHidden = value;
			foreach (UIObject child in children)
			{
				child.hidden = value || hiddenChildren.Contains(child);
			}
		}
	}

	public void addChild(params UISprite[] sprites)
	{
		foreach (UISprite sprite in sprites)
		{
			AddChild(sprite);
		}
	}

	public void addChild(params UITextInstance[] texts)
	{
		foreach (UITextInstance text in texts)
		{
			AddChild(text);
		}
	}

	private void AddChild(UIObject child)
	{
		children.Add(child);
		child.parentUIObject = this;
		if (child.hidden)
		{
			hiddenChildren.Add(child);
		}
		child.hidden = child.hidden || isHidden;
	}

	/// <summary>
	/// Hides or shows one child for good; while the layer is hidden the child stays hidden.
	/// </summary>
	public void SetHidden(UIObject child, bool hide)
	{
		if (hide)
		{
			hiddenChildren.Add(child);
		}
		else
		{
			hiddenChildren.Remove(child);
		}
		child.hidden = hide || isHidden;
	}

	/// <summary>
	/// Brackets the building of a layer; the children are all in place at endUpdates.
	/// </summary>
	public void beginUpdates()
	{
	}

	public void endUpdates()
	{
	}

	public virtual void onEnter()
	{
	}

	public virtual void onExit()
	{
	}
}
