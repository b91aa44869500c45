using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BraroLia;
using BraroLia.LANRIDORShop;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using VRParkour;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does: a fresh engine and PlayerPrefs, scene 0 loaded.
/// Everything the game logs is kept in Log.
/// </summary>
public abstract class GameTest
{
    readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(log);
        PlayerLoop.Reset();
        PlayerPrefs.DeleteAll();
        LANRIDORVariables.instance = null;
        LANRIDOREventManager.instance = null;
        LANRIDORShopBalance.instance = null;
        typeof(GBNHZshow).GetField("lastAdTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
        ForgetAdSettings();
        Scenes.Register();
        SceneManager.LoadScene(0);
    }

    protected static Menu Menu => Scenes.Menu;

    /// <summary>As at a new start: the next GBNHZinit to wake reads its settings file again.</summary>
    protected static void ForgetAdSettings()
    {
        typeof(GBNHZinit).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected string Log => log.ToString();

    protected static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Program.Frame); i++)
            PlayerLoop.Step(Program.Frame);
    }

    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    protected static void Gaze(GameObject target, bool enter = true)
    {
        var trigger = target.GetComponent<EventTrigger>();
        if (enter)
            trigger.OnPointerEnter(new BaseEventData());
        else
            trigger.OnPointerExit(new BaseEventData());
    }

    /// <summary>Gazes at the play button until the run has started.</summary>
    protected static GameController StartRun()
    {
        Run(0.1f);
        Gaze(Menu.playButton);
        Run(1.5f);
        return Object.FindObjectOfType<GameController>();
    }

    /// <summary>Hands the player's body a contact with a new object tagged so, as Unity's physics would.</summary>
    protected static GameObject Touch(string tag, bool trigger = true)
    {
        var other = new GameObject(tag) { tag = tag };
        var collider = other.AddComponent<Collider>();
        GameGUI.instance.SendMessage(trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? collider : new Collision(collider));
        return other;
    }

    protected int Count(string text)
    {
        return Log.Split('\n').Count(l => l.Contains(text));
    }
}
