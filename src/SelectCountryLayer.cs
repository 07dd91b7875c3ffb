/*
 * Shows one button per flag file in a three-column grid scaled to fit the screen, with a title
 * sprite near the top and a back arrow at the bottom left. Tapping a flag raises onCountrySelected
 * with its index in GameConstants' flag list, and the back arrow raises onBack. All children are
 * added between beginUpdates and endUpdates.
 */
using UnityEngine;

public class SelectCountryLayer : LayerBase
{
	public event OnClickAction onBack;
	public event OnClickActionWithTag onCountrySelected;

	protected string[] flagSpriteFilenames;
	
	public void Init(UIToolkit toolkit, UIToolkit messageToolkit, string messageFilename)

	{
		flagSpriteFilenames = GameConstants.Instance.FlagsFilenames;

		beginUpdates();

		UITextureInfo backTextureInfo = messageToolkit.textureInfoForFilename("back-arrow.png");
		UITextureInfo flagTextureInfo = toolkit.textureInfoForFilename(flagSpriteFilenames[0]);
		UISprite message = messageToolkit.addSprite(messageFilename, 0, 0);


		float pixelToUnitScale = 1 / UI.scaleFactor;

		float spriteWidth = flagTextureInfo.frame.width;
		float spriteHeight = flagTextureInfo.frame.height;
		Debug.Log(spriteWidth);

		// Vertical room left after the back arrow, a 60-unit top margin scaled by UI.scaleFactor,
		// and the title.
		float availableHeight = Screen.height - backTextureInfo.sourceSize.y  - 60 * UI.scaleFactor  - message.height- 0;

		int grid_columns = 3;
		// Rows round up, so 10 flags need 4 rows.
		int grid_rows = Mathf.CeilToInt((float)flagSpriteFilenames.Length / (float)grid_columns);

		int currentFlagColumn = 0;
		int currentFlagRow = 0;
		int currentFlagTag = 0;
		Debug.Log(Screen.width);
		// The gap between flags is a tenth of a flag's width.
		float ddxH = spriteWidth * 0.1f;

		float spaceForWidth = ((Screen.width - (grid_columns + 1) * ddxH) / grid_columns);
		float spaceForHeight = (availableHeight - (grid_rows+ 1) * ddxH) / (grid_rows + 1);

		// spaceFactor only ever shrinks flags. If three 200-pixel flags with 20-pixel gaps must
		// fit a 480-wide screen, each cell gets (480 - 80) / 3 = 133.3 and the factor is 0.667.
		// Height is shared over one more row than the grid has.
		float spaceFactor = Mathf.Min(1f, spaceForWidth / spriteWidth);
		spaceFactor = Mathf.Min(spaceFactor, spaceForHeight / spriteHeight);

		ddxH *= spaceFactor;
		spriteWidth *= spaceFactor;
		spriteHeight *= spaceFactor;

		float flagsGridWidth = spriteWidth * grid_columns + ddxH * (grid_columns + 1);
		float paddingX = (width - flagsGridWidth) / 2 + ddxH;
	
		// The grid's top leaves room below it for the rows, one extra cell and the back arrow.
		float paddingY = Screen.height - (grid_rows+ 1) * (spriteHeight + ddxH) - backTextureInfo.sourceSize.y;

		float flagPositionX = paddingX;
		float flagPositionY = paddingY;

		//add flags in a 3 columns grid
		foreach (string flagSprite in flagSpriteFilenames)
		{
			UIButton flag = UIButton.create(toolkit, flagSprite, flagSprite, 0, 0);
			// Copied to a local so each handler keeps its own index instead of the shared
			// counter's final value.
			int buttonTag = currentFlagTag;
			flag.onTouchUpInside += (UIButton button) => {
				onCountrySelected(buttonTag);
			};

			flag.localScale = new Vector3(spaceFactor, spaceFactor, flag.localScale.z);

			flag.pixelsFromTopLeft((int) (flagPositionY * pixelToUnitScale), (int) (flagPositionX * pixelToUnitScale), UIyAnchor.Top, UIxAnchor.Left);

			currentFlagTag++;
			// Computes the next cell ahead of time: index 4 lands on row 1, column 1.
			currentFlagRow = currentFlagTag / grid_columns;
			currentFlagColumn = (int) (currentFlagTag % grid_columns);
			
			flagPositionX = paddingX + currentFlagColumn * (spriteWidth + ddxH);
			flagPositionY = paddingY + currentFlagRow * (spriteHeight + ddxH);
			addChild(flag);
		}

		// The back arrow sits one gap in from the left and bottom edges.
		UIButton back = UIZoomButton.create(messageToolkit, "back-arrow.png", "back-arrow.png", (int)ddxH, (int) (Screen.height - ddxH - backTextureInfo.sourceSize.y));
		
		message.pixelsFromTopLeft(60* UI.scaleFactor / UI.scaleFactor, (int)ddxH, UIyAnchor.Top, UIxAnchor.Left);

		addChild(message);

		back.onTouchUpInside += delegate(UIButton a)
		{
			Debug.Log("On back");
			onBack();
		};


		addChild(back);

		endUpdates();
	}
}
