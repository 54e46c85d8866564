/*
 * Stretches this object's x scale by the screen aspect over a fixed default ratio, stores the
 * factor in GC.xScale, then makes startup ad calls.
 */
using UnityEngine;
using drarifen.gameControl;

public class ScreenResolutionHandler : MonoBehaviour {

	float defaultRatio = 1.66666666f;
	void Awake () {
		float currentRatio = (float)Screen.width / (float)Screen.height;
		Vector3 currentScale = transform.localScale;
		// On a 1920x1080 screen: 1.778 / 1.667 gives about 1.067, so x widens by roughly 7%.
		transform.localScale = new Vector3(currentRatio/defaultRatio, currentScale.y, currentScale.z);
		GC.xScale = currentRatio/defaultRatio;
		MoPubAndroid.reportApplicationOpen();
		GC.loadInterstitial ();
	}
	
}
