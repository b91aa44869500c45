using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The play button: its click raises OnStartLevel, on which GlobalManager starts a run.
/// </summary>
[RequireComponent(typeof(Button))]
public class LevelButton : MonoBehaviour
{
    public static Action OnStartLevel = () => { };

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => OnStartLevel());
    }
}
