/*
 * Runs ads in a VR scene, tied to the AirpushSDK. Triggers come from named events (Show(string)),
 * from a per-scene interval timer in Update, and from reward buttons (ShowReward). All of them
 * funnel into Show() and then RequestAd. AdListenerManager callbacks then hide the game layers and
 * the gaze reticle while an ad plays, and restore them when the ad completes or fails. Counters
 * and timers are kept in PlayerPrefs, so they carry across scenes and sessions. Button visibility
 * waits until GBNHZinit reports its settings are loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AirpushSDK;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GBNHZshow : MonoBehaviour
{
    [SerializeField] GameObject[] youtubeButtons;
    [SerializeField] GameObject[] rewardButtons;
    
    [Header("Privacy Policy")]
    [SerializeField] GameObject privacyPolicyButton;
    
    /// <summary>
    /// Build index of the active scene, set in Awake. It is appended to the PlayerPrefs keys, so
    /// each scene can keep its own interval settings and saved timer.
    /// </summary>
    private int curSceneIndex = -1;
    /// <summary>
    /// Static, so the cooldown between ads holds across scene loads and components. It starts at 0,
    /// which Show(string) treats as "no ad shown yet".
    /// </summary>
    private static float lastAdTime;
    private static float timer;
    /// <summary>
    /// Seconds counted toward the next interval ad. It is loaded in Awake, advanced in
    /// CheckIntervalAd and saved in OnDestroy.
    /// </summary>
    private float curTimer;
    private bool useInterval;
    private bool useOwnTimer;
    private float intervalDelay;
    private bool isPause = false;
    
    /// <summary>
    /// Starts as an empty lambda, so Invoke works with no subscribers. It receives true when an ad
    /// is requested and false when it completes or errors.
    /// </summary>
    public static Action<bool> OnImpression = (a) => {};
     // Public property 
    public static GBNHZshow Instance {
        // Lazily resolves the singleton. It first looks for an existing component in the scene,
        // and only if none is found creates a new GameObject carrying one.
        get {
            if (instance == null) {
                instance = FindObjectOfType<GBNHZshow>();
                if (instance == null) {
                    GameObject go = new GameObject("GBNHZshow");
                    instance = go.AddComponent<GBNHZshow>();
                }
            }
            return instance;
        }
    }
    
    /// <summary>
    /// Guards RequestAd against overlapping requests. It stays true from the request until
    /// AdCompleted or AdError clears it.
    /// </summary>
    private bool isShowing = false;
    private VirtualSkyLayerMask adsLayerMask;
	private GvrReticlePointer reticlePointer;
    public void RequestAd()
    {
        if (isShowing)
            return;
        Debug.Log("Request Ad, appId = " + Singleton<AirpushSDKManager>.VS.APP_ID);

        // If an ad is already cached it is shown at once. Otherwise callAd(0) starts loading it,
        // and the AdCached callback later shows it through ShowAd. Either way the request counts
        // as showing from this point.
        if (Singleton<AirpushSDKManager>.VS.isAdReady())
        {
            Debug.Log("(Airpush SDK Manager is ready");
            Singleton<AirpushSDKManager>.VS.ShowAd();
            OnImpression.Invoke(true);
            isShowing = true;
            // MaskVirtualSkyLayer(true) hides the game layers. The reticle is disabled only if
            // that succeeded, and the completion and error handlers undo both steps.
            if (!adsLayerMask.MaskVirtualSkyLayer(true))
            {
                Debug.Log("CARDBOARD or GOOGLEVR not found, Hide all Game layers and show virtual sky layer unsuccessful");
            }
			else
			{
				reticlePointer.enabled = false;
			}
        }
        else
        {
            Debug.Log("(Airpush SDK Manager is NOT ready");
            Singleton<AirpushSDKManager>.VS.callAd(0);
            OnImpression.Invoke(true);
            isShowing = true;
        }
    }
    
    /// <summary>
    /// Reached from AdCached. It re-checks readiness but does not touch isShowing or OnImpression,
    /// because RequestAd already set them.
    /// </summary>
    private void ShowAd()
    {
        if (Singleton<AirpushSDKManager>.VS.isAdReady())
        {
            Singleton<AirpushSDKManager>.VS.ShowAd();
            
            if (!adsLayerMask.MaskVirtualSkyLayer(true))
            {
                Debug.Log("CARDBOARD or GOOGLEVR not found, Hide all Game layers and show virtual sky layer unsuccessful");
            }
			else
			{
				reticlePointer.enabled = false;
			}
        }
    }

    private void AdCompleted()
    {
        isShowing = false;
        if (!adsLayerMask.MaskVirtualSkyLayer(false))
        {
            Debug.Log("CARDBOARD or GOOGLEVR not found, Hide all Game layers and show virtual sky layer unsuccessful");
        }
		else
		{
			reticlePointer.enabled = true;	
		}
		// A completed ad counts as a successful reward only when a reward button is pending; for
		// ordinary ads ProcessReward returns at once.
		ProcessReward(true);
        OnImpression.Invoke(false);
        Debug.Log("Ad Playing completed");
    }

    private void AdError(string errorcode, string errorMsg)
    {
        if (!adsLayerMask.MaskVirtualSkyLayer(false))
        {
            Debug.Log("CARDBOARD or GOOGLEVR not found, Hide all Game layers and show virtual sky layer unsuccessful");
        }
		else
		{
			reticlePointer.enabled = true;	
		}
		// On failure the pending reward button stops its loading state without any reward being
		// granted.
		if(rewardButton != null)
		{
			rewardButton.EndLoading();
			rewardButton = null;
		}
        isShowing = false;
        OnImpression.Invoke(false);
        Debug.Log("Error occured while playing Ad, error code: " + errorcode);
        Debug.Log("Error message: " + errorMsg);
    }
    
    private void AdCached()
    {
        // Show ads when all data are loaded and ready to play
        ShowAd();
        Debug.Log("Ad Cached and ready to play");
    }

    void AdPlaying()
    {
        // Ad Start playing
        Debug.Log("Ad Started Playing");
    }

    /// <summary>
    /// Writes only if an object named GBNHZConsole exists and carries a Text component.
    /// </summary>
    void WriteToConsole(string txt)
    {
        if (GameObject.Find("GBNHZConsole") != null)
        {
            GameObject.Find("GBNHZConsole").GetComponent<Text>().text = txt;
        }
    }

    void SetVolume(float x)
    {
        AudioListener.volume = x;
    }

    void SetTimeScale(float x)
    {
        Time.timeScale = x;
    }

    void Awake()
    {
        adsLayerMask = GameObject.FindObjectOfType<VirtualSkyLayerMask>();
        reticlePointer = GameObject.FindObjectOfType<GvrReticlePointer>();
        if(adsLayerMask == null)
        {
            Debug.LogError("Can not find VirtualSkyLayerMask!");
        }
        
        if(reticlePointer == null)
        {
            Debug.LogError("Can not find GvrReticlePointer!");
        }  

        curSceneIndex = SceneManager.GetActiveScene().buildIndex;
        // The per-scene flag enables interval ads. The second flag picks a scene-specific saved
        // timer and delay ("sceneIntervalTimer"/"interval" plus index) over the shared
        // "intervalTimer"/"interval" pair.
        useInterval = PlayerPrefs.GetInt("sceneInterval" + curSceneIndex, 0) > 0;
        useOwnTimer = PlayerPrefs.GetInt("sceneOwnInterval" + curSceneIndex, 0) > 0;
        if(useInterval)
        {
            if(useOwnTimer)
            {
                curTimer = PlayerPrefs.GetFloat("sceneIntervalTimer" + curSceneIndex, 0);
                intervalDelay = GBNHZinit.GetDelay("interval" + curSceneIndex);
            }
            else
            {
                curTimer = PlayerPrefs.GetFloat("intervalTimer", 0);
                intervalDelay = GBNHZinit.GetDelay("interval");
            }

            print("Сцена #" + curSceneIndex + " | Загрузилось старое интервальное значение рекламы:" + curTimer);
        }
    }

    void Start()
    {
		// Buttons stay hidden until OnAdsLoaded calls UpdateButtonsState. Handlers are subscribed
		// here and removed in OnDestroy.
		DisableAllButtons();
        GBNHZinit.AddOnLoadListener(OnAdsLoaded);
        AdListenerManager.OnAdCompleted += AdCompleted;
        AdListenerManager.OnErrorOccurred += AdError;
        AdListenerManager.OnAdCached += AdCached;
        AdListenerManager.OnAdPlaying += AdPlaying;
    }

    private void OnAdsLoaded(bool ok)
	{
		UpdateButtonsState();
	}
    /// <summary>
    /// Notes whether the game was already paused, so that PauseOff can leave it paused instead of
    /// resuming it.
    /// </summary>
    void PauseOn()
    {
        if (Time.timeScale == 0)
            isPause = true;

        SetVolume(0);
        SetTimeScale(0);
    }

    /// <summary>
    /// Time scale goes back to 1 unless PauseOn found it already at 0, in which case it is set back
    /// to 0. Volume is restored to 1 in both cases.
    /// </summary>
    void PauseOff()
    {
        SetTimeScale(1);
        if (isPause)
        {
            SetTimeScale(0);
            isPause = false;
        }
        SetVolume(1);
    }

    
    /// <summary>
    /// The "Impression" analytics event is logged only for non-reward ads.
    /// </summary>
    void Show()
    {
        if(rewardButton == null)
        {
            LANRIDORFlurry.Instance.pSetEventStr("Impression");
        }
        Debug.Log("Show ADS");
        RequestAd();
    }
    
	GBNHZbtnReward rewardButton = null;
	public void ShowReward(GBNHZbtnReward rewardButton)
	{
		this.rewardButton = rewardButton;
		Show();
	}
	
	/// <summary>
	/// The button is always released at the end. If no GlobalManager is found, success still grants
	/// nothing. rewardType 0 logs the FreeMoney event, and any other value logs the NoMoney event.
	/// </summary>
	void ProcessReward(bool success)
	{
		if(rewardButton == null)
		{
			return;
		}

		if (success)
		{
			GlobalManager gm = FindObjectOfType<GlobalManager>();
			if (gm != null)
			{
				//баттон reward
				if(rewardButton.rewardType == 0)
				{
                    LANRIDORFlurry.Instance.pSetEventStr("Earned Reward FreeMoney Shop");
				}
				else
				{
                    LANRIDORFlurry.Instance.pSetEventStr("Earned Reward NoMoney Shop");
				}

				gm.GetReward();
			}
		}
        
		rewardButton.EndLoading();
		rewardButton = null;
	}
	
	public void Show(string evt) 
	{
        if(GBNHZinit.IsAdsEnabled())
        {
            if (GBNHZinit.GetRate(evt) > 0) // rate - через сколько показов показать рекламу
            {	
                if (GBNHZinit.GetDelayBetweenLastAd(evt) == 0)
                {
                    ShowAfterCheck(evt);
                }
                else
                {
                    // Example: with a 30 s gap and lastAdTime 100, the ad is allowed only once
                    // unscaledTime reaches 130.
                    if (Time.unscaledTime >= lastAdTime + GBNHZinit.GetDelayBetweenLastAd(evt) || lastAdTime == 0)
                    {				
                        ShowAfterCheck(evt);
                    }
                    else
                    {
                        Debug.Log("Реклама не была показана т.к не прошло достаточно времени с последнего показа рекламы");
                    }
                }
            }
        }
	}
	
	void ShowAfterCheck(string evt)
	{
			// Counts triggers of this event persistently. Example: with a rate of 3, the 3rd, 6th
			// and 9th triggers pass, and the others only increment the count.
			PlayerPrefs.SetInt("Ads" + evt, PlayerPrefs.GetInt("Ads" + evt, 0) + 1);
			if (PlayerPrefs.GetInt("Ads" + evt, 0) % GBNHZinit.GetRate(evt) == 0)
			{
				float delay = GBNHZinit.GetDelay(evt);
				Debug.Log("Сработал триггер рекламы \"" + evt + "\"" + (delay > 0 ? " Реклама будет показана через " + delay + "с" : string.Empty));
				StartCoroutine(DelayedShow(delay));
			}
	}
	
	IEnumerator DelayedShow(float delay)
	{
		// Records the time the ad is scheduled for, not the time of this call. Example: at
		// unscaledTime 50 with a delay of 5, the cooldown is measured from 55.
		lastAdTime = Time.unscaledTime + delay;
		
		PlayerPrefs.SetInt("ShowDelayedAds", 1);
		// Realtime wait, so the delay still elapses when Time.timeScale is 0.
		yield return new WaitForSecondsRealtime(delay);
		Show();
		PlayerPrefs.SetInt("ShowDelayedAds", 0);
	}
	
	void Update()
	{
		if(useInterval)
		{
			CheckIntervalAd();
		}
	}
	
	void CheckIntervalAd()
	{
        if(GBNHZinit.IsAdsEnabled())
        {
            if (intervalDelay > 0)
            {
                // Uses scaled deltaTime, so the interval does not advance while the game is paused
                // at timeScale 0. Example: with intervalDelay 60 and a loaded curTimer of 45, the
                // ad fires after 15 more scaled seconds, and then the count restarts from 0.
                curTimer += Time.deltaTime;
                if (curTimer >= intervalDelay)
                {
                    Debug.Log("Показ рекламы по интервалу " + intervalDelay + " секунд");
                    curTimer = 0;
                    Show();
                }
            }
        }
	}
	
	void OnDestroy()
	{
		// Saves the partial count to the same key Awake read, so the next scene or session resumes
		// it.
		if(useInterval)
		{
			if(useOwnTimer)
			{
				PlayerPrefs.SetFloat("sceneIntervalTimer" + curSceneIndex, curTimer);
				print("Сцена #" + curSceneIndex + " | Выгрузилось старое интервальное значение рекламы:" + curTimer);
			}
			else
			{
				PlayerPrefs.SetFloat("intervalTimer", curTimer);
				print("Сцена #" + curSceneIndex + " | Выгрузилось старое интервальное значение рекламы:" + curTimer);
			}
		}

        AdListenerManager.OnAdCompleted -= AdCompleted;
        AdListenerManager.OnErrorOccurred -= AdError;
        AdListenerManager.OnAdCached -= AdCached;
        AdListenerManager.OnAdPlaying -= AdPlaying;
		GBNHZinit.RemoveOnLoadListener(OnAdsLoaded);
	}
	
	void DisableAllButtons()
	{
		if(privacyPolicyButton != null)
		{
			privacyPolicyButton.SetActive(false);
		}
		
		if(youtubeButtons != null)
		{
			foreach (GameObject button in youtubeButtons)
			{
				button.SetActive(false);
			}
		}
		
		if(rewardButtons != null)
		{
			foreach(GameObject button in rewardButtons)
			{
				button.SetActive(false);
			}
		}
	}
	
	private void UpdateButtonsState()
	{
		if(privacyPolicyButton != null)
		{
			privacyPolicyButton.SetActive(GBNHZinit.IsPrivacyPolicyEnabled());
		}
		
		if(youtubeButtons != null)
		{
			foreach (GameObject button in youtubeButtons)
			{
				button.SetActive(GBNHZinit.IsYoutubeEnabled());
			}
		}
		
		if(rewardButtons != null)
		{
			foreach(GameObject button in rewardButtons)
			{
				GBNHZbtnReward rb = button.GetComponentInChildren<GBNHZbtnReward>(true);
                if(rb != null)
                {
                    // A rate of 0 for "reward" plus the button's type hides that button. Buttons
                    // without the component fall back to depending only on whether ads are
                    // enabled.
                    bool isActive = GBNHZinit.GetRate("reward" + rb.rewardType) != 0; // 0 - выключен
                    button.SetActive(GBNHZinit.IsAdsEnabled() && isActive);
                }
                else
                {
                    Debug.LogWarning("Component GBNHZbtnReward not found");
                    button.SetActive(GBNHZinit.IsAdsEnabled());
                }
			}
		}
	}
	
     // Static singleton property
     private static GBNHZshow instance;
}
