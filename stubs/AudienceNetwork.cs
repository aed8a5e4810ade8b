// Stand-in for the Audience Network SDK's native ad. There is no network: LoadAd answers from the ads that the
// host has put up by placement id, and the icon is a blank placeholder sprite.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AudienceNetwork;

public class NativeAd
{
    public static Dictionary<string, (string title, string socialContext, string iconImageURL)> ads = new();
    readonly string placementId;
    public string Title, SocialContext, IconImageURL;
    public Action NativeAdDidLoad;
    public Action<string> NativeAdDidFailWithError;
    public NativeAd(string placementId) => this.placementId = placementId;
    public void RegisterGameObjectForImpression(GameObject gameObject, Button[] clickableButtons) => gameObject.AddComponent<NativeAdHandler>();
    public void LoadAd()
    {
        if (!ads.TryGetValue(placementId, out var ad)) NativeAdDidFailWithError("No fill");
        else
        {
            (Title, SocialContext, IconImageURL) = ad;
            NativeAdDidLoad();
        }
    }
    public void Dispose() { }
    public IEnumerator LoadIconImage(string url, Image image)
    {
        image.sprite = new Sprite();
        yield break;
    }
}

public class NativeAdHandler : MonoBehaviour { }
