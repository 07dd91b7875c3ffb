/*
 * Builds the tournament selection screen and keeps its prices and coin total up to date. Init lays
 * out, between beginUpdates and endUpdates, a back arrow and, for every value of the Tournaments
 * enum, a button with a podium, a faded price panel and three medal counts, then the player's coin
 * total with a coin icon. Each price panel is gathered into a PriceLabel so UpdateCoins, run at
 * the end of Init and on every onEnter, can hide panels of owned tournaments and refresh the
 * total. Clicks raise onBack or onTournamentSelected with the enum value as an int.
 */
using UnityEngine;
using ProtoModels;
using System.Collections.Generic;

public class TournamentSelectLayer : LayerBase
{
	public UIToolkit fonts;
	public UIToolkit sprites;
	public UIToolkit sprites2;
	
	public event OnClickAction onBack;
	public event OnClickActionWithTag onTournamentSelected;
	
	public void Init(UIToolkit fonts, UIToolkit sprites, UIToolkit sprites2, UIText futura14, UIText futura19)
	{
		this.sprites = sprites;
		this.fonts = fonts;
		this.sprites2 = sprites2;
		this.beginUpdates();
		
		
		float gap = 10.0f;
		
		UIButton back = UIZoomButton.create(sprites2, "back-arrow.png", "back-arrow.png", 0, 0);
		// pixelsFromTopLeft takes top then left in unscaled units, hence the division by
		// UI.scaleFactor; this puts the arrow gap pixels above the screen's bottom-left corner.
		back.pixelsFromTopLeft((int)((Screen.height - back.height - gap) / UI.scaleFactor), (int)(gap / UI.scaleFactor));
		back.onTouchUpInside += (UIButton sender) =>
		{
			onBack();	
		};
		this.addChild(back);
		
		float buttonGap = 10.0f;
		
		float top = Screen.height * 0.3390625f;
		float buttonsTop = top + buttonGap * UI.scaleFactor;
		
		TournamentController tourney = TournamentController.instance;
		
		int i = 0;
		
		System.Array types = System.Enum.GetValues(typeof(TournamentController.Tournaments));
		
		foreach (TournamentController.Tournaments value in types)
		{
			string filename = TournamentController.TokenFilenameForTournament(value);
			
			Debug.Log("Tournament " + filename);
			
			UIZoomButton button = UIZoomButton.create(fonts, filename, filename, 0, 0, 3);
			
			Debug.Log("button " + button);
			
			// Centres the row of buttons: for a 1024-wide screen, three 200-wide buttons and a 10
			// gap the row is 620 wide, so it starts at 202 and the second button at 412.
			float left = (Screen.width - (button.width * types.Length + buttonGap * (types.Length - 1))) * 0.5f;
			
			float currentLeft = left + i * (button.width + buttonGap);
			
			button.pixelsFromTopLeft((int)(buttonsTop / UI.scaleFactor), (int)(currentLeft / UI.scaleFactor));
			
			// A new local each pass gives every click handler its own tournament value.
			int tournamentType = (int)value;
			
			button.onTouchUpInside += (UIButton sender) =>
			{
				onTournamentSelected(tournamentType);	
			};
			
			this.addChild(button);
			
			UISprite podium = fonts.addSprite("podium.png", 0, 0);
			
			// The podium's top is set halfway between the button and the back arrow, less
			// buttonGap, and it is centred on button.localPosition.x; negated localPosition.y
			// serves as the distance from the top.
			float boardBottom = Mathf.Abs(button.localPosition.y - back.localPosition.y);
			
			podium.pixelsFromTopLeft((int)((- button.localPosition.y + boardBottom * 0.5f)/ UI.scaleFactor - buttonGap), (int)((button.localPosition.x - podium.width * 0.5f) / UI.scaleFactor));
			
			this.addChild(podium);
			
			UISprite panel = fonts.addSprite("small-panel.png", 0, 0, 3);
			
			Color c = panel.color;
			
			c.a = 0.25f;
			
			panel.color = c;
			
			float top2 = -button.localPosition.y - button.height * 0.5f;
			
			panel.pixelsFromTopLeft((int)(top2 / UI.scaleFactor), (int)((button.localPosition.x - button.width * 0.5f)/ UI.scaleFactor));
			
			this.addChild(panel);
			
			float innerGap = 2 * UI.scaleFactor;
			
			UISprite lockicon = sprites2.addSprite("lock.png", 0, 0, 0);
			
			// Lock icon, price and coin run left to right inside the panel, each centred
			// vertically on it.
			lockicon.pixelsFromTopLeft((int)((-panel.localPosition.y + (panel.height - lockicon.height) * 0.5f) / UI.scaleFactor), (int)((panel.localPosition.x + innerGap) / UI.scaleFactor));
			
			this.addChild(lockicon);
			
			int price = PlayerInventory.instance.priceForTournament(tournamentType);
			
			UITextInstance priceText = futura14.addTextInstance(price.ToString(), 0.0f, 0.0f);
			
			priceText.pixelsFromTopLeft((int)((-panel.localPosition.y + (panel.height - priceText.height) * 0.5f) / UI.scaleFactor), (int)((lockicon.localPosition.x + lockicon.width + innerGap) / UI.scaleFactor));
			
			this.addChild(priceText);
			
			UISprite coin = sprites2.addSprite("coin.png", 0, 0, 0);
			
			Vector3 coinScale = coin.scale;
			coinScale.x = coinScale.y = 0.5f;
			coin.scale = coinScale;
			
			coin.pixelsFromTopLeft((int)((-panel.localPosition.y + (panel.height - coin.height)*0.5f)/UI.scaleFactor), (int)((priceText.localPosition.x + priceText.width + 2.0f * innerGap) / UI.scaleFactor));
			
			this.addChild(coin);
			
			PriceLabel priceLabel = new PriceLabel();
			priceLabel.tournamentType = tournamentType;
			priceLabel.AddChild(panel, lockicon, coin);
			priceLabel.AddChild(priceText);
			
			priceLabels.Add(priceLabel);
			
			float medalsEdge = podium.localPosition.x;
			float medalsBottom = -podium.localPosition.y;
			float slotWidth = podium.width / 3.0f;
			
			ScoreDAO score = tourney.scoreForTournament(tournamentType);
			
			float silverDisplace = 6 * UI.scaleFactor;
			float mendalsSilverGap = 5 * UI.scaleFactor;
			
			// Medals are laid out silver, gold, bronze over the podium's three equal slots; with
			// displacements 6, 0 and 12 scaled pixels, gold text sits highest and bronze lowest.
			MedalDesc[] medalTypes = new MedalDesc[] {new MedalDesc(score.silver, silverDisplace), new MedalDesc(score.gold, 0.0f), new MedalDesc(score.bronze, silverDisplace * 2.0f)};
			
			for (int j = 0; j < 3; j++)
			{
				MedalDesc medal = medalTypes[j];
				
				UITextInstance medalText = futura14.addTextInstance(medal.count.ToString(), 0.0f, 0.0f);
				
				// Each count is centred in its slot and placed its own height plus the gap above
				// the podium's top, then lowered by its displacement.
				medalText.pixelsFromTopLeft((int)((medalsBottom + medal.verticalDisplace - medalText.height - mendalsSilverGap) / UI.scaleFactor), (int)((medalsEdge + j * slotWidth + (slotWidth - medalText.width) * 0.5f) / UI.scaleFactor));
				
				this.addChild(medalText);
			}
			
			++i;
		}
		
		coins = futura19.addTextInstance(PlayerSettings.instance.Model.coins.ToString(), 0.0f, 0.0f);
		
		// Multiplying 60 by scaleFactor and dividing again leaves 60, so the total sits 60
		// unscaled units from the top and 10 from the left.
		coins.pixelsFromTopLeft((int)(60 * UI.scaleFactor / UI.scaleFactor), 10);
		
		this.addChild(coins);
		
		coinsCoin = sprites2.addSprite("coin.png", 0, 0);
		
		coinsCoin.pixelsFromTopLeft((int)((-coins.localPosition.y + (coins.height - coinsCoin.height)*0.5f)/UI.scaleFactor), (int)((coins.localPosition.x + coins.width + 10 * UI.scaleFactor) / UI.scaleFactor));
		
		this.addChild(coinsCoin);
		
		this.endUpdates();
		
		UpdateCoins();
	}
	
