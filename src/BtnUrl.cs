using UnityEngine;

/// <summary>
/// The level's rate button, listed by GameController for CoolTool.
/// </summary>
public class BtnUrl : MonoBehaviour
{
}
