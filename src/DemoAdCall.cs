/*
 * Requests an ad at Start and shows it once the SDK reports it ready, switching the camera to the
 * virtual sky layer while it plays. If no ad is ready, requestAd asks for one with callAd(0), and
 * the OnAdCached event then leads to ShowAd. OnAdCompleted and OnErrorOccurred restore the
 * camera's layers. Handlers are attached in OnEnable and removed in OnDisable, so the static
 * events stop calling this component while it is disabled.
 */
using UnityEngine;
using AirpushSDK;

public class DemoAdCall : MonoBehaviour
{
    VirtualSkyLayerMask m_LayerMask;

    void OnEnable()
    {
        AdListenerManager.OnAdCompleted += AdCompleted;
        AdListenerManager.OnErrorOccurred += AdError;
        AdListenerManager.OnAdCached += AdCached;
        AdListenerManager.OnAdPlaying += AdPlaying;

    }

    void OnDisable()
    {

        AdListenerManager.OnAdCompleted -= AdCompleted;
        AdListenerManager.OnErrorOccurred -= AdError;
        AdListenerManager.OnAdCached -= AdCached;
        AdListenerManager.OnAdPlaying -= AdPlaying;
    }

    void Awake()
    {
        // Fetched in Awake, which runs before OnEnable and Start, so the mask component is in
        // place before any ad request or ad event uses it.
        m_LayerMask = GetComponent<VirtualSkyLayerMask>();
    }
    // Use this for initialization
    void Start()
    {
        requestAd();
    }

    public void requestAd()
    {
        if (Singleton<AirpushSDKManager>.VS.isAdReady())
        {
            Singleton<AirpushSDKManager>.VS.ShowAd();
            if (!m_LayerMask.MaskVirtualSkyLayer(true))
                Debug.Log("CARDBOARD or GOOGLEVR not found, Hide all Game layers and show virtual sky layer unsuccessful");
        }
        else
        {
            // 0 is the same value CallAdManager passes for its vast2d type.
            Singleton<AirpushSDKManager>.VS.callAd(0);
        }
    }

    public void ShowAd()
    {
        if (Singleton<AirpushSDKManager>.VS.isAdReady())
        {
            Singleton<AirpushSDKManager>.VS.ShowAd();
            if(!m_LayerMask.MaskVirtualSkyLayer(true))
                Debug.Log("CARDBOARD or GOOGLEVR not found, Hide all Game layers and show virtual sky layer unsuccessful");
        }
    }


    void AdCompleted()
    {
        if (!m_LayerMask.MaskVirtualSkyLayer(false))
            Debug.Log("CARDBOARD or GOOGLEVR not found, Hide all Game layers and show virtual sky layer unsuccessful");
             
        Debug.Log("Ad Playing completed");
    }

    void AdError(string errorcode, string errorMsg)
    {
        if (!m_LayerMask.MaskVirtualSkyLayer(false))
            Debug.Log("CARDBOARD or GOOGLEVR not found, Hide all Game layers and show virtual sky layer unsuccessful");

        Debug.Log("Error occured while playing ad" + errorcode);
    }

    void AdCached()
    {
        ShowAd();
        Debug.Log("Ad Cached and ready to play");
    }

    void AdPlaying()
    {
        Debug.Log("Ad Started Playing");
    }
}
