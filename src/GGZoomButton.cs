/// <summary>
/// The game's zoom button: a UIZoomButton made at a given depth.
/// </summary>
public class GGZoomButton : UIZoomButton
{
	public GGZoomButton(UIToolkit manager, string file, string highlightedFile, float x, float y, int depth)
		: base(manager, file, highlightedFile, x, y, depth)
	{
	}

	public static new GGZoomButton create(UIToolkit manager, string file, string highlightedFile, float x, float y, int depth)
	{
		return new GGZoomButton(manager, file, highlightedFile, x, y, depth);
	}
}
