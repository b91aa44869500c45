/*
 * Forwards UI button calls to the ad SDK manager on the same GameObject, passing each AdType as
 * its number or showing an ad that is already cached.
 */
using UnityEngine;


public class CallAdManager : MonoBehaviour
{
	private enum AdType { vast2d = 0, vast3d = 1, overlay = 2 };

	private AirpushSDK.AirpushSDKManager VS;

	void Start () {
		VS = this.GetComponent<AirpushSDK.AirpushSDKManager> ();
	}

	public void call_Vast2D(){
		VS.callAd((int)AdType.vast2d);
	}
	
	public void call_Vast3D(){
		VS.callAd((int)AdType.vast3d);
	}

	public void call_Overlay(){
		VS.callAd((int)AdType.overlay);
	}
	
	public void call_ShowCachedAd(){
		VS.ShowAd();
	}
}
