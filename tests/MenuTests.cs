/*
 * Checks the menu scene through whole frames: the named event hub, the item shop's paging, buying
 * and selecting, the loading panel, music, rewards, quitting and the object kept across loads.
 * Shop state is read back from PlayerPrefs keys and from which slot and button objects are active.
 * Analytics are read from "Flurry event" lines in the captured log. OpenShop is the shared entry:
 * it waits out the menu's first frames, opens the shop, and runs another 0.1 s before the test
 * looks.
 */
using BraroLia;
using BraroLia.LANRIDORShop.ItemsShop;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using VRParkour;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

public class MenuTests : GameTest
{
    [Fact]
    public void NamedEventsReachOnlyTheirListeners()
    {
        int heard = 0;
        UnityAction listener = () => heard++;
        // An event without listeners must not throw. After removal, "test" reaches nobody, so
        // heard stays at 1.
        LANRIDOREventManager.TriggerEvent("unknown");
        LANRIDOREventManager.AddEventListener("test", listener);
        LANRIDOREventManager.TriggerEvent("test");
        LANRIDOREventManager.RemoveEventListener("test", listener);
        LANRIDOREventManager.TriggerEvent("test");
        Assert.Equal(1, heard);
    }

    LANRIDORItemsShop OpenShop()
    {
        // The loading panel is up until the first frames have run (see
        // MenuWaitsForAdSettingsThenStartsARun), so the shop opens only after that.
        Run(0.1f);
        Menu.manager.OnShop();
        Run(0.1f);
        return Menu.shop;
    }

    /// <summary>
    /// One entry per slot, in slot order: true where the slot's object is active.
    /// </summary>
    static bool[] Visible(LANRIDORItemsShop shop) => System.Array.ConvertAll(shop.items, s => s.gameObject.activeSelf);

    [Fact]
    public void ShopOpensOnFirstPageAndPagesWithinClamps()
    {
        var shop = OpenShop();
        Assert.Equal("item_sneakers", PlayerPrefs.GetString("selectedItem"));
        Assert.Contains("Flurry event: Shop", Log);
        // Page 0 shows slots 0 to 2, with Prev hidden. Prev on page 0 keeps index 0. Five Next
        // calls stop at page 3, where Next hides and only slots 3 and 4 show.
        Assert.Equal(new[] { true, true, true, false, false, false }, Visible(shop));
        Assert.False(shop.buttonPrev.activeSelf);
        shop.PrevPage();
        Assert.Equal(0, shop.pageIndex);
        for (int i = 0; i < 5; i++)
        {
            shop.NextPage();
            Assert.Equal(shop.pageIndex < 3, shop.buttonNext.activeSelf);
        }
        Assert.Equal(3, shop.pageIndex);
        Assert.Equal(new[] { false, false, false, true, true, false }, Visible(shop));
        // At page 3 the cameras holder sits at x = 300.
        Assert.Equal(300f, Get<Transform>(shop, "cameras").localPosition.x);
        // Deactivating the panel by itself must log the close event.
        Menu.shopPanel.SetActive(false);
        Assert.Contains("Flurry event: Close Shop", Log);
    }

    [Fact]
    public void ShopReopensOnTheSavedPage()
    {
        // The page index must survive a scene reload: 1 before and 1 after.
        OpenShop().NextPage();
        SceneManager.LoadScene(0);
        Assert.Equal(1, OpenShop().pageIndex);
    }

    [Fact]
    public void SlotShowsItemAndBuysWithSavedMoney()
    {
        var slot = OpenShop().items[1];
        Assert.Equal("Runner boots", slot.titleText.GetComponent<Text>().text);
        Assert.Equal("80 coins", slot.costText.GetComponent<Text>().text);
        // Slot 1 costs 80, so the saved 100 drops to 20. The item becomes owned, its buy button
        // hides, and Adsbuyitem is set.
        slot.buttonBuyItem.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(20f, PlayerPrefs.GetFloat("%MONEY%"));
        Assert.Equal(1, PlayerPrefs.GetInt("hasBoots"));
        Assert.False(slot.buttonBuyItem.activeSelf);
        Assert.Contains("Flurry event: Buy Item value=item_boots", Log);
        Assert.Equal(1, PlayerPrefs.GetInt("Adsbuyitem"));
    }

    [Fact]
    public void BuyingWithoutMoneyOpensNoMoneyWindow()
    {
        var shop = OpenShop();
        // Slot 2 costs more than the 100 owned: the no-money window opens and nothing is spent or
        // owned.
        shop.items[2].BuyItem();
        Assert.True(Menu.noMoneyWindow.activeSelf);
        Assert.Equal(100f, PlayerPrefs.GetFloat("%MONEY%"));
        Assert.Equal(0, PlayerPrefs.GetInt("hasJetboots"));
    }

