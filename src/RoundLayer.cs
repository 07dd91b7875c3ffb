/*
 * Builds the banner shown for a round: two translucent panel halves, a tag sprite picked by the
 * current game mode, a header line and a dimmed footer prompt. Positions are worked out in screen
 * pixels from the panel's placement and divided by UI.scaleFactor when passed to
 * pixelsFromTopLeft. Init must run before the text setters, which re-place their text after each
 * change because its width changes.
 */
using UnityEngine;

public class RoundLayer : LayerBase
{
		private UISprite panel;
		private UISprite matchTag;
		private Color invisible;
        private UITextInstance smallHeader;
        private UITextInstance footer;

		float panelHeight;
		int tagz = 2;
		int panelz = 4;
	
        public void Init(UIToolkit sprites, UIToolkit sprites2, UIToolkit fonts, UIText futura19)
        {

            // Vertical gap used to place the footer below the panel and the tag.
            panelHeight = 160 * UI.scaleFactor;

            float width = 250 * UI.scaleFactor;
            invisible = Color.white;
            invisible.a = 0;
            // The tournament tag's filename comes from the current tournament, and the sprite is
            // taken from the fonts toolkit.
            switch (MatchController.InitParameters.gameMode) {
            case MatchController.GameMode.GameModeArcade:
                    matchTag = sprites2.addSprite("arcade-button.png", 0, 0, tagz);
                    break;
            case MatchController.GameMode.GameModeLeague:
			        matchTag = sprites2.addSprite("league-button.png", 0, 0, tagz);
                    break;
            case MatchController.GameMode.GameModePassToPlay:
                    matchTag = sprites2.addSprite("multiplayer-button.png", 0, 0, tagz);
                    break;
            case MatchController.GameMode.GameModeTournament:
                    matchTag = fonts.addSprite(TournamentController.instance.TokenFilenameForCurrentTournament(), 0, 0, tagz);
                    break;
            }

            panel = sprites2.addSprite("panel-center.png", 0, 0, panelz);
            // Left position for the panel, measured before it is resized. With Screen.width 800,
            // panel width 100 and tag width 80 it is (800 - 240) * 0.5 + 100 + 40 = 420.
            float maxWidth = (Screen.width - (2 * panel.width + matchTag.width * 0.5f)) * 0.5f + panel.width + matchTag.width * 0.5f;
            panel.setSize(width * 0.5f, panel.height);
            // The panel's top sits half of panelHeight plus one panel height above the screen's
            // center.
            panel.pixelsFromTopLeft((int)((Screen.height * 0.5f - panelHeight * 0.5f - panel.height) / UI.scaleFactor), (int)(maxWidth / UI.scaleFactor));
            Color panelColor = panel.color;
            panelColor.a = 0.25f;
            panel.color = panelColor;

            addChild(panel);

            UISprite panel2 = sprites2.addSprite("panel-center.png", 0, 0, panelz);
            // The second half gets the negated width and the same top and left as the first.
            panel2.setSize(-width * 0.5f, panel.height);
            panel2.pixelsFromTopLeft((int)(-panel.localPosition.y / UI.scaleFactor), (int)(maxWidth / UI.scaleFactor));
            panel2.color = panelColor;

            addChild(panel2);

            // The tag is centered vertically on the panel and placed a panel width plus half a tag
            // width left of the panel's x.
            matchTag.pixelsFromTopLeft((int)((-panel.localPosition.y + panel.height * 0.5f - matchTag.height * 0.5f) / UI.scaleFactor),
                (int)((panel.localPosition.x - panel.width - matchTag.width * 0.5f) / UI.scaleFactor));


            addChild(matchTag);

            smallHeader = futura19.addTextInstance("Test", 0, 0);
            smallHeader.pixelsFromTopLeft((int)(-panel.localPosition.y + (panel.height - smallHeader.height) * 0.5f) / UI.scaleFactor,
                (int)((panel.localPosition.x + matchTag.width * 0.125f - smallHeader.width * 0.5f) / UI.scaleFactor));
            addChild(smallHeader);

            Color c = new Color(0.2627451f, 0.27450982f, 0.21176471f);
            c.a = 0.5f;
            footer = futura19.addTextInstance("Touch To Continue", 0, 0, 1, 1, c);
            // The footer sits panelHeight plus the tag's height below the panel's top and is
            // centered across the screen.
            footer.pixelsFromTopLeft((int)((-panel.localPosition.y + matchTag.height + panelHeight) / UI.scaleFactor), 
                (int)((Screen.width - footer.width) * 0.5f / UI.scaleFactor));
            addChild(footer);

            return;

        }

        /// <summary>
        /// Re-places the footer after the text changes, keeping it centered for the new width.
        /// </summary>
        public void SetFooterText(string text)
        {
            footer.text = text;
            footer.pixelsFromTopLeft((int)((-panel.localPosition.y + matchTag.height + panelHeight) / UI.scaleFactor),
                (int)((Screen.width - footer.width) * 0.5f / UI.scaleFactor));
        }

        /// <summary>
        /// The header stays vertically centered in the panel and is centered on a point an eighth
        /// of the tag's width right of the panel's x.
        /// </summary>
        public void SetHeaderText(string text)
        {
            smallHeader.text = text;
            smallHeader.pixelsFromTopLeft((int)(-panel.localPosition.y + (panel.height - smallHeader.height) * 0.5f) / UI.scaleFactor,
                (int)((panel.localPosition.x + matchTag.width * 0.125f - smallHeader.width * 0.5f) / UI.scaleFactor));
        }
		
}
