// Stand-in for the cross-promotion ad service's client. Its server is replaced by the bundle file
// stubs/AdBundle/ads.txt, one ad a line: `campaign iconImage badgeImage groupIndex weight appLink`
// (badge `-` for none), read through a WWW request as the service's download would be.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ProtoModels;
using UnityEngine;

public class AdBundle : MonoBehaviour
{
	public interface AdBundleLoadingListener
	{
		void OnBundleLoadingComplete();
		void OnRequestStarted(WWW request);
	}

	public class Bundle
	{
		public InAppAdsModel model;
	}

	public int columnsTip = 0;
	Bundle bundle;

	public static string bundleFile { get { return Path.Combine(AppContext.BaseDirectory, "stubs", "AdBundle", "ads.txt"); } }

	/// <summary>Null until a refresh has read the bundle.</summary>
	public Bundle GetBundle()
	{
		return bundle;
	}

	public static float GetWeight(AdConfigModel ad)
	{
		return ad.weight;
	}

	public bool isNetworkAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void TryToRefreshBundle(bool force, AdBundleLoadingListener listener)
	{
		var request = new WWW(new Uri(bundleFile).AbsoluteUri);
		listener.OnRequestStarted(request);
		StartCoroutine(Read(request, listener));
	}

	IEnumerator Read(WWW request, AdBundleLoadingListener listener)
	{
		yield return request;
		if (request.error != null) {
			Debug.LogError("ad bundle: " + request.error);
			yield break;
		}
		var model = new InAppAdsModel();
		foreach (string line in request.text.Split('\n')) {
			string[] f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (f.Length < 6) continue;
			model.adConfig.Add(new AdConfigModel {
				campaign = f[0], iconImage = f[1], badgeImage = f[2] == "-" ? string.Empty : f[2],
				groupIndex = int.Parse(f[3]), weight = float.Parse(f[4], CultureInfo.InvariantCulture), appLink = f[5]
			});
		}
		bundle = new Bundle { model = model };
		listener.OnBundleLoadingComplete();
	}

	public void ReportShownAds(List<AdConfigModel> ads)
	{
		foreach (AdConfigModel ad in ads) Analytics.instance.ReportAdShow(ad.campaign, ad.appLink);
	}

	public void ReportAdClick(AdConfigModel ad)
	{
		Application.OpenURL(ad.appLink);
		Analytics.instance.ReportAdClick(ad.campaign, ad.appLink);
	}
}
