/*
 * Builds a menu layer with three difficulty buttons and a back arrow. The buttons are stacked and
 * centred on screen. Tapping one raises onDifficultySelect with that button's inventory item, and
 * the arrow raises onBack. Init must run before either event can fire.
 */
using UnityEngine;

public class DifficultySelectLayer : LayerBase 
{
	public delegate void OnDifficultyClick(PlayerInventory.Item item);
	
	public class ButtonDesc
	{
		public string filename;
		public PlayerInventory.Item item;
		
		public ButtonDesc(string filename, PlayerInventory.Item item)
		{
			this.filename = filename;
			this.item = item;
		}
	}
	
	public event OnDifficultyClick onDifficultySelect;
	public event OnClickAction onBack;
	
	public void Init(UIToolkit sprites, UIToolkit sprites2)
	{
		ButtonDesc[] buttons = new ButtonDesc[]
		{
			new ButtonDesc("novice-difficulty.png", PlayerInventory.Item.EasyModeItem),
			new ButtonDesc("intermediate-difficulty.png", PlayerInventory.Item.MediumModeItem),
			new ButtonDesc("expert-difficulty.png", PlayerInventory.Item.HardModeItem)
		};
		
		UITextureInfo backTex = sprites2.textureInfoForFilename("back-arrow.png");
		// All three buttons are laid out from the size of the first image only, so the others are
		// assumed to match it.
		UITextureInfo buttonTex = sprites2.textureInfoForFilename(buttons[0].filename);
		
		
		float padding = buttonTex.sourceSize.y * 0.1f;
		
		float buttonsHeight = buttonTex.sourceSize.y;
		
		// For example, a 100-pixel-tall image gives 10 padding and (100+10)*3 = 330 for the whole
		// stack.
		float totalButtonsHeight = (buttonsHeight + padding)*buttons.Length;
		
		// The vertical start centres the stack on Screen.height; on a 960-high screen with the 330
		// above, that is (960-330)/2 = 315.
		float startX = (Screen.height - totalButtonsHeight) / 2;
		float startY = (Screen.width - buttonTex.sourceSize.x) / 2;
		
		float x = startY;
		float y = startX;
		
		beginUpdates();
		
		foreach (ButtonDesc desc in buttons)
		{
			UIButton button = UIZoomButton.create(sprites2, desc.filename, desc.filename, 0, 0);
			button.pixelsFromTopLeft((int)(y/UI.scaleFactor), (int)(x/UI.scaleFactor), UIyAnchor.Top, UIxAnchor.Left);
			// Copying into a local gives each delegate its own captured variable, so each button
			// reports its own item.
			ButtonDesc currentItem = desc;
			button.onTouchUpInside += delegate (UIButton a) { onDifficultySelect(currentItem.item); };
			y = y + buttonsHeight + padding;
			this.addChild(button);
		}
		
		UIButton backButton = UIZoomButton.create(sprites2, "back-arrow.png", "back-arrow.png", (int)padding, (int)(Screen.height - padding - backTex.sourceSize.y));
		backButton.onTouchUpInside += delegate (UIButton a) { onBack(); };
		this.addChild(backButton);
		
		endUpdates();
	}
}
