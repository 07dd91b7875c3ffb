// Stand-in for the UI toolkit's manager: a component that owns the sprites and texts made from its
// atlas (Resources/<atlas>.txt, one `name width height` line per frame of blank placeholder art).
// Each frame Step advances the animations and turns the mouse into button touches.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UITextureInfo
{
	public Rect frame;
	public Vector2 sourceSize;
}

public class UIToolkit : MonoBehaviour
{
	/// <summary>The atlas this toolkit draws from.</summary>
	public string texturePackerConfigName;

	internal readonly List<UIObject> elements = new List<UIObject>();
	Dictionary<string, UITextureInfo> atlas;
	static UIButton pressed;

	/// <summary>The first toolkit of the scene.</summary>
	public static UIToolkit first {
		get {
			foreach (UIToolkit t in Engine.FindAll<UIToolkit>()) return t;
			return null;
		}
	}

	public UITextureInfo textureInfoForFilename(string filename)
	{
		if (atlas == null) {
			atlas = new Dictionary<string, UITextureInfo>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", texturePackerConfigName + ".txt"))) {
				string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length < 3) continue;
				float w = float.Parse(parts[1]), h = float.Parse(parts[2]);
				atlas[parts[0]] = new UITextureInfo { frame = new Rect(0, 0, w, h), sourceSize = new Vector2(w, h) };
			}
		}
		UITextureInfo info;
		if (!atlas.TryGetValue(filename, out info)) throw new KeyNotFoundException("can't find texture details for texture packer sprite: " + filename);
		return info;
	}

	public UISprite addSprite(string filename, float xPos, float yPos)
	{
		return addSprite(filename, xPos, yPos, 1);
	}

	public UISprite addSprite(string filename, float xPos, float yPos, int depth)
	{
		return new UISprite(this, filename, xPos, yPos, depth);
	}

	/// <summary>The visible elements of every live toolkit, in the order they were made.</summary>
	public static List<UIObject> VisibleElements()
	{
		var all = new List<UIObject>();
		foreach (UIToolkit t in Engine.FindAll<UIToolkit>()) {
			foreach (UIObject e in t.elements) {
				if (e.visible) all.Add(e);
			}
		}
		all.Sort((a, b) => a.serial.CompareTo(b.serial));
		return all;
	}

	/// <summary>Of the visible elements that match and hold the point, the lowest depth, then the one made last.</summary>
	public static T TopmostAt<T>(Vector2 point, Predicate<T> match) where T : UIObject
	{
		T best = null;
		foreach (UIObject e in VisibleElements()) {
			var candidate = e as T;
			if (candidate == null || !match(candidate) || !candidate.screenRect.Contains(point)) continue;
			if (best == null || Depth(candidate) <= Depth(best)) best = candidate;
		}
		return best;
	}

	static int Depth(UIObject e)
	{
		return e is UISprite ? ((UISprite)e).depth : ((UITextInstance)e).depth;
	}

	/// <summary>One frame of the toolkit: animations advance, then a press and release inside one button touch it.</summary>
	public static void Step()
	{
		UIAnimation.StepAll();
		var point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		if (Input.GetMouseButtonDown(0)) pressed = TopmostAt<UIButton>(point, b => true);
		if (Input.GetMouseButtonUp(0)) {
			UIButton button = pressed;
			pressed = null;
			if (button != null && button.visible && button.manager != null && button.screenRect.Contains(point)) button.TouchUpInside();
		}
	}
}
