using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the level's YouTube buttons only while the ad settings allow YouTube, and its rate
/// buttons always.
/// </summary>
public class CoolTool : MonoBehaviour
{
    public List<GameObject> additionalTube = new List<GameObject>();
    public List<GameObject> additionalMore = new List<GameObject>();

    public void ActivateObjects()
    {
        foreach (GameObject item in additionalTube)
            item.SetActive(GBNHZinit.IsYoutubeEnabled());
        foreach (GameObject item in additionalMore)
            item.SetActive(true);
    }
}
