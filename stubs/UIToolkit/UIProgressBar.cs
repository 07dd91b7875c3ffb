// Stand-in for the UI toolkit's progress bar: a sprite drawn `value` (0 to 1) of its width.
public class UIProgressBar : UISprite
{
	public bool resizeTextureOnChange;
	float amount = 1;

	/// <summary>The bar fills from the left; a right-to-left bar is not drawn differently.</summary>
	public UIProgressBar(UIToolkit manager, string file, float x, float y, bool rightToLeft, int depth)
		: base(manager, file, x, y, depth)
	{
	}

	public static UIProgressBar create(UIToolkit manager, string file, float x, float y, bool rightToLeft, int depth)
	{
		return new UIProgressBar(manager, file, x, y, rightToLeft, depth);
	}

	public float value { get { return amount; } set { amount = UnityEngine.Mathf.Clamp01(value); } }

	public override float width { get { return base.width * amount; } }

	public override string ToString()
	{
		return "UIProgressBar " + name + " " + amount;
	}
}