	private class PriceLabel
	{
		public int tournamentType;
		
		List<UISpriteWithColor> sprites = new List<UISpriteWithColor>();
		List<UITextInstance> texts = new List<UITextInstance>();
		
		public void AddChild(params UISprite[] sprite)
		{
			foreach (UISprite s in sprite)
			{
				sprites.Add(new UISpriteWithColor(s));
			}
		}
		
		public void AddChild (params UITextInstance[] text)
		{
			texts.AddRange(text);
		}
		
		/// <summary>
		/// Hiding makes every sprite and text transparent white; showing restores each sprite's
		/// colour captured when it was added, so the panel keeps its 0.25 alpha, while texts become
		/// opaque white.
		/// </summary>
		public void Hidden(bool hidden)
		{
			Color hiddenColor = Color.white;
			
			if (hidden)
			{
				hiddenColor.a = 0.0f;
			}
			
			foreach (UISpriteWithColor s in sprites)
			{
				if (hidden)
				{
					s.sprite.color = hiddenColor;
				}
				else
				{
					s.sprite.color = s.color;
				}
			}
			
			foreach (UITextInstance t in texts)
			{
				t.color = hiddenColor;
			}
		}
		
		class UISpriteWithColor
		{
			public Color color;
			public UISprite sprite;
			public UISpriteWithColor(UISprite sprite)
			{
				this.color = sprite.color;
				this.sprite = sprite;	
			}
		}
	}
	
	
	
	private void UpdateCoins()
	{
		PlayerInventory inventory = PlayerInventory.instance;
		
		foreach (PriceLabel label in priceLabels)
		{
			label.Hidden(inventory.isTournamentOwned(label.tournamentType));
		}
		
		coins.text = PlayerSettings.instance.Model.coins.ToString();
		// The coin icon is repositioned after the text changes, since its left edge follows the
		// width of the total.
		coinsCoin.pixelsFromTopLeft((int)((-coins.localPosition.y + (coins.height - coinsCoin.height)*0.5f)/UI.scaleFactor), (int)((coins.localPosition.x + coins.width + 10 * UI.scaleFactor) / UI.scaleFactor));
	}
	
	private UITextInstance coins;
	private UISprite coinsCoin;
	List<PriceLabel> priceLabels = new List<PriceLabel>();
	
	public override void onEnter ()
	{
		UpdateCoins();
	}
	
	public void AddTournamentType(float x, float y, int type, string buttonName)
	{
		UIZoomButton button = UIZoomButton.create(buttonName, buttonName, 0, 0);
	}
	
	private class MedalDesc
	{
		public int count;
		public float verticalDisplace;
		
		public MedalDesc (int count, float verticalDisplace)
		{
			this.count = count;
			this.verticalDisplace = verticalDisplace;
		}
	}
}
