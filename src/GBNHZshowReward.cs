/*
 * Shows a reward screen for a fixed time: Awake starts a 3.5-second countdown, Update drains it,
 * and then tells the button's GBNHZbtnReward to end loading and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GBNHZshowReward : MonoBehaviour
{
	public GameObject btn;
	//保存奖励类型 0:点数奖励  1：道具奖励
	public int rewardType;
	/// <summary>
	/// True when time was already frozen before PauseOn, so PauseOff freezes it again.
	/// </summary>
	bool isPause;
	
	float t;		//完成任务界面展示时间
	float loadtime = 3.5f;		
	float updatetime = 10000.0f  ;
    private void Awake() 
	{
		loadtime = 3.5f;
		updatetime = 10000.0f ;
		ShowReward();
    }
    void GetReward()
    {
        if (rewardType == 0)
		{
            //领取点数奖励            
		}
		else if (rewardType == 1)
		{
			//领取道具奖励            
        }
        
	}
	// Use this for initialization
	void Start () {
	}
	
	void PauseOn()
	{
		if(Time.timeScale == 0)
		{
			isPause = true;
		}
		Time.timeScale = 0;
		AudioListener.volume = 0;
	}
	
	void PauseOff() 
	{
		Time.timeScale = 1;

        if (isPause) 
		{
			Time.timeScale = 0;
			isPause = false;
		}
		AudioListener.volume = 1;
	
	}
	
	//展示界面
	public void ShowReward()
	{
		t = loadtime;
	}

	// Update is called once per frame
	void Update () {
		//倒计时展示
		t = t - Time.unscaledDeltaTime;
		if (t < 2.0f && t < 0.0f) 
		{
            btn.GetComponent<GBNHZbtnReward>().EndLoading();
            Destroy(gameObject);			
		}
    }
}
