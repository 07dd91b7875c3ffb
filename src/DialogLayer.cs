using UnityEngine;

/// <summary>
/// A centred dialog panel with wrapped text and either an ok button or yes and no buttons. A
/// button hides the dialog, then reports the answer: ok and yes are true, no is false.
/// </summary>
public class DialogLayer : LayerBase
{
	public enum Style
	{
		Ok,
		YesNo
	}

	public delegate void OnDialogDone(bool success);

	public event OnDialogDone onDialogDone;

	/// <summary>
	/// Free for the owner: which prompt this is, and a value that goes with it.
	/// </summary>
	public int tag;
	public int data;

	private UISprite panel;
	private UIText font;
	private UITextInstance text;
	private UIButton okButton;
	private UIButton yesButton;
	private UIButton noButton;

	public void Init(UIToolkit fonts, UIToolkit sprites, UIText font, Style style)
	{
		this.font = font ?? new UIText(fonts, "futura-19", "futura-19.png");
		float margin = 20 * UI.scaleFactor;

		beginUpdates();

		panel = sprites.addSprite("dialog.png", 0, 0, 2);
		panel.positionCenter();
		addChild(panel);

		text = this.font.addTextInstance(string.Empty, 0, 0, 1, 1, ColorsHelper.FromRGB(67, 70, 54));
		addChild(text);

		okButton = UIZoomButton.create(sprites, "ok-button.png", "ok-button.png", 0, 0, 0);
		okButton.pixelsFromTopLeft((int)((-panel.localPosition.y + panel.height - okButton.height - margin) / UI.scaleFactor), (int)((panel.localPosition.x + (panel.width - okButton.width) * 0.5f) / UI.scaleFactor));
		okButton.onTouchUpInside += delegate(UIButton sender) { Done(true); };

		yesButton = UIZoomButton.create(sprites, "yes-button.png", "yes-button.png", 0, 0, 0);
		yesButton.pixelsFromTopLeft((int)((-panel.localPosition.y + panel.height - yesButton.height - margin) / UI.scaleFactor), (int)((panel.localPosition.x + panel.width * 0.25f - yesButton.width * 0.5f) / UI.scaleFactor));
		yesButton.onTouchUpInside += delegate(UIButton sender) { Done(true); };

		noButton = UIZoomButton.create(sprites, "no-button.png", "no-button.png", 0, 0, 0);
		noButton.pixelsFromTopLeft((int)((-panel.localPosition.y + panel.height - noButton.height - margin) / UI.scaleFactor), (int)((panel.localPosition.x + panel.width * 0.75f - noButton.width * 0.5f) / UI.scaleFactor));
		noButton.onTouchUpInside += delegate(UIButton sender) { Done(false); };

		addChild(okButton, yesButton, noButton);

		endUpdates();

		SetStyle(style);
	}

	/// <summary>
	/// Wraps the text to the panel and centres it under the panel's top. A shared font gets its own
	/// wrap settings back afterwards.
	/// </summary>
	public void SetText(string message)
	{
		UITextLineWrapMode wrapMode = font.wrapMode;
		float lineWrapWidth = font.lineWrapWidth;
		font.wrapMode = UITextLineWrapMode.MinimumLength;
		font.lineWrapWidth = panel.width * 0.8f / UI.scaleFactor;
		text.text = message;
		font.wrapMode = wrapMode;
		font.lineWrapWidth = lineWrapWidth;

		text.pixelsFromTopLeft((int)((-panel.localPosition.y + 40 * UI.scaleFactor) / UI.scaleFactor), (int)((panel.localPosition.x + (panel.width - text.width) * 0.5f) / UI.scaleFactor));
	}

	public void SetStyle(Style style)
	{
		SetHidden(okButton, style != Style.Ok);
		SetHidden(yesButton, style != Style.YesNo);
		SetHidden(noButton, style != Style.YesNo);
	}

	public void ShowOkWithText(string message)
	{
		SetText(message);
		SetStyle(Style.Ok);
		hidden = false;
	}

	public void ShowYesNoWithText(string message)
	{
		SetText(message);
		SetStyle(Style.YesNo);
		hidden = false;
	}

	private void Done(bool success)
	{
		hidden = true;
		if (onDialogDone != null)
		{
			onDialogDone(success);
		}
	}
}
