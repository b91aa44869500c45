/*
 * Drives the game's ad flow through whole frames and checks it through PlayerPrefs, the camera's
 * culling mask, UI objects and the captured log. Most tests first let a short Run pass so the
 * menu's first frames execute, then trigger ads by menu calls, buttons or direct component calls.
 * Each ad shown is counted as one log line containing "Show ADS", so an expected count covers
 * every show since the test began. Timed behaviour is pinned from both sides: one run just short
 * of the limit and one just past it.
 */
using AirpushSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class AdTests : GameTest
{
    [Fact]
    public void EventAdsFollowRateAndGap()
    {
        Run(0.1f);
        // A single event call shows nothing. The second call shows one ad within the next 6
        // seconds.
        Menu.manager.TestAds();
        Run(0.1f);
        Assert.Equal(0, Count("Show ADS"));
        Menu.manager.TestAds();
        Run(6);
        Assert.Equal(1, Count("Show ADS"));
        // This pair is refused because the last ad was only about six seconds ago. After 25 more
        // seconds the same pair shows the second ad.
        Menu.manager.TestAds();
        Menu.manager.TestAds();
        Run(0.1f);
        Assert.Equal(1, Count("Show ADS"));
        Run(25);
        Menu.manager.TestAds();
        Menu.manager.TestAds();
        Run(0.1f);
        Assert.Equal(2, Count("Show ADS"));
    }

    [Fact]
    public void EventAdWaitsItsDelay()
    {
        Run(0.1f);
        // The ad is held back. At 0.9 s the ShowDelayedAds flag is 1 and nothing is logged. At 1.1
        // s the ad is logged and the flag is back to 0.
        GBNHZshow.Instance.Show("lose");
        Run(0.9f);
        Assert.Equal(1, PlayerPrefs.GetInt("ShowDelayedAds"));
        Assert.Equal(0, Count("Show ADS"));
        Run(0.2f);
        Assert.Equal(1, Count("Show ADS"));
        Assert.Equal(0, PlayerPrefs.GetInt("ShowDelayedAds"));
    }

    [Fact]
    public void IntervalAdShowsFromTheFirstLoadAndKeepsItsTimerAcrossLoads()
    {
        // No ad by 89 s, one by 91 s. The reload at about 151 s must save the time since that ad,
        // roughly 151 - 90 = 61, in intervalTimer. Then 28 s later (about 89 since the ad) nothing
        // shows, and 2 s after that the second ad does, so the timer resumed rather than
        // restarted.
        Run(89);
        Assert.Equal(0, Count("Show ADS"));
        Run(2);
        Assert.Equal(1, Count("Show ADS"));
        Run(60);
        SceneManager.LoadScene(0);
        Assert.InRange(PlayerPrefs.GetFloat("intervalTimer"), 60.5f, 61.5f);
        Run(28);
        Assert.Equal(1, Count("Show ADS"));
        Run(2);
        Assert.Equal(2, Count("Show ADS"));
    }

    [Fact]
    public void AdHidesGameLayersAndReticleWhileItPlays()
    {
        Run(0.1f);
        var reticle = Object.FindObjectOfType<GvrReticlePointer>();
        // Two calls start one ad. While it plays, the camera draws only layer 30 (1 << 30) and the
        // reticle is off. Once it ends, the mask is -1 (every layer) and the reticle is on again.
        Menu.manager.TestAds();
        Menu.manager.TestAds();
        Run(0.2f);
        Assert.Equal(1 << 30, Menu.camera.cullingMask);
        Assert.False(reticle.enabled);
        Run(5.5f);
        Assert.Equal(-1, Menu.camera.cullingMask);
        Assert.True(reticle.enabled);
    }

    [Fact]
    public void AdButtonsFollowTheSettings()
    {
        Run(0.1f);
        Assert.True(Menu.rewardButton.gameObject.activeSelf);
        Assert.True(GameObject.Find("PrivacyPolicy").activeSelf);
        Assert.True(GameObject.Find("YouTube").activeSelf);
        Assert.DoesNotContain("not found", Log);
    }

    [Fact]
    public void MissingSettingsLeaveAdsOff()
    {
        var settings = Object.FindObjectOfType<GBNHZinit>();
        // Clearing the cached settings and re-sending Awake makes GBNHZinit read the missing file.
        // Without ForgetAdSettings, it would keep the settings already loaded by the constructor's
        // scene load.
        Scenes.Set(settings, "settingsFile", "missing");
        ForgetAdSettings();
        settings.SendMessage("Awake");
        Run(0.1f);
        // A missing file must still end loading and leave ads, the reward button and PrivacyPolicy
        // off.
        Assert.False(Menu.loadingPanel.activeSelf);
        Assert.False(GBNHZinit.IsAdsEnabled());
        Assert.False(Menu.rewardButton.gameObject.activeSelf);
        Assert.Null(GameObject.Find("PrivacyPolicy"));
        Menu.manager.TestAds();
        Menu.manager.TestAds();
        Run(0.1f);
        Assert.Equal(0, Count("Show ADS"));
    }

    [Fact]
    public void RewardAdPaysThenEndsLoading()
    {
        Run(0.1f);
        var button = Menu.rewardButton.GetComponent<Button>();
        // The button stays disabled until the ad is over. The 25 coins (100 + 25 = 125) arrive
        // between 1 and 6 seconds later.
        button.onClick.Invoke();
        Assert.False(button.enabled);
        Run(1);
        Assert.Equal(100f, PlayerPrefs.GetFloat("%MONEY%"));
        Run(5);
        Assert.Equal(125f, PlayerPrefs.GetFloat("%MONEY%"));
        Assert.True(button.enabled);
        Assert.Contains("Earned Reward FreeMoney Shop", Log);
    }

    [Fact]
    public void RewardAdErrorEndsLoadingWithoutReward()
    {
        Run(0.1f);
        Menu.noMoneyWindow.SetActive(true);
        var button = Menu.noMoneyReward.GetComponent<Button>();
        button.onClick.Invoke();
        // On this error path, the button must come back on, money must stay at the starting 100,
        // and the NO_AD error must be logged.
        Singleton<AirpushSDKManager>.VS.ShowAd();
        Run(6);
        Assert.True(button.enabled);
        Assert.Equal(100f, PlayerPrefs.GetFloat("%MONEY%"));
        Assert.Contains("Error occured while playing Ad, error code: NO_AD", Log);
    }

    [Fact]
    public void AdButtonsRequestEachTypeAndShowTheCachedAd()
    {
        Run(0.1f);
        Object.Destroy(GameObject.Find("Ads"));
        var calls = Object.FindObjectOfType<CallAdManager>();
        calls.call_Vast2D();
        calls.call_Vast3D();
        calls.call_Overlay();
        // Each call logs one load request: types 0, 1 and 2, in call order.
        Assert.EndsWith("type 0\nAirpush stand-in: loading an ad of type 1\nAirpush stand-in: loading an ad of type 2\n", Log);
        Run(0.1f);
        bool playing = false;
        AdListenerManager.OnAdPlaying += () => playing = true;
        calls.call_ShowCachedAd();
        Run(0.1f);
        // OnAdPlaying is static and the test setup never clears it, so the handler is dropped here
        // to keep it out of later tests.
        AdListenerManager.OnAdPlaying = null;
        Assert.True(playing);
    }

    [Fact]
    public void DemoRequestsShowsAndRestoresTheSkyLayer()
    {
        Run(0.1f);
        Object.Destroy(GameObject.Find("Ads"));
        var demo = new GameObject("Demo");
        // The object stays inactive while components are added, so m_MainCamera is set before
        // either component wakes.
        demo.SetActive(false);
        demo.AddComponent<VirtualSkyLayerMask>().m_MainCamera = Menu.camera;
        demo.AddComponent<DemoAdCall>();
        demo.SetActive(true);
        Run(0.2f);
        Assert.Equal(1 << 30, Menu.camera.cullingMask);
        Run(5.5f);
        Assert.Equal(-1, Menu.camera.cullingMask);
        Assert.Contains("Ad Playing completed", Log);
    }

    [Fact]
    public void SkyMaskShowsLayer30ThenTheCamerasOwnMask()
    {
        var mask = Menu.camera.GetComponent<VirtualSkyLayerMask>();
        // The mask saved before masking, 5 here rather than a fixed -1, is what false restores.
        Menu.camera.cullingMask = 5;
        Assert.True(mask.MaskVirtualSkyLayer(true));
        Assert.Equal(1 << 30, Menu.camera.cullingMask);
        Assert.True(mask.MaskVirtualSkyLayer(false));
        Assert.Equal(5, Menu.camera.cullingMask);
    }

    [Fact]
    public void RewardScreenEndsLoadingAfterItsTimeEvenWhenPaused()
    {
        Run(0.1f);
        var button = Menu.rewardButton.GetComponent<Button>();
        button.enabled = false;
        // Even with time scale 0, the screen goes away between 3.4 and 3.6 seconds and re-enables
        // the button it was given.
        Time.timeScale = 0;
        var screen = new GameObject("RewardScreen");
        screen.SetActive(false);
        screen.AddComponent<GBNHZshowReward>().btn = button.gameObject;
        screen.SetActive(true);
        Run(3.4f);
        Assert.NotNull(GameObject.Find("RewardScreen"));
        Assert.False(button.enabled);
        Run(0.2f);
        Assert.Null(GameObject.Find("RewardScreen"));
        Assert.True(button.enabled);
    }

    [Fact]
    public void ErrorMessageShowsForFourSeconds()
    {
        Run(0.1f);
        Assert.False(Menu.error.gameObject.activeSelf);
        // The text is set at once, and the object hides between 3.9 and 4.1 seconds later.
        Menu.error.SetErrorMessage("No network");
        Assert.Equal("No network", Menu.error.m_ErrorText.text);
        Run(3.9f);
        Assert.True(Menu.error.gameObject.activeSelf);
        Run(0.2f);
        Assert.False(Menu.error.gameObject.activeSelf);
    }
}
