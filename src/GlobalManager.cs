/*
 * Runs the menu scene and launches a level from it. Start loads the money variable, plays menu
 * music, shows the loading panel and subscribes to the GUI-update and no-money events, the
 * GBNHZinit load callback and LevelButton.OnStartLevel; OnDestroy undoes each subscription.
 * OnCloudLoaded hides the loading panel and may start a level right away. Starting a level swaps
 * the music, hides the menu panels and runs a coroutine that instantiates the game prefab and
 * caches its AudioSources, so OnImpression can mute them together with the menu source.
 */
using BraroLia;
using BraroLia.Localization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class GlobalManager : MonoBehaviour
{
    [SerializeField]
    private GameObject loadingPanel;
    [SerializeField]
    private GameObject urlPanel;
    [SerializeField]
    private GameObject mainMenuPanel;
    [SerializeField]
    private GameObject shopPanel;
    [SerializeField]
    private GameObject startPanel;
    [SerializeField]
    private GameObject noMoneyWindow;

    [SerializeField]
    private GameObject game;

    [SerializeField]
    private GameObject locView;

    /// <summary>
    /// Audio
    /// </summary>
    [Header("Audio")]
    [SerializeField]
    private AudioSource source;
    [SerializeField]
    private AudioClip musicMenu;
    [SerializeField]
    private AudioClip musicGame;

    [SerializeField]
    private Text moneyText;   

    private void Start()
    {
        // Loads "%MONEY%" into the variable store at scene start, before the first UpdateMoney.
        LANRIDORVariables.Instance.LoadVariable("%MONEY%");
        source.clip = musicMenu;
        source.Play();

        //Activate loading , check money ,hz check cloud and add events

        loadingPanel.SetActive(true);

        // Each registration here is removed in OnDestroy, so the static registries never keep a
        // handler of a destroyed manager.
        LANRIDOREventManager.AddEventListener(LANRIDOREvent.UPDATE_GUI, UpdateMoney);
        LANRIDOREventManager.AddEventListener(LANRIDOREvent.NO_MONEY, NoMoney);

        GBNHZinit.AddOnLoadListener(OnCloudLoaded);

        LevelButton.OnStartLevel += OnStartGame; //set New Level

        UpdateMoney();

        // "toShop" is a one-shot flag: it is cleared before the shop opens, so it only affects the
        // next load of this scene.
        if (PlayerPrefs.GetInt("toShop", 0) == 1)
        {
            PlayerPrefs.SetInt("toShop", 0);
            OnShop();
        }

        Time.timeScale = 1;
    }

    private void Awake()
    {
        // Subscribed in Awake rather than Start, so impressions reported before Start still reach
        // this object.
        GBNHZshow.OnImpression += OnImpression;
    }

    private void OnDestroy()
    {
        LANRIDOREventManager.RemoveEventListener(LANRIDOREvent.UPDATE_GUI, UpdateMoney);
        LANRIDOREventManager.RemoveEventListener(LANRIDOREvent.NO_MONEY, NoMoney);

        GBNHZinit.RemoveOnLoadListener(OnCloudLoaded);

        LevelButton.OnStartLevel -= OnStartGame;

        GBNHZshow.OnImpression -= OnImpression;
    }

    /// <summary>
    /// stop audio on impression / reset audio on destroy
    /// </summary>
    /// <param name="val"></param>
    private void OnImpression(bool val)
    {
        // val true disables the menu source and every cached game source; val false re-enables
        // them and restarts each with Play.
        source.enabled = !val;
        if (val == false)
            source.Play();

        // gameSources stays null until CreateGame finishes, so in the menu only the main source is
        // toggled.
        if (gameSources == null)
            return;

        foreach (AudioSource sr in gameSources)
        {
            sr.enabled = !val;
            if (val == false)
                sr.Play();
        }
    }

    /// <summary>
    /// When cloud service loaded all scripts just start
    /// </summary>
    /// <param name="success"></param>
    private void OnCloudLoaded(bool success)
    {
        loadingPanel.SetActive(false);

        // The flag is cleared before the delayed start, so a later reload of the scene does not
        // start a level again.
        if (PlayerPrefs.GetInt("startImmidiatly", 0) == 1)
        {
            PlayerPrefs.SetInt("startImmidiatly", 0);
            Invoke("StartGame", 0.1f);
        }
    }


    /// <summary>
    /// Target of the delayed Invoke in OnCloudLoaded.
    /// </summary>
    private void StartGame()
    {
        OnStartGame();
    }

    /// <summary>
    /// Start New Level
    /// </summary>
    public void OnStartGame()
    {
        // WaitForSeconds in CreateGame counts scaled time, so at a time scale of 0 the coroutine
        // would never finish.
        Time.timeScale = 1;

        source.Stop();
        source.clip = musicGame;
        source.Play();

        urlPanel.SetActive(false);
        mainMenuPanel.SetActive(false);
        StartCoroutine(CreateGame());
    }

    /// <summary>
    /// The loading panel covers both 0.1 s waits. gameSources is only set at the end, so an
    /// OnImpression during the waits does not reach the new level's sources.
    /// </summary>
    IEnumerator CreateGame()
    {
        loadingPanel.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        locView.SetActive(false);

        GameObject level = Instantiate(game);

        yield return new WaitForSeconds(0.1f);
        loadingPanel.SetActive(false);

        // By default GetComponentsInChildren skips inactive objects, so sources that are disabled
        // at this moment are not muted later.
        gameSources = level.GetComponentsInChildren<AudioSource>();
    }

    /// <summary>
    /// Open Shop
    /// </summary>
    public void OnShop()
    {
        shopPanel.SetActive(true);
        urlPanel.SetActive(false);
        startPanel.SetActive(false);
    }

    /// <summary>
    /// Update Remind money
    /// </summary>
    private void UpdateMoney()
    {
        // Shows the stored float as it is, e.g. 12.5 shows "12.5"; a missing key shows "0".
        moneyText.text = PlayerPrefs.GetFloat("%MONEY%").ToString();
    }
    /// <summary>
    /// open No money panel , redirect to shop
    /// </summary>
    private void NoMoney()
    {
        // Only opens the window; nothing in this class hides it again.
        noMoneyWindow.SetActive(true);
    }

    /// <summary>
    /// get reward and show ads
    /// </summary>
    public void GetReward()
    {
        // Reloads before adding so the sum uses the stored value, e.g. money 100 and reward 25
        // saves 125; UPDATE_GUI then runs UpdateMoney to refresh the text.
        LANRIDORVariables.Instance.LoadVariable("%MONEY%");

        LANRIDORVariables.Instance.SaveVariable("%MONEY%", LANRIDORVariables.Instance.GetVariable("%MONEY%") + LANRIDORVariables.Instance.GetVariable("%REWARD%"));
        LANRIDOREventManager.TriggerEvent(LANRIDOREvent.UPDATE_GUI);
    }
    private void Update()
    {
        // On Android the back button also reports as Escape, so it quits too.
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }

    public void TestAds()
    {
        GBNHZshow.Instance.Show("pause");
    }

    /// <summary>
    /// Filled by CreateGame and read by OnImpression; null until a level exists.
    /// </summary>
    private AudioSource[] gameSources;
}