    [Fact]
    public void FluidItemIsOnlyBoughtAndTellsItsOwnAdEvent()
    {
        var slot = OpenShop().items[3];
        Assert.False(slot.buttonSelectItem.activeSelf);
        // Buying costs 40 (100 to 60) and sets Adsbuyfluid, not Adsbuyitem.
        slot.BuyItem();
        Assert.Equal(60f, PlayerPrefs.GetFloat("%MONEY%"));
        Assert.Equal(1, PlayerPrefs.GetInt("Adsbuyfluid"));
        Assert.Equal(0, PlayerPrefs.GetInt("Adsbuyitem"));
    }

    [Fact]
    public void SelectingSavesAndRefreshesEverySlot()
    {
        var shop = OpenShop();
        Assert.False(shop.items[0].buttonSelectItem.activeSelf);
        Assert.True(shop.items[0].buttonSelectedItem.activeSelf);
        Assert.False(shop.items[1].buttonSelectItem.activeSelf);
        // Slot 1 must be owned before it can be selected. Selecting saves its id and index 1 and
        // refreshes the buttons of every slot, not just the clicked one.
        shop.items[1].BuyItem();
        shop.items[1].buttonSelectItem.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("item_boots", PlayerPrefs.GetString("selectedItem"));
        Assert.Equal(1, PlayerPrefs.GetInt("currentVipe"));
        Assert.False(shop.items[0].buttonSelectedItem.activeSelf);
        Assert.True(shop.items[1].buttonSelectedItem.activeSelf);
        Assert.False(shop.items[1].buttonSelectItem.activeSelf);
    }

    [Fact]
    public void MenuWaitsForAdSettingsThenStartsARun()
    {
        // The panel is up before any frame. A short run lowers it and shows the starting 100
        // coins.
        Assert.True(Menu.loadingPanel.activeSelf);
        Run(0.1f);
        Assert.False(Menu.loadingPanel.activeSelf);
        Assert.Equal("100", Menu.money.text);
        var source = Menu.manager.GetComponent<AudioSource>();
        Assert.Equal("MenuMusic", source.clip.name);
        Assert.NotNull(StartRun());
        Assert.Equal("GameMusic", source.clip.name);
        Assert.False(Menu.playButton.activeInHierarchy);
        Assert.False(Menu.loadingPanel.activeSelf);
    }

    [Fact]
    public void RestartStartsAtOnceAndMenuCanOpenTheShop()
    {
        StartRun();
        // Restart starts a new run within half a second. OnMainMenu(true) returns to the menu with
        // the shop open and resets toShop to 0.
        GameGUI.instance.OnRestart();
        Run(0.5f);
        Assert.NotNull(Object.FindObjectOfType<GameController>());
        GameGUI.instance.OnMainMenu(true);
        Run(0.5f);
        Assert.Null(Object.FindObjectOfType<GameController>());
        Assert.True(Menu.shopPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("toShop"));
    }

    [Fact]
    public void RewardAddsRewardToMoney()
    {
        Run(0.1f);
        Menu.manager.GetReward();
        Assert.Equal(125f, PlayerPrefs.GetFloat("%MONEY%"));
        Assert.Equal("125", Menu.money.text);
    }

    [Fact]
    public void SoundIsOffWhileAnAdShows()
    {
        Run(0.1f);
        // Two event calls start an ad. The music source is off during it, then enabled and playing
        // 6 s later.
        Menu.manager.TestAds();
        Menu.manager.TestAds();
        Run(0.1f);
        var source = Menu.manager.GetComponent<AudioSource>();
        Assert.False(source.enabled);
        Run(6);
        Assert.True(source.enabled);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void EscapeQuits()
    {
        Run(0.1f);
        // Press only queues the key for the next frame. Run(Program.Frame) steps exactly one
        // frame, and that frame quits.
        PlayerLoop.Press(KeyCode.Escape);
        Assert.True(PlayerLoop.Running);
        Run(Program.Frame);
        Assert.False(PlayerLoop.Running);
    }

    [Fact]
    public void StayAliveKeepsOneInstanceAndStartsAnalytics()
    {
        Run(0.1f);
        var services = StayAlive.instance;
        SceneManager.LoadScene(0);
        Run(0.1f);
        Assert.Same(services, StayAlive.instance);
        // The != goes through UnityEngine.Object's operator, which in Unity treats a destroyed
        // object as null. Assert.NotNull would check only the reference.
        Assert.True(services != null);
        Assert.Equal(1, Count("Flurry event: Init Flurry for vrparkour"));
    }
}
