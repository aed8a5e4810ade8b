/*
 * Shows an Audience Network native ad in this panel. init runs once per instance: it creates the
 * ad for placementid and a helper object registered for impressions, with the download button
 * clickable, then starts loading. On success the panel is shown with the icon, title and social
 * context filled in; on failure it is hidden. RefreshAd reloads the ad, and OnDestroy removes the
 * helper and disposes the ad.
 */
using AudienceNetwork;
using UnityEngine;
using UnityEngine.UI;
public class NativeAdContainer : MonoBehaviour
{
    public string placementid;
 // 在编辑器里设置的ID
    public Text title;
 // 在编辑器里设置的标题
    public Text desc;
 // 在编辑器里设置的描述信息
    public Image icon;
 // 在编辑器里设置的icon图片
    public Button download;
 // 在编辑器里设置的下载按钮
    private NativeAd nativeAd;
    private GameObject handler;
    private bool _init = false;
    public void init()
    {
        if (_init)
        {
            return;
        }
        _init = true;
        Debug.Log("init init init");
        nativeAd = new NativeAd(placementid);
        handler = new GameObject(gameObject.name + "handler");
        // 创建一个用于注册用户交互的GameObject
        nativeAd.RegisterGameObjectForImpression(handler, new[] { download });
        // 必须的。注册用户可点击的控件
        nativeAd.NativeAdDidLoad = () =>
		{
			gameObject.SetActive(true);
			Debug.Log("Native ad loaded.");
            Debug.Log("Loading images...");
            // The icon loads in a coroutine on the handler's MonoBehaviour, so it can finish after
            // "Images loaded." is logged.
            icon.sprite = null;
 // 必须手动释放icon资源
            handler.GetComponent<MonoBehaviour>().StartCoroutine(nativeAd.LoadIconImage(nativeAd.IconImageURL, icon));
 // 加载icon图片
            Debug.Log("Images loaded.");
            title.text = nativeAd.Title;
            desc.text = nativeAd.SocialContext;
		};
		nativeAd.NativeAdDidFailWithError = (string error) =>
		{
            gameObject.SetActive(false);
			Debug.Log("failed ad.");
		};
		nativeAd.LoadAd();
	}
    public void RefreshAd()
    {
        // init must run first, because nativeAd is only created there.
        nativeAd.LoadAd();
    }
    void OnDestroy()
    {
        Destroy(handler);
        nativeAd?.Dispose();
    }
}
