using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ad settings that the game loads when it starts ("cloud" in GlobalManager). The game's own
/// settings server is not here: they are read from a data file in Resources when this wakes.
/// </summary>
public class GBNHZinit : MonoBehaviour
{
    [Serializable]
    private class AdEvent
    {
        public string name;
        public int rate;
        public float delay;
        public float gap;
    }

    [Serializable]
    private class SceneAds
    {
        public int index;
        public int interval;
        public int ownInterval;
    }

    [Serializable]
    private class Settings
    {
        public bool ads;
        public bool privacyPolicy;
        public bool youtube;
        public List<AdEvent> events = new List<AdEvent>();
        public List<SceneAds> scenes = new List<SceneAds>();
    }

    [SerializeField]
    private string settingsFile = "ads";

    private static Settings settings;
    // Null until loading ends, then whether the settings were read.
    private static bool? loaded;
    private static Action<bool> onLoad = (a) => { };

    private void Awake()
    {
        // Read once, before GBNHZshow.Awake asks for them in the same scene; a later load's copy,
        // which StayAlive destroys, leaves the loaded settings as they are.
        if (loaded.HasValue)
            return;
        settings = null;
        TextAsset file = Resources.Load<TextAsset>(settingsFile);
        if (file != null)
        {
            try
            {
                settings = JsonUtility.FromJson<Settings>(file.text);
            }
            catch (Exception e)
            {
                Debug.LogError("Ad settings unreadable: " + e.Message);
            }
        }

        if (settings != null)
        {
            // GBNHZshow.Awake reads these at each scene load.
            foreach (SceneAds scene in settings.scenes)
            {
                PlayerPrefs.SetInt("sceneInterval" + scene.index, scene.interval);
                PlayerPrefs.SetInt("sceneOwnInterval" + scene.index, scene.ownInterval);
            }
        }

        loaded = settings != null;
        onLoad(loaded.Value);
    }

    /// <summary>
    /// A listener added after loading ended hears at once.
    /// </summary>
    public static void AddOnLoadListener(Action<bool> listener)
    {
        onLoad += listener;
        if (loaded.HasValue)
            listener(loaded.Value);
    }

    public static void RemoveOnLoadListener(Action<bool> listener)
    {
        onLoad -= listener;
    }

    public static bool IsAdsEnabled()
    {
        return settings != null && settings.ads;
    }

    public static bool IsPrivacyPolicyEnabled()
    {
        return settings != null && settings.privacyPolicy;
    }

    public static bool IsYoutubeEnabled()
    {
        return settings != null && settings.youtube;
    }

    /// <summary>
    /// An ad shows on every rate-th trigger of the event; 0, also for an unknown event, is off.
    /// </summary>
    public static int GetRate(string evt)
    {
        AdEvent e = Find(evt);
        return e == null ? 0 : e.rate;
    }

    /// <summary>
    /// Seconds before the ad shows. The key is an event, or "interval" / "interval" + scene index
    /// for the seconds between interval ads.
    /// </summary>
    public static float GetDelay(string key)
    {
        AdEvent e = Find(key);
        return e == null ? 0 : e.delay;
    }

    /// <summary>
    /// The least seconds since the last ad; 0 is no limit.
    /// </summary>
    public static float GetDelayBetweenLastAd(string evt)
    {
        AdEvent e = Find(evt);
        return e == null ? 0 : e.gap;
    }

    private static AdEvent Find(string name)
    {
        return settings == null ? null : settings.events.Find(e => e.name == name);
    }
}
