/*
 * Builds a bowling score sheet as a LayerBase: Init centres the panel at the top of the screen,
 * puts the half-size flag and the avatar text under it, and adds a highlight and ten frame numbers
 * as children, so changing the layer's localPosition moves the whole sheet. Init works out the
 * frame columns once into framesLeft, frameWidth and lastFrameWidth, and FrameLeft and FrameWidth
 * turn a frame index into its horizontal range. printScore and printFrameScore add one new text
 * instance for each mark or total through AddText, centred in a slot of its frame. Init must run
 * before any other method, because they all use the sprites it makes.
 */
using UnityEngine;

/// <summary>
/// A player's bowling score sheet: the flag with an avatar text, then ten frames, each with its
/// number, its throw marks (three in the tenth) and its total. The layer is built at the top of
/// the screen and moved as a whole.
/// </summary>
public class ScoreTableLayer : LayerBase
{
	public UISprite scorePanelSmall;

	private UISprite flag;
	private UISprite highlight;
	private UIText futura14;
	private UIText futura19;
	private UITextInstance avatarText;
	private UITextInstance[] frameNums = new UITextInstance[10];

	/// <summary>
	/// Pixel x of the first frame's left edge, measured past the flag with a 20-point gap.
	/// </summary>
	private float framesLeft;
	private float frameWidth;
	private float lastFrameWidth;

	public void Init(UIToolkit fonts, UIToolkit sprites, string flagName)
	{
		futura14 = new UIText(fonts, "futura-14", "futura-14.png");
		futura19 = new UIText(fonts, "futura-19", "futura-19.png");
		Color textColor = ColorsHelper.FromRGB(67, 70, 54);

		beginUpdates();

		scorePanelSmall = sprites.addSprite("score-panel-small.png", 0, 0, 3);
		scorePanelSmall.pixelsFromTopLeft(0, (int)((Screen.width - scorePanelSmall.width) * 0.5f / UI.scaleFactor));
		addChild(scorePanelSmall);

		flag = sprites.addSprite(flagName, 0, 0, 2);
		Vector3 flagScale = flag.scale;
		flagScale.x = flagScale.y = 0.5f;
		flag.scale = flagScale;
		flag.pixelsFromTopLeft((int)(4 * UI.scaleFactor / UI.scaleFactor), (int)((scorePanelSmall.localPosition.x + 10 * UI.scaleFactor) / UI.scaleFactor));
		addChild(flag);

		avatarText = futura19.addTextInstance(string.Empty, 0, 0, 1, 2, textColor);
		avatarText.pixelsFromTopLeft((int)((-flag.localPosition.y + flag.height) / UI.scaleFactor), (int)(flag.localPosition.x / UI.scaleFactor));
		addChild(avatarText);

		// The tenth frame is half as wide again as the others, for its third throw.
		framesLeft = flag.localPosition.x + flag.width + 20 * UI.scaleFactor;
		float framesWidth = scorePanelSmall.localPosition.x + scorePanelSmall.width - framesLeft - 10 * UI.scaleFactor;
		// Nine normal frames plus the tenth at 1.5 widths make 10.5 widths; for example, 420 px of
		// frames gives 40 per frame and 60 for the tenth.
		frameWidth = framesWidth / 10.5f;
		lastFrameWidth = frameWidth * 1.5f;

		highlight = sprites.addSprite("frame-highlight.png", 0, 0, 2);
		highlight.setSize(frameWidth, scorePanelSmall.height);
		addChild(highlight);

		for (int i = 0; i < 10; i++)
		{
			frameNums[i] = futura14.addTextInstance((i + 1).ToString(), 0, 0, 1, 2, textColor);
			// 4 * UI.scaleFactor / UI.scaleFactor comes back to 4, so the frame numbers sit 4
			// points down.
			frameNums[i].pixelsFromTopLeft((int)(4 * UI.scaleFactor / UI.scaleFactor), (int)((FrameLeft(i) + (FrameWidth(i) - frameNums[i].width) * 0.5f) / UI.scaleFactor));
			addChild(frameNums[i]);
		}

		endUpdates();

		SetActiveFrame(0);
	}

	private float FrameLeft(int frame)
	{
		return framesLeft + frame * frameWidth;
	}

	private float FrameWidth(int frame)
	{
		// Index 9, the tenth frame, and anything beyond it get the wider width.
		return frame >= 9 ? lastFrameWidth : frameWidth;
	}

	private void AddText(UIToolkit fonts, string text, int frame, float slot, float slots, float top)
	{
		UITextInstance instance = new UIText(fonts, "futura-19", "futura-19.png").addTextInstance(text, 0, 0, 1, 2, ColorsHelper.FromRGB(67, 70, 54));
		float slotWidth = FrameWidth(frame) / slots;
		// Centres the text in its slot: in a 60-px tenth frame with 3 slots of 20, a 10-px mark in
		// slot 2 starts at FrameLeft(9) + 40 + 5.
		instance.pixelsFromTopLeft((int)(top / UI.scaleFactor), (int)((FrameLeft(frame) + slotWidth * slot + (slotWidth - instance.width) * 0.5f) / UI.scaleFactor));
		addChild(instance);
	}

	/// <summary>
	/// Writes the throw's mark in its frame: "X" a strike, "/" a spare, "-" no pin, else the pins.
	/// </summary>
	public void printScore(Throw t, UIToolkit fonts)
	{
		string mark = t.throwScore.ToString();
		if (t.isStrike)
		{
			mark = "X";
		}
		else if (t.isSpare)
		{
			mark = "/";
		}
		else if (t.throwScore == 0)
		{
			mark = "-";
		}

		// The tenth frame is split into three slots and the others into two; throwNum picks the
		// slot.
		AddText(fonts, mark, t.frameNum, t.throwNum, t.frameNum >= 9 ? 3 : 2, 24 * UI.scaleFactor);
	}

	public void printFrameScore(int frame, int total, UIToolkit fonts)
	{
		AddText(fonts, total.ToString(), frame, 0, 1, 50 * UI.scaleFactor);
	}

	public void SetActiveFrame(int frame)
	{
		// Clamps to 0..9, so -1 highlights the first frame and 10 the tenth.
		frame = Mathf.Min(Mathf.Max(frame, 0), 9);
		highlight.setSize(FrameWidth(frame), scorePanelSmall.height);
		highlight.pixelsFromTopLeft(0, (int)(FrameLeft(frame) / UI.scaleFactor));
	}

	public void setAvatarText(string text)
	{
		avatarText.text = text;
	}

	public void HideFrameNumsTo(int frame)
	{
		// Hides the numbers of the frames below the given one, at most all ten.
		for (int i = 0; i < Mathf.Min(frame, frameNums.Length); i++)
		{
			SetHidden(frameNums[i], true);
		}
	}

	public void PositionOnBottom()
	{
		// y runs negative going down, so this puts the panel's bottom on the screen's bottom.
		localPosition = new Vector3(localPosition.x, -(Screen.height - scorePanelSmall.height), localPosition.z);
	}

	public void centerOnY(float y)
	{
		// Puts the panel's middle y pixels below the top of the screen.
		localPosition = new Vector3(localPosition.x, -(y - scorePanelSmall.height * 0.5f), localPosition.z);
	}
}
