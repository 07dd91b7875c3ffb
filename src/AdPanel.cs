/*
 * Picks up to columns × rows ads from the AdBundle's model by a weighted random draw without
 * replacement, sorts them, and lays their icons out as a grid of zoom buttons inside a display
 * rectangle. CreateAdPanel calls ChooseAdsToDisplay, which calls AddRandomAdToChosenAds once per
 * pick. It then drops ads whose icon name the toolkit can't resolve and reports the rest as shown.
 * Icons fill each row from the right edge leftward, then wrap to a new row below. Every click goes
 * through ClickOnAd.
 */
using ProtoModels;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdPanel : Singleton<AdPanel>
{
    public event LayerBase.OnClickAction noInternetDelegate;
    /*
    A pad reprezinta spatiul liber dintre 2 iconite, intr-un rand sau a doua randuri.
    Iar paddingFactor indica ponderea iconitei fata de spatiul liber. Ordinal de marime o sa fie 10 iconite intr-un rand
    si 20% spatiu liber.
    */
    private const float paddingFactor = 0.1f;
    /// <summary>
    /// Higher groupIndex sorts first. Within one group, the lower weight sorts before the higher
    /// weight.
    /// </summary>
    Comparison<AdConfigModel> adComparison = (AdConfigModel a, AdConfigModel b) => {
        float firstValue = AdBundle.GetWeight(a);
        float secondValue = AdBundle.GetWeight(b);
        if (a.groupIndex > b.groupIndex) return -1;
        if (b.groupIndex > a.groupIndex) return 1;
        else if (firstValue == secondValue) return 0;
        else if (firstValue > secondValue) return 1;
        else return -1;
    };

    public void CreateAdPanel(UIToolkit adToolkit, LayerBase layerToAdd, Rect displayArea, int maxColumns, int maxRows, int z)
    {
        int columnTipForInterstitial = BehaviourSingleton<AdBundle>.instance.columnsTip;
        // A positive columnsTip caps the columns and raises the rows to at least 3. For example, 6
        // columns and 2 rows with a tip of 4 gives 4 × 3 = 12 ads.
        if (columnTipForInterstitial > 0) // daca exista lot test
        {
            maxColumns = Mathf.Min(maxColumns, columnTipForInterstitial);
            maxRows = Mathf.Max(maxRows, 3);
        }

        int maxAds = maxColumns * maxRows;
        List<AdConfigModel> list = ChooseAdsToDisplay(maxAds);
        Vector2 maxSize = Vector2.zero;

        var filteredList = new List<AdConfigModel>();

        //gasesc texture-ul cu dimensiunea maxima, ca sa le scalez identic
        foreach (AdConfigModel ad in list)
        {
            try
            {
                UITextureInfo ti = adToolkit.textureInfoForFilename(ad.iconImage);
                // Width and height maxima are tracked separately and may come from different
                // textures, so every icon shares one common scale.
                maxSize.x = Mathf.Max(maxSize.x, ti.frame.width);
                maxSize.y = Mathf.Max(maxSize.y, ti.frame.height);
                filteredList.Add(ad);
            }
            catch
            {
                Debug.Log("Invalid name " + ad.iconImage);
            }
        }

        // With no resolvable icon, nothing is reported or drawn, and the later divisions by
        // columnCount and rowCount are avoided.
        if (filteredList.Count == 0)
        {
            return;
        }

        BehaviourSingleton<AdBundle>.Instance.ReportShownAds(filteredList);
        int columnCount = Mathf.Min(maxColumns, filteredList.Count);
        // This is a ceiling division: 7 ads in 3 columns gives 3 rows.
        int rowCount = (filteredList.Count + columnCount - 1) / columnCount;
        // Padding is paddingFactor of one cell's share, once per gap including both outer edges.
        // For width 1000 and 4 columns, the padding is 1000 / 4 × 5 × 0.1 = 125, so maxX = (1000 −
        // 125) / 4 = 218.75.
        float maxX = (displayArea.width - displayArea.width / columnCount * (columnCount + 1) * paddingFactor) / columnCount;
        float maxY = (displayArea.height - displayArea.height / rowCount * (rowCount + 1) * paddingFactor) / rowCount;
        // The scale is capped at 1, so icons are only ever shrunk, never enlarged.
        float sizeScale = Mathf.Min(1f, Mathf.Min(maxX / maxSize.x, maxY / maxSize.y));

        Vector2 iconSize = maxSize * sizeScale;
        float x = displayArea.xMax;
        float y = displayArea.yMin;
        int j = 0;
        Vector2 pad = iconSize * paddingFactor;

        Vector3 scale = new Vector3(sizeScale, sizeScale, 1f);
        foreach (AdConfigModel ad in filteredList)
        {
            GGZoomButton ggsb = GGZoomButton.create(adToolkit, ad.iconImage, ad.iconImage, 0, 0, z);
            ggsb.scale = scale;
            // The button is centred in its cell, whose right edge is x minus pad. Positions are
            // converted through UI.scaleFactor.
            ggsb.pixelsFromTopLeft((int)((y + pad.y + (iconSize.y - ggsb.height) * 0.5f) / UI.scaleFactor), (int)(x - iconSize.x - pad.x + (iconSize.x - ggsb.width) * 0.5f) / UI.scaleFactor);
            j++;
            var currentAd = ad; //needed
            ggsb.onTouchUpInside += (a) => ClickOnAd(currentAd);
            if (layerToAdd != null)
            {
                layerToAdd.addChild(ggsb);
            }
            if (!string.IsNullOrEmpty(ad.badgeImage))
            {
                UISprite badgeSprite = adToolkit.addSprite(ad.badgeImage, 0, 0, z - 1);
                badgeSprite.scale = scale;
                // The badge is centred on the icon's top edge, taken from its localPosition, and
                // overhangs the cell's right boundary x.
                badgeSprite.pixelsFromTopLeft((int)((-ggsb.localPosition.y - ggsb.height * 0.5f - badgeSprite.height * 0.5f) / UI.scaleFactor), (int)((x - badgeSprite.width * 0.9f) / UI.scaleFactor));
                if (layerToAdd != null)
                {
                    layerToAdd.addChild(badgeSprite);
                }
            }
            x -= iconSize.x + pad.x;
            // After every columnCount icons, y moves down one row and x returns to the right edge.
            if (j % columnCount == 0)
            {
                y += iconSize.y + pad.y;
                x = displayArea.xMax;
            }
        }
    }

    private void ClickOnAd(AdConfigModel ad)
    {
        // The click is reported unless the network is unavailable and a noInternetDelegate is
        // subscribed.
        if (BehaviourSingleton<AdBundle>.Instance.isNetworkAvailable() == false && noInternetDelegate != null)
        {
            noInternetDelegate();
        }
        else
        {
            BehaviourSingleton<AdBundle>.Instance.ReportAdClick(ad);
        }
    }

    private List<AdConfigModel> ChooseAdsToDisplay(int maxAds)
    {
        List<AdConfigModel> chosenAds = new List<AdConfigModel>();
        AdBundle ab = BehaviourSingleton<AdBundle>.Instance;
        AdBundle.Bundle adBundle = ab.GetBundle();
        if (adBundle == null || adBundle.model == null || null == adBundle.model)
        {
            return chosenAds;
        }
        InAppAdsModel model = adBundle.model;
        chosenAds.AddRange(model.adConfig);
        List<AdConfigModel> selectedAds = new List<AdConfigModel>();
        // Each pass moves one ad from the pool into selectedAds. The loop stops at maxAds or when
        // the pool is empty.
        while (selectedAds.Count < maxAds && chosenAds.Count > 0)
        {
            AddRandomAdToChosenAds(chosenAds, selectedAds);
        }

        // Sorting after the draw means display order follows group and weight, not draw order.
        selectedAds.Sort(adComparison);

        return selectedAds;
    }

    private void AddRandomAdToChosenAds(List<AdConfigModel> available, List<AdConfigModel> chosen)
    {
        float sum = 0f;
        foreach (AdConfigModel ad in available)
        {
            sum += AdBundle.GetWeight(ad);
        }

        // The cumulative walk finds the ad whose weight range holds the point. For weights 2, 3, 5
        // and random = 4: 4 − 2 = 2, then 2 − 3 = −1, so index = 1.
        float random = UnityEngine.Random.Range(0f, sum);
        int index = -1;
        foreach (AdConfigModel ad in available)
        {
            random -= AdBundle.GetWeight(ad);
            index++;
            if (random <= 0f)
            {
                break;
            }
        }
        if (index < 0 || index >= available.Count)
        {
            return;
        }
        AdConfigModel chosenAd = available[index];
        chosen.Add(chosenAd);
        // The chosen slot is overwritten with the last element so removal happens at the end. This
        // reorders the pool, which the weighted draw doesn't depend on.
        if (index != available.Count - 1)
        {
            available[index] = available[available.Count - 1];
        }
        available.RemoveAt(available.Count - 1);
    }
}
