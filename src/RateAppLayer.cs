using UnityEngine;

/// <summary>
/// Asks for a rating: yes opens the store page, remembers that the player rated and posts the
/// rating notification; either answer is reported to analytics, then to onDialogDone.
/// </summary>
public class RateAppLayer : DialogLayer
{
	public new event OnDialogDone onDialogDone;

	private static readonly string[] rateTexts = new string[]
	{
		"Enjoying the game? Please take a moment to rate it!",
		"Do you like bowling with us? Rate the game and tell us!",
		"Your rating helps us make more free games. Rate it now?"
	};

	public void Init(UIToolkit fonts, UIToolkit sprites)
	{
		Init(fonts, sprites, null, Style.YesNo);
		SetText(RandomRateText());
		base.onDialogDone += OnAnswer;
	}

	public string RandomRateText()
	{
		return rateTexts[Random.Range(0, rateTexts.Length)];
	}

	private void OnAnswer(bool rate)
	{
		if (rate)
		{
			Application.OpenURL(ConfigBase.instance.rateUrl);
			PlayerSettings.instance.Model.playerRatedApp = true;
			PlayerSettings.instance.Save();
			GGNotificationCenter.instance.PostMessage(GGSupportMenu.RateSuccessNotification);
		}

		Analytics.instance.OnRateDialogClosed(rate);

		if (onDialogDone != null)
		{
			onDialogDone(rate);
		}
	}
}
