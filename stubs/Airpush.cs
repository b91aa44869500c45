// Stand-in for the Airpush VR ad SDK (AirpushSDK namespace): the ad service is not rebuilt. A plain
// stand-in with the calls that the game makes: callAd reports OnAdCached on a later frame; ShowAd plays the
// cached ad (OnAdPlaying, then OnAdCompleted after adSeconds of real time) or, with none cached, reports
// OnErrorOccurred. No report comes inside the call itself.
using System;
using System.Collections;
using UnityEngine;

namespace AirpushSDK
{
    /// <summary>The scene's T, created when there is none.</summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T VS
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }
    }

    public static class AdListenerManager
    {
        public static Action OnAdCached, OnAdPlaying, OnAdCompleted;
        public static Action<string, string> OnErrorOccurred;
    }

    public class AirpushSDKManager : Singleton<AirpushSDKManager>
    {
        public string APP_ID = "0";
        /// <summary>A setting of the stand-in: how long an ad plays.</summary>
        public float adSeconds = 5;
        bool ready;

        public void callAd(int type)
        {
            Debug.Log("Airpush stand-in: loading an ad of type " + type);
            StartCoroutine(Load());
        }

        IEnumerator Load()
        {
            yield return null;
            ready = true;
            AdListenerManager.OnAdCached?.Invoke();
        }

        public bool isAdReady()
        {
            return ready;
        }

        public void ShowAd()
        {
            StartCoroutine(ready ? Play() : Fail());
            ready = false;
        }

        IEnumerator Play()
        {
            yield return null;
            AdListenerManager.OnAdPlaying?.Invoke();
            yield return new WaitForSecondsRealtime(adSeconds);
            AdListenerManager.OnAdCompleted?.Invoke();
        }

        IEnumerator Fail()
        {
            yield return null;
            AdListenerManager.OnErrorOccurred?.Invoke("NO_AD", "No ad is cached");
        }
    }
}
