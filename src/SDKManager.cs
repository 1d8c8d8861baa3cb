/*
 * Bridges Unity to ad calls on the Android activity, reached through UnityPlayer's
 * currentActivity. Awake keeps the first SDKManager alive across scene loads and destroys later
 * copies. Start asks the activity to set up interstitials. AdShowRequest_Unity turns a numeric
 * type into a banner or interstitial call. The onAd and onShowMsg callbacks take an object and
 * mostly just log, while clicks go through EventDispatch.
 */
using UnityEngine;
using UnityEngine.UI;


public class SDKManager : MonoBehaviour
{
    private static SDKManager instance;

    /// <summary>
    /// Returns the object that Awake registered as the instance.
    /// </summary>
    public static SDKManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SDKManager();
        }
        return instance;
    }

    // Use this for initialization
    void Awake ()
    {
        // The rename happens before the check, so a duplicate is renamed too just before it is
        // destroyed.
        this.gameObject.name = "SDKManager";
        // Unity's bool conversion is false for both null and a destroyed object, so the first
        // SDKManager to wake registers itself.
        if (instance)
        {
            // The copy is removed at once, so only the registered object keeps running.
            DestroyImmediate(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }

    }

    // Use this for initialization
    void Start () {

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // This is a plain Java method call on the activity with no arguments.
                jc.GetStatic<AndroidJavaObject>("currentActivity").Call("InitInterAD");
            }
        }
    }

    /// <summary>
    /// Calls Method on ao, passing ao itself as the first argument, followed by the ad id, the open
    /// id and the two integers.
    /// </summary>
    private void UInitInterstitialAd(string Method,AndroidJavaObject ao,string adId,string openId,int param,int limit)
    {
        ao.Call(Method, new object[] {ao,adId,openId,param,limit });
    }

    private void UInitBanner(string Method, AndroidJavaObject ao, string adId, string openId, int gravity, int limit)
    {
        DebugMsg("UInitBannerStart");
        ao.Call(Method, new object[] { ao, adId, openId, gravity, limit});
        DebugMsg("UInitBanner");
    }

    public void AdShowRequest_Unity(ushort Type, int ID = 44855)
    {
        Debug.Log("ShowType======>>>>>>" + Type);
        // As in Start: the Android activity exists only there.
        if (Application.platform != RuntimePlatform.Android) return;

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // The Unity activity exposed through the currentActivity static field.
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (currentActivity != null)
            {
                // Type 1 shows the banner and Type 2 the interstitial, while any other value does
                // nothing.
                switch (Type)
                {
                    case 1:
                        currentActivity.Call("UShowBanner");
                        break;
                    case 2:
                        Debug.LogError("展示插屏广告");
                        currentActivity.Call("ShowInterAD");
                        break;
                }
            }
        }

    }

    public void onAdReady(object obj)
    {
        Debug.LogError("222222222");
    }

    public void onAdClose(object obj)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so unset keys log as 0.
        Debug.LogError("这里是onAdClose      " + PlayerPrefs.GetInt("chongxin") + "    " + PlayerPrefs.GetInt("xiayiguan")+"   "+ InitialCanvasState.instance.kaishi);
    }

    public void onAdShow(object obj)
    {
        Debug.LogError("1111111111111");
    }

    public void onAdFailed(object obj)
    {

    }

    public void onAdClick(object obj)
    {
        // Forwards the callback object before logging the click.
        EventDispatch(obj);
        DebugMsg("onAdClick");
    }

    public void onShowMsg(object obj)
    {
        Debug.LogError("这里是onShowMsg      " + PlayerPrefs.GetInt("chongxin") + "    " + PlayerPrefs.GetInt("xiayiguan") + "   " + InitialCanvasState.instance.kaishi);
    }

    public void EventDispatch(object obj)
    {
    }

    public void DebugMsg(string msg)
    {
    }
}
