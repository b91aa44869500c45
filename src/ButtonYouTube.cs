using UnityEngine;

/// <summary>
/// The level's YouTube button, listed by GameController for CoolTool.
/// </summary>
public class ButtonYouTube : MonoBehaviour
{
}
