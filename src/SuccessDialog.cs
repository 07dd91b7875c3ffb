/*
 * Builds a centered result dialog: stars at its top edge, a wrapped main message, a progress bar
 * over a half-transparent track, score and coin lines, and an OK button that starts hidden. Each
 * element is stacked below the one before it using the dialog's position, so Init must run before
 * the setters. The setters rewrite a text and re-center it, and SetMainText can reduce the dialog
 * to the message and the OK button.
 */
using UnityEngine;

public class SuccessDialog : LayerBase {

    private UISprite progressBck;
    private UISprite dialog;
    private UISprite stars;
    /// <summary>
    /// One UIText is shared by all text lines; its wrap settings are changed before each text is
    /// written, so each line gets its own wrap behaviour.
    /// </summary>
    private UIText futura19;
    public UIProgressBar progress;
    public UITextInstance mainText;
    public UITextInstance score;
    /// <summary>
    /// Base depth: the dialog sprite sits at z + 4 and every other part at z.
    /// </summary>
    private int z;
    public UIButton ok;
    private UITextInstance coins;

    public void Init(UIToolkit sprites, UIToolkit sprites2, UIToolkit fonts)
    {
        float yOffset = 10;
        beginUpdates();

        dialog = sprites.addSprite("dialog.png", 0, 0, z + 4);
        dialog.positionCenter();

        addChild(dialog);

        stars = sprites.addSprite("dialog-stars.png", 0, 0, z);
        stars.pixelsFromTopLeft((int)(-dialog.localPosition.y / UI.scaleFactor),
            (int)((dialog.localPosition.x + (dialog.width - stars.width) * 0.5f) / UI.scaleFactor));
        addChild(stars);

        futura19 = new UIText(fonts, "futura-19", "futura-19.png");
        // The main text wraps at 90% of the dialog's width.
        futura19.lineWrapWidth = dialog.width * 0.9f / UI.scaleFactor;
        futura19.wrapMode = UITextLineWrapMode.MinimumLength;

        Color c = new Color(0.2627451f, 0.27450982f, 0.21176471f);
        mainText = futura19.addTextInstance("League Completed! Ranking: 10 Place", 0, 0, 1, z, c, UITextAlignMode.Center, UITextVerticalAlignMode.Top);
        mainText.pixelsFromTopLeft((int)((-stars.localPosition.y + stars.height) / UI.scaleFactor),
            (int)((dialog.localPosition.x + (dialog.width - mainText.width) * 0.5f) / UI.scaleFactor));
        addChild(mainText);

        // The progress track starts 125 scaled units (115 plus yOffset 10) below the dialog's top.
        float yPos = -dialog.localPosition.y + 115 * UI.scaleFactor + yOffset * UI.scaleFactor;
        progressBck = sprites2.addSprite("progress-back.png", 0, 0, z);
        progressBck.pixelsFromTopLeft((int)(yPos / UI.scaleFactor),
            (int)((dialog.localPosition.x + (dialog.width - progressBck.width) * 0.5f) / UI.scaleFactor));
        Color bc = Color.white;
        bc.a = 0.5f;
        progressBck.color = bc;
        addChild(progressBck);

        // The fill is inset one pixel from the track's corner and starts half full.
        progress = UIProgressBar.create(sprites2, "progress-fill.png", (int)progressBck.localPosition.x + 1, -(int)progressBck.localPosition.y + 1, false, z);
        progress.resizeTextureOnChange = true;
        progress.value = 0.5f;
        addChild(progress);

        // Score and coins are single lines, so wrapping is turned off before they are created.
        futura19.wrapMode = UITextLineWrapMode.None;
        score = futura19.addTextInstance("Score: +400", 0, 0, 1, z, c, UITextAlignMode.Center, UITextVerticalAlignMode.Top);
        score.pixelsFromTopLeft((int)((-progressBck.localPosition.y + progressBck.height) / UI.scaleFactor + yOffset),
            (int)((dialog.localPosition.x + (dialog.width - score.width) * 0.5f) / UI.scaleFactor));
        addChild(score);

        ok = UIZoomButton.create(sprites, "ok-button.png", "ok-button.png", 0, 0, z);
        // OK sits yOffset above the dialog's lower edge; it stays hidden until SetMainText asks
        // for it.
        ok.pixelsFromTopLeft((int)((-dialog.localPosition.y + dialog.height - ok.height) / UI.scaleFactor - yOffset),
            (int)((dialog.localPosition.x + (dialog.width - ok.width) * 0.5f) / UI.scaleFactor));
        ok.hidden = true;
        addChild(ok);

        coins = futura19.addTextInstance("Coins: +0", 0, 0, 1, z, c, UITextAlignMode.Center, UITextVerticalAlignMode.Top);
        coins.pixelsFromTopLeft((int)((-score.localPosition.y + score.height) / UI.scaleFactor + yOffset),
            (int)((dialog.localPosition.x + (dialog.width - coins.width) * 0.5f) / UI.scaleFactor));
        addChild(coins);

        endUpdates();

    }

    public void SetCoins(int coinCount)
    {
        float yOffset = 0;
        // Wrapping is switched off again because SetMainText may have left the shared font
        // wrapping.
        futura19.wrapMode = UITextLineWrapMode.None;
        string coinString = "Coins: +" + coinCount.ToString();
        coins.text = coinString;
        coins.pixelsFromTopLeft((int)((-score.localPosition.y + score.height) / UI.scaleFactor + yOffset),
            (int)((dialog.localPosition.x + (dialog.width - coins.width) * 0.5f) / UI.scaleFactor));
    }

    public void SetMainText(string text, bool hideOther)
    {
        futura19.lineWrapWidth = dialog.width * 0.9f / UI.scaleFactor;
        futura19.wrapMode = UITextLineWrapMode.MinimumLength;
        mainText.text = text;
        mainText.pixelsFromTopLeft((int)((-stars.localPosition.y + stars.height) / UI.scaleFactor),
            (int)((dialog.localPosition.x + (dialog.width - mainText.width) * 0.5f) / UI.scaleFactor));

        // hideOther reduces the dialog to the message and OK; passing false leaves the other
        // parts' visibility unchanged.
        if (hideOther) {
            SetHidden(coins, true);
            SetHidden(score, true);
            SetHidden(progress, true);
            SetHidden(progressBck, true);
            SetHidden(ok, false);
        }
    }

    public void SetScore(int scoreNum)
    {
        float offset = 5;
        futura19.wrapMode = UITextLineWrapMode.None;
        // The score line is placed 5 units below the progress track and centered in the dialog.
        score.text = "Score: +" + scoreNum;
        score.pixelsFromTopLeft((int)((-progressBck.localPosition.y + progressBck.height) / UI.scaleFactor + offset),
            (int)((dialog.localPosition.x + (dialog.width - score.width) * 0.5f) / UI.scaleFactor));
    }
}
