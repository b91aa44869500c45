// The start: it does Unity's part on the engine stand-in and no more. It builds the scenes in code
// (Scenes.cs), loads scene 0 and runs the player loop at a fixed frame length. Once the ad settings
// have loaded it gazes at the play button until its trigger fires, lets the run go until its time is
// over, prints the HUD once a second of game time and the game-over board, then presses Escape, which
// quits.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;

public static class Program
{
    public const float Frame = 1f / 30;

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        bool gazing = false;
        float nextHud = 0, overAt = -1;
        for (int frame = 0; PlayerLoop.Running && frame < 100000; frame++)
        {
            PlayerLoop.Step(Frame);
            if (!gazing && !Scenes.Menu.loadingPanel.activeSelf)
            {
                // The gaze pointer: whatever lies under the middle of the screen.
                var camera = Camera.main;
                var target = ColliderFinder.FindCollidedControl<EventTrigger>(new Vector2(camera.pixelWidth / 2f, camera.pixelHeight / 2f));
                Console.WriteLine("Gazing at " + target.name);
                target.OnPointerEnter(new BaseEventData());
                gazing = true;
            }
            var board = GameObject.Find("Board");
            if (overAt < 0 && board != null)
            {
                Console.WriteLine("Game over. " + GameObject.Find("Scores").GetComponent<Text>().text);
                Console.WriteLine(board.GetComponent<Text>().text.Replace("\n\r", "\n"));
                overAt = Time.realtimeSinceStartup;
            }
            else if (overAt < 0 && GameObject.Find("Timer") != null && Text("Timer") != "" && Time.time >= nextHud)
            {
                Console.WriteLine("HUD: time " + Text("Timer") + ", coins " + Text("Coins") + ", speed " + Text("Speed"));
                nextHud = Time.time + 1;
            }
            if (overAt >= 0 && Time.realtimeSinceStartup >= overAt + 2)
                PlayerLoop.Press(KeyCode.Escape);
        }
        Console.WriteLine("Quit after " + Time.realtimeSinceStartup.ToString("0.0") + " s");
    }

    static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }
}
