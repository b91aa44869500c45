/*
 * Exercises the gaze-driven VR input layer through xunit facts: timed gaze triggers and their
 * static progress, activation and trigger events, UI buttons clicked by gaze, the trigger registry
 * keyed by enum type, crosshair swapping, head rotation clamping, collider lookup from a screen
 * point and the FPS label. Each fact advances simulated time with Run, points the gaze at an
 * object with Gaze, then asserts on scene state or on counters filled by lambdas. Static handlers
 * and registry listeners are removed again inside the fact that adds them, so later facts start
 * without stale subscribers.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Utils;
using VRBase;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

public class VRTests : GameTest
{
    [Fact]
    public void GazeTriggerCountsDownThenFiresOnceWithItsMessages()
    {
        // A short run lets the menu start before any gaze is applied.
        Run(0.1f);
        float progress = -1;
        int activated = 0, triggered = 0;
        System.Action<float> onProgress = p => progress = p;
        System.Action<bool> onActivated = a => activated += a ? 1 : 0;
        System.Action onTrigger = () => triggered++;
        VRTimedTrigger.OnProgress += onProgress;
        VRTimedTrigger.OnActivated += onActivated;
        VRTimedTrigger.OnTrigger += onTrigger;
        Gaze(Menu.playButton);
        Run(0.5f);
        var bar = Get<UnityEngine.UI.Image>(Menu.playButton.GetComponent<VRTimedTrigger>(), "progressBar");
        Assert.True(bar.gameObject.activeSelf);
        // Half a second of gaze gives a fill of 0.5, so this button's countdown spans one second.
        Assert.Equal(0.5f, bar.fillAmount, 2);
        Assert.Equal(0.5f, progress, 2);
        Assert.Equal(0, triggered);
        // With the clock paused the countdown still completes: the total gaze of 1.1 s passes the
        // full second and fires once.
        Time.timeScale = 0;
        Run(0.6f);
        // Unsubscribing before the asserts keeps these static handlers from counting events in
        // other facts.
        VRTimedTrigger.OnProgress -= onProgress;
        VRTimedTrigger.OnActivated -= onActivated;
        VRTimedTrigger.OnTrigger -= onTrigger;
        Assert.Equal(1, activated);
        Assert.Equal(1, triggered);
        Assert.False(bar.gameObject.activeSelf);
        // Firing hides the progress bar and deactivates the gazed play button.
        Assert.False(Menu.playButton.activeInHierarchy);
    }

    [Fact]
    public void GazedTriggerFiresOneShotOnceAndRepeatsWhileGazed()
    {
        var go = new GameObject("Trigger");
        // Kept inactive so the repeat interval and listeners are set before the component starts.
        go.SetActive(false);
        var trigger = go.AddComponent<VRTimedTrigger>();
        Scenes.Set(trigger, "repeatingTime", 0.5f);
        int repeats = 0, oneShots = 0;
        Get<UnityEvent>(trigger, "triggerEventReapeting").AddListener(() => repeats++);
        trigger.AddOneShotListener(() => oneShots++);
        go.SetActive(true);
        Run(0.1f);
        Gaze(go);
        Run(1.1f);
        // After 1.1 s of gaze there is one repeat, and a further second at the 0.5 s interval adds
        // two more, while the one-shot listener fires only once.
        Assert.Equal(1, repeats);
        Run(1);
        Assert.Equal(3, repeats);
        Assert.Equal(1, oneShots);
        // Ending the gaze stops the repeats: the count stays at 3.
        Gaze(go, false);
        Run(1);
        Assert.Equal(3, repeats);
    }

    [Fact]
    public void GazeOnUIButtonClicksItOncePerGazeEvenWhenPaused()
    {
        Run(0.1f);
        Menu.manager.OnShop();
        Run(0.1f);
        Time.timeScale = 0;
        Gaze(Menu.shop.buttonNext);
        // Paused, 0.9 s is not enough to click. By 1.1 s the page advances once, and it stays
        // there however long the gaze lasts.
        Run(0.9f);
        Assert.Equal(0, Menu.shop.pageIndex);
        Run(0.2f);
        Assert.Equal(1, Menu.shop.pageIndex);
        Run(1);
        Assert.Equal(1, Menu.shop.pageIndex);
        // Looking away and back starts a new gaze, which clicks again.
        Gaze(Menu.shop.buttonNext, false);
        Gaze(Menu.shop.buttonNext);
        Run(1.1f);
        Assert.Equal(2, Menu.shop.pageIndex);
    }

    [Fact]
    public void TriggerRegistryCallsListenersOfTheirType()
    {
        int oneShot = 0, timed = 0;
        UnityAction a = () => oneShot++, b = () => timed++;
        // Both enums have a None member, yet each listener only hears events raised with its own
        // type.
        VRTriggerManager.AddTriggerListener(VRTriggerTypeOneShot.None, a);
        VRTriggerManager.AddTriggerListener(VRTriggerTypeTimed.None, b);
        VRTriggerManager.TriggerEvent(VRTriggerTypeOneShot.None);
        VRTriggerManager.RemoveTriggerListener(VRTriggerTypeOneShot.None, a);
        VRTriggerManager.TriggerEvent(VRTriggerTypeOneShot.None);
        VRTriggerManager.TriggerEvent(VRTriggerTypeTimed.None);
        VRTriggerManager.RemoveTriggerListener(VRTriggerTypeTimed.None, b);
        VRTriggerManager.TriggerEvent(VRTriggerTypeTimed.None);
        Assert.Equal(1, oneShot);
        Assert.Equal(1, timed);
    }

    [Fact]
    public void CrosshairsSwapAndTurnWithTheGaze()
    {
        Run(0.1f);
        Assert.False(Menu.blueCrosshair.gameObject.activeSelf);
        Gaze(Menu.playButton);
        Assert.True(Menu.blueCrosshair.gameObject.activeSelf);
        Assert.False(Menu.crosshair.gameObject.activeSelf);
        Run(0.5f);
        Assert.Equal(180f, Menu.blueCrosshair.localRotation.eulerAngles.z, 0);
        Run(0.6f);
        Assert.True(Menu.crosshair.gameObject.activeSelf);
        Assert.False(Menu.blueCrosshair.gameObject.activeSelf);
        Assert.Equal(0f, Menu.crosshair.localRotation.eulerAngles.z, 3);
    }

    [Fact]
    public void HeadPitchAndYawAreClamped()
    {
        var head = Menu.camera.transform;
        // Pitch 60 is clamped to 45 and yaw 200 becomes 315, while roll is kept; the second pose
        // is already in range and stays unchanged.
        head.eulerAngles = new Vector3(60, 200, 10);
        Run(Program.Frame);
        // Comparing formatted strings avoids small float differences from the Euler angle round
        // trip.
        Assert.Equal(new Vector3(45, 315, 10).ToString(), head.eulerAngles.ToString());
        head.eulerAngles = new Vector3(20, 30, 0);
        Run(Program.Frame);
        Assert.Equal(new Vector3(20, 30, 0).ToString(), head.eulerAngles.ToString());
    }

    [Fact]
    public void ColliderFinderTakesTheNearestControlAndTheFirstTagged()
    {
        Run(0.1f);
        var center = new Vector2(Menu.camera.pixelWidth / 2f, Menu.camera.pixelHeight / 2f);
        var play = Menu.playButton.GetComponent<EventTrigger>();
        // Placed at z 5 on the centre line, so the play button is nearer for control lookup while
        // the tag search still finds this object.
        var far = new GameObject("Far", typeof(Collider), typeof(EventTrigger)) { tag = "far" };
        far.transform.position = new Vector3(0, 0, 5);
        Assert.Same(play, ColliderFinder.FindCollidedControl<EventTrigger>(center));
        Assert.Null(ColliderFinder.FindCollidedControl<EventTrigger>(new Vector2(0, 0)));
        Assert.Same(far, ColliderFinder.FindCollidedObjectByTag(center, "far"));
        Assert.Null(ColliderFinder.FindCollidedObjectByTag(center, "none"));
    }

    [Fact]
    public void FpsCounterSmoothsAndFToggles()
    {
        Run(3);
        // After three seconds the smoothed reading shows exactly this text.
        Assert.Equal("30 fps", Menu.fps.text);
        // Each F press toggles whether the label is enabled.
        PlayerLoop.Press(KeyCode.F);
        Run(Program.Frame);
        Assert.False(Menu.fps.enabled);
        PlayerLoop.Press(KeyCode.F);
        Run(Program.Frame);
        Assert.True(Menu.fps.enabled);
    }
}
