/*
 * Starts the Upsight SDK on an object that survives scene loads, reports an app open at launch and
 * on every resume, and forwards placement content requests.
 */
using UnityEngine;

public class UpsightAdmanager : MonoBehaviour {

    public string androidAppToken;
    public string androidAppSecret;
    public string iosAppToken;
    public string iosAppSecret;

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(this.gameObject);
        Upsight.init(androidAppToken, androidAppSecret);
        Upsight.requestAppOpen();
	}

    public void SendContentRequest(string placement)
    {
        Upsight.sendContentRequest(placement, true, true, null);
        Debug.Log("+++++++++++++++++++++++++++++++++++++ showing UpSight Placement : " + placement);
    }

	void OnApplicationPause (bool pauseStatus) 
    {
        // Unity passes false when the app returns from the background, so each resume is reported
        // as another app open.
        if (pauseStatus == false)
        {
            Upsight.requestAppOpen();
        }
	}

	// Update is called once per frame
	void Update () {
	}
}
