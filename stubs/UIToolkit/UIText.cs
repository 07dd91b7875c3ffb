// Stand-in for the UI toolkit's bitmap font: font "name-N" has lines N pixels high and characters
// 0.55·N wide. Its wrap settings apply whenever one of its text instances gets its text.
using System.Collections.Generic;
using UnityEngine;

public enum UITextAlignMode { Left, Center }
public enum UITextVerticalAlignMode { Top }
public enum UITextLineWrapMode { None, MinimumLength }

public class UIText
{
	public readonly UIToolkit manager;
	public readonly float lineHeight;
	public float lineWrapWidth;
	public UITextLineWrapMode wrapMode = UITextLineWrapMode.None;
	public UITextAlignMode alignMode = UITextAlignMode.Left;
	public UITextVerticalAlignMode verticalAlignMode = UITextVerticalAlignMode.Top;

	public UIText(UIToolkit manager, string fontName, string textureFile)
	{
		this.manager = manager;
		// The line height is taken from the digits after the font name's last hyphen, so futura-19
		// gives 19, and textureFile is ignored. UIToolkit instead reads the font's metrics from
		// its font file and the glyphs' place from the texture.
		lineHeight = float.Parse(fontName.Substring(fontName.LastIndexOf('-') + 1));
	}

	/// <summary>On the scene's first toolkit.</summary>
	public UIText(string fontName, string textureFile) : this(UIToolkit.first, fontName, textureFile)
	{
	}

	public float charWidth { get { return lineHeight * 0.55f; } }

	public UITextInstance addTextInstance(string text, float xPos, float yPos)
	{
		return addTextInstance(text, xPos, yPos, 1f, 1, Color.white, alignMode, verticalAlignMode);
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale, int depth)
	{
		return addTextInstance(text, xPos, yPos, scale, depth, Color.white, alignMode, verticalAlignMode);
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale, int depth, Color color)
	{
		return addTextInstance(text, xPos, yPos, scale, depth, color, alignMode, verticalAlignMode);
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale, int depth, Color color, UITextAlignMode alignMode, UITextVerticalAlignMode verticalAlignMode)
	{
		return new UITextInstance(this, text, xPos, yPos, scale, depth, color, alignMode, verticalAlignMode);
	}

	/// <summary>Splits the text into lines; MinimumLength wraps between words at lineWrapWidth.</summary>
	internal List<string> Lines(string text, float scale)
	{
		var lines = new List<string>();
		foreach (string paragraph in text.Split('\n')) {
			if (wrapMode == UITextLineWrapMode.None || lineWrapWidth <= 0) {
				lines.Add(paragraph);
				continue;
			}
			string line = string.Empty;
			foreach (string word in paragraph.Split(' ')) {
				string longer = line.Length == 0 ? word : line + " " + word;
				if (line.Length > 0 && longer.Length * charWidth * scale > lineWrapWidth * UI.scaleFactor) {
					lines.Add(line);
					line = word;
				} else {
					line = longer;
				}
			}
			lines.Add(line);
		}
		return lines;
	}
}

public class UITextInstance : UIObject
{
	public readonly UIText parentText;
	public int depth;
	public UITextAlignMode alignMode;
	public UITextVerticalAlignMode verticalAlignMode;
	readonly float textScale;
	string content;
	List<string> lines;

	public UITextInstance(UIText parentText, string text, float x, float y, float scale, int depth, Color color, UITextAlignMode alignMode, UITextVerticalAlignMode verticalAlignMode)
	{
		this.parentText = parentText;
		this.depth = depth;
		this.alignMode = alignMode;
		this.verticalAlignMode = verticalAlignMode;
		textScale = scale;
		this.color = color;
		localPosition = new Vector3(x, -y, depth);
		this.text = text;
		parentText.manager.elements.Add(this);
	}

	public string text {
		get { return content; }
		set {
			content = value ?? string.Empty;
			lines = parentText.Lines(content, textScale);
		}
	}

	public override float width {
		get {
			int longest = 0;
			foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
			return longest * parentText.charWidth * textScale;
		}
	}

	public override float height { get { return lines.Count * parentText.lineHeight * textScale; } }
}
