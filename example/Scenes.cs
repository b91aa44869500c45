/*
 * Builds scene 0, the menu, in code. Register hands BuildMenu to PlayerLoop under index 0, and
 * Program calls it before loading that scene. BuildMenu creates the camera rig, the service
 * objects, the menu panels, the play button and the shop. It calls BuildLevel, which calls
 * BuildTownPart and Prop, and so builds the level's prefabs. Scripts' private fields are filled by
 * name through Set, which uses reflection. The finished objects are published in Menu, last of
 * all.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AirpushSDK;
using BraroLia.LANRIDORShop.ItemsShop;
using BraroLia.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;
using VRBase;
using VRParkour;
using VRStandardAssets.Utils;

/// <summary>
/// The objects of the menu scene last built, for the host's gaze and for the tests.
/// </summary>
public class Menu
{
    public GlobalManager manager;
    public GameObject loadingPanel, shopPanel, noMoneyWindow, playButton;
    public LANRIDORItemsShop shop;
    public GBNHZbtnReward rewardButton, noMoneyReward;
    public Camera camera;
    public RectTransform crosshair, blueCrosshair;
    public Text fps, money;
    public ErrorMessageHandler error;
}

/// <summary>
/// Builds the game's scenes in code, as Unity would load them: objects carry only what the scripts
/// look up, and their serialized fields are set as Unity's serializer would set them. There is no
/// art: a collider is a box, a clip only a name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Assigned only at the end of BuildMenu, so it stays null until scene 0 has been built once,
    /// and each rebuild replaces it.
    /// </summary>
    public static Menu Menu { get; private set; }

    public static void Register()
    {
        PlayerLoop.RegisterScene(0, BuildMenu);
    }

    static GameObject Make(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        // A null parent leaves the object at the scene root.
        if (parent != null)
            go.transform.SetParent(parent);
        return go;
    }

    static GameObject Make(Transform parent, string name, Vector3 position, params Type[] components)
    {
        var go = Make(parent, name, components);
        // The position is relative to the parent; for a root object it is the world position.
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>Sets a serialized field, as Unity's serializer does; the tests set settings with it too.</summary>
    public static T Set<T>(T target, string field, object value)
    {
        // Field returns null for an unknown name, so a misspelt field throws a
        // NullReferenceException here. A value of the wrong type makes SetValue throw an
        // ArgumentException.
        Field(target, field).SetValue(target, value);
        return target;
    }

    public static T Get<T>(object target, string field)
    {
        // The cast throws an InvalidCastException when T does not match the field's runtime value.
        return (T)Field(target, field).GetValue(target);
    }

    static FieldInfo Field(object target, string field)
    {
        // With these flags GetField searches the runtime type, but it does not return private
        // fields declared on a base class, so such a field is not found.
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    static GameObject Panel(Transform parent, string name, bool active = true)
    {
        var go = Make(parent, name);
        // Passing active false makes the panel start hidden, as the Shop and NoMoney panels do.
        go.SetActive(active);
        return go;
    }

    static Button Button(Transform parent, string name, UnityAction onClick, Type extra = null)
    {
        // The Button always comes first in the array and the optional extra component after it.
        var button = Make(parent, name, extra == null ? new[] { typeof(Button) } : new[] { typeof(Button), extra }).GetComponent<Button>();
        // A null onClick adds no listener; the YouTube, PrivacyPolicy, Selected and PauseButton
        // buttons are built this way.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static Text Label(Transform parent, string name, Type extra = null)
    {
        return Make(parent, name, extra == null ? new[] { typeof(Text) } : new[] { typeof(Text), extra }).GetComponent<Text>();
    }

    static void BuildMenu()
    {
        // The camera rig: the head turns, the rig follows the player.
        var rig = Make(null, "CameraRig", typeof(GvrControllerInput)).transform;
        // The MainCamera tag is what lets Camera.main return this camera, which Program uses to
        // aim its gaze at the screen centre.
        var head = Make(rig, "Head", typeof(Camera), typeof(GvrReticlePointer), typeof(VRHeadRotationLimit));
        head.tag = "MainCamera";
        var crosshair = Make(head.transform, "Crosshair", typeof(RectTransform)).GetComponent<RectTransform>();
        var blueCrosshair = Make(head.transform, "BlueCrosshair", typeof(RectTransform)).GetComponent<RectTransform>();
        // Set returns its target, so the calls nest on one CameraEffects: the inner call sets
        // mainCrosschair and the outer one sets blueCrosschair.
        Set(Set(head.AddComponent<CameraEffects>(), "mainCrosschair", crosshair), "blueCrosschair", blueCrosshair);
        head.AddComponent<VirtualSkyLayerMask>().m_MainCamera = head.GetComponent<Camera>();
        var fps = Label(head.transform, "Fps", typeof(VRFPSCounter));

        // Kept across scene loads by StayAlive, with the ad settings.
        Make(null, "Services", typeof(StayAlive), typeof(GBNHZinit));

        Make(null, "Airpush", typeof(AirpushSDKManager), typeof(CallAdManager));
        Make(null, "CoolTool", typeof(CoolTool));
        var error = Make(null, "Error", typeof(ErrorMessageHandler)).GetComponent<ErrorMessageHandler>();
        // The error handler shows its message on this child label.
        error.m_ErrorText = Label(error.transform, "ErrorText");

        // The AudioSource on this root is later given to GlobalManager as its "source" field.
        var root = Make(null, "Menu", typeof(GlobalManager), typeof(AudioSource));
        var manager = root.GetComponent<GlobalManager>();
        var loadingPanel = Panel(root.transform, "Loading");
        var urlPanel = Panel(root.transform, "Urls");
        var youtube = Button(urlPanel.transform, "YouTube", null).gameObject;
        var privacy = Button(urlPanel.transform, "PrivacyPolicy", null).gameObject;
        var startPanel = Panel(root.transform, "Start");
        var mainMenuPanel = Panel(root.transform, "MainMenu");
        var shopPanel = Panel(root.transform, "Shop", false);
        var noMoneyWindow = Panel(root.transform, "NoMoney", false);
        var locView = Panel(root.transform, "Location");

        // The play button: gazing at it for a second clicks it.
        var play = Make(mainMenuPanel.transform, "Play", new Vector3(0, 0, 3), typeof(Button), typeof(LevelButton), typeof(Collider), typeof(VRTimedTrigger));
        // The box is 1 by 0.4 by 0.1. It sits 3 units ahead on z, under MainMenu at the origin.
        play.GetComponent<Collider>().size = new Vector3(1, 0.4f, 0.1f);
        var playTrigger = play.GetComponent<VRTimedTrigger>();
        Set(playTrigger, "progressBar", Make(play.transform, "Progress", typeof(Image)).GetComponent<Image>());
        // The method group binds to this onClick event object. Listeners added to it later, such
        // as LevelButton's in its Awake, still run when the trigger fires.
        playTrigger.AddOneShotListener(play.GetComponent<Button>().onClick.Invoke);
        Button(mainMenuPanel.transform, "ShopButton", manager.OnShop);
        Button(mainMenuPanel.transform, "TestAds", manager.TestAds);
        var reward = Make(mainMenuPanel.transform, "Reward", typeof(GBNHZbtnReward)).GetComponent<GBNHZbtnReward>();
        var noMoneyReward = Make(noMoneyWindow.transform, "NoMoneyReward", typeof(GBNHZbtnReward)).GetComponent<GBNHZbtnReward>();
        // Marks this button as the no-money window's offer; the main menu's Reward button keeps
        // the default 0.
        noMoneyReward.rewardType = 1;

        // Ads is a root object of its own and is not made through Make.
        var ads = new GameObject("Ads").AddComponent<GBNHZshow>();
        // Three nested Sets on the same GBNHZshow fill its YouTube buttons, its two reward buttons
        // and its privacy button.
        Set(Set(Set(ads, "youtubeButtons", new[] { youtube }), "rewardButtons", new[] { reward.gameObject, noMoneyReward.gameObject }), "privacyPolicyButton", privacy);

        // The shop: six slots, three on screen; gazing at a page button clicks it.
        var shop = shopPanel.AddComponent<LANRIDORItemsShop>();
        shop.pagesTotal = 4;
        Set(shop, "cameras", Make(shopPanel.transform, "ShopCameras").transform);
        shop.buttonPrev = Button(shopPanel.transform, "Prev", shop.PrevPage, typeof(VRTimedTriggerUI)).gameObject;
        shop.buttonNext = Button(shopPanel.transform, "Next", shop.NextPage, typeof(VRTimedTriggerUI)).gameObject;
        foreach (var pageButton in new[] { shop.buttonPrev, shop.buttonNext })
            Get<UnityEvent>(pageButton.GetComponent<VRTimedTriggerUI>(), "triggerEventOneShot").AddListener(pageButton.GetComponent<Button>().onClick.Invoke);
        // The slot count comes from the shop's own slotCountTotal, so the array always matches it.
        shop.items = new LANRIDORItemSlot[shop.slotCountTotal];
        for (int i = 0; i < shop.items.Length; i++)
        {
            // Slots are spaced 100 units apart along x; for example, Slot2 sits at x = 200.
            var slot = Make(shopPanel.transform, "Slot" + i, new Vector3(i * 100f, 0, 0), typeof(LANRIDORItemSlot)).GetComponent<LANRIDORItemSlot>();
            // Label adds Text before the extra component, which gives the localizator the Text it
            // requires.
            slot.titleText = Label(slot.transform, "Title", typeof(LANRIDORTextLocalizator)).GetComponent<LANRIDORTextLocalizator>();
            slot.costText = Label(slot.transform, "Cost", typeof(LANRIDORTextLocalizator)).GetComponent<LANRIDORTextLocalizator>();
            slot.descriptionText = Label(slot.transform, "Description", typeof(LANRIDORTextLocalizator)).GetComponent<LANRIDORTextLocalizator>();
            slot.buttonBuyItem = Button(slot.transform, "Buy", slot.BuyItem).gameObject;
            slot.buttonSelectItem = Button(slot.transform, "Select", slot.SelectItem).gameObject;
            slot.buttonSelectedItem = Button(slot.transform, "Selected", null).gameObject;
            shop.items[i] = slot;
        }

        // The level is built before GlobalManager's fields are set, because it is passed as the
        // "game" field.
        var level = BuildLevel();
        var money = Label(mainMenuPanel.transform, "Money");
        var fields = new Dictionary<string, object>
        {
            { "loadingPanel", loadingPanel }, { "urlPanel", urlPanel }, { "mainMenuPanel", mainMenuPanel },
            { "shopPanel", shopPanel }, { "startPanel", startPanel }, { "noMoneyWindow", noMoneyWindow },
            { "game", level }, { "locView", locView }, { "source", root.GetComponent<AudioSource>() },
            { "musicMenu", new AudioClip("MenuMusic") }, { "musicGame", new AudioClip("GameMusic") }, { "moneyText", money }
        };
        // Each key must name a field of GlobalManager exactly; a misspelt key makes Set throw and
        // stops the build.
        foreach (var field in fields)
            Set(manager, field.Key, field.Value);

        // If any earlier step throws, Menu keeps its previous value, so a half-built scene is
        // never published.
        Menu = new Menu
        {
            manager = manager, loadingPanel = loadingPanel, shopPanel = shopPanel, noMoneyWindow = noMoneyWindow,
            playButton = play, shop = shop, rewardButton = reward,
            noMoneyReward = noMoneyReward, camera = head.GetComponent<Camera>(),
            crosshair = crosshair, blueCrosshair = blueCrosshair, fps = fps, money = money, error = error
        };
    }

    /// <summary>
    /// A prefab out of the scene: an object with a box collider and a tag, as GameController reads them.
    /// </summary>
    static GameObject Prop(string tag, Vector3 size)
    {
        var prop = PlayerLoop.Prefab(tag);
        // The tag names the prop's kind, and the collider's size gives its extent.
        prop.tag = tag;
        var collider = prop.AddComponent<Collider>();
        collider.size = size;
        return prop;
    }

    static GameObject BuildTownPart()
    {
        var part = PlayerLoop.Prefab("TownPart");
        var townPart = part.AddComponent<TownPart>();
        // The part's end is 16 units ahead on z, past every obstacle and bonus point.
        Set(townPart, "endPos", Make(part.transform, "End", new Vector3(0, 0, 16)).transform);
        var obstaclePoints = new List<Transform>();
        for (int i = 0; i < 6; i++)
            obstaclePoints.Add(Make(part.transform, "ObstaclePoint" + i, new Vector3(i % 3 * 1.5f - 1.5f, 0, i < 3 ? 5 : 11)).transform);
        var bonusPoints = new List<Transform>();
        for (int i = 0; i < 3; i++)
            bonusPoints.Add(Make(part.transform, "BonusPoint" + i, new Vector3(0, 0.5f, 3 + i * 5)).transform);
        Set(townPart, "obstaclesPoints", obstaclePoints);
        Set(townPart, "bonusesPoints", bonusPoints);
        var wide = new Vector3(1.4f, 1, 0.4f);
        // Walls are 3 high and holes 0.1 high and 1 deep; the other obstacles share the wide box.
        Set(townPart, "obstaclesPrefabs", new List<GameObject>
        {
            Prop("obstacle", wide), Prop("wall", new Vector3(1.4f, 3, 0.4f)), Prop("heavyObstacle", wide),
            Prop("hole", new Vector3(1.4f, 0.1f, 1)), Prop("midObstacle", wide), Prop("jumper", wide), Prop("door", wide)
        });
        var small = new Vector3(0.5f, 0.5f, 0.5f);
        Set(townPart, "bonusPrefabs", new List<GameObject>
        {
            Prop("bonus1", small), Prop("bonus2", small), Prop("bonus3", small), Prop("checkpoint", new Vector3(4, 3, 0.2f))
        });
        return part;
    }

    static GameObject BuildLevel()
    {
        var level = PlayerLoop.Prefab("Level");
        var controller = level.AddComponent<GameController>();
        // The Player carries GameGUI, but the HUD objects it drives are siblings under the level
        // and are linked through its fields.
        var player = Make(level.transform, "Player", typeof(Rigidbody), typeof(Collider), typeof(GameGUI));
        var gui = player.GetComponent<GameGUI>();
        // The HUD sits 2 units up and 2 ahead of the level's origin.
        var hud = Make(level.transform, "HUD", new Vector3(0, 2, 2)).transform;
        var speedIcon = Make(hud, "SpeedIcon", typeof(Image));
        Make(speedIcon.transform, "SpeedIconFill", typeof(Image));
        var pausePanel = Panel(hud, "PausePanel", false);
        // GameObject.Find returns only active objects. The Scores and Board labels under this
        // inactive panel therefore stay invisible to Program until the game-over panel is shown.
        var gameOver = Panel(hud, "GameOver", false);
        var fields = new Dictionary<string, object>
        {
            { "gui", hud }, { "pausePanel", pausePanel }, { "gameOverPanel", gameOver },
            { "scoresText", Label(gameOver.transform, "Scores") }, { "leaderBoardText", Label(gameOver.transform, "Board") },
            { "pauseBtn", Button(hud, "PauseButton", null).gameObject }, { "timerText", Label(hud, "Timer") },
            { "moneyText", Label(hud, "Coins") }, { "iconArmor", Make(hud, "ArmorIcon") }, { "iconSpeed", speedIcon },
            { "textSpeed", Label(hud, "Speed") }
        };
        // The labels named Timer, Coins, Speed, Scores and Board are the names Program looks up
        // with GameObject.Find, so renaming them breaks its HUD and game-over output.
        foreach (var field in fields)
            Set(gui, field.Key, field.Value);
        // These lists are the controller's own public fields and are filled directly, not through
        // reflection.
        controller.btnsTube.Add(Make(gameOver.transform, "YouTube", typeof(ButtonYouTube)).GetComponent<ButtonYouTube>());
        controller.btnsRate.Add(Make(gameOver.transform, "Rate", typeof(BtnUrl)).GetComponent<BtnUrl>());

        // The dictionary is reused for the controller's private fields. Only BuildTownPart's
        // single part is offered as a town part.
        fields = new Dictionary<string, object>
        {
            { "playerHead", player.GetComponent<Rigidbody>() }, { "finalPointPrefab", PlayerLoop.Prefab("FinalPoint") },
            { "townPartPrefabs", new List<GameObject> { BuildTownPart() } },
            { "dieEffect", Panel(level.transform, "DieEffect", false) }, { "dizzyEffect", Panel(level.transform, "DizzyEffect", false) },
            { "source", level.AddComponent<AudioSource>() }, { "top", Make(level.transform, "Top", new Vector3(0, 10, 0)).transform },
            { "bottom", Make(level.transform, "Bottom", new Vector3(0, -1, 0)).transform }
        };
        // Each clip name serves both as the controller's field name and as the clip's own name.
        foreach (var clip in new[] { "boosterClip", "jumpClip", "dizzyClip", "dieClip", "timeOverClip" })
            fields.Add(clip, new AudioClip(clip));
        foreach (var field in fields)
            Set(controller, field.Key, field.Value);
        return level;
    }
}
