using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reward button. Its click starts its loading state, in which the button is off, and asks
/// GBNHZshow for a reward ad; EndLoading turns it on again.
/// </summary>
[RequireComponent(typeof(Button))]
public class GBNHZbtnReward : MonoBehaviour
{
    // 0: free money, 1: the no-money window's offer
    public int rewardType;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        GetComponent<Button>().enabled = false;
        GBNHZshow.Instance.ShowReward(this);
    }

    public void EndLoading()
    {
        GetComponent<Button>().enabled = true;
    }
}
