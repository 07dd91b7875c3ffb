using UnityEngine;

public static class ColorsHelper
{
	/// <summary>
	/// A colour from 0-255 channels, fully opaque.
	/// </summary>
	public static Color FromRGB(int r, int g, int b)
	{
		return new Color(r / 255.0f, g / 255.0f, b / 255.0f);
	}
}
