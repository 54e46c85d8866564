/*
 * Runs the store's three tabs. Each tab handler activates one panel, turns on only its own
 * button's "Selected" child, and colors its own label white and the other two labels yellowFont.
 * Button clicks are wired in OnEnable and removed in OnDisable; OnEnable also refreshes the coin
 * label from PreferenceManager. Picking the soldier tab can raise onTutorialSoldierUpgradesPressed
 * for listeners. The play button picks the return scene from GC flags.
 */
using UnityEngine;

public class StoreMain : MonoBehaviour {
	
	public GameObject soldierUpgradesPanel;
	public GameObject teamUpgradesPanel;
	public GameObject InAppPanel;

	public tk2dUIItem TeamUpgradesbtn;
	public tk2dUIItem SoldierUpgradesbtn;
	public tk2dUIItem InAppbtn;
	public tk2dUIItem PlayButton;
	private Color yellowFont;
	public TextMesh coinsValue;
	
	public static event System.Action onTutorialSoldierUpgradesPressed;
	
	private void Start () 
	{
		// 206/255 ≈ 0.81, 220/255 ≈ 0.86, blue 0 and alpha 1 give the yellow-green used for
		// unselected tab labels.
		yellowFont = new Color(206f/255f, 220f/255f, 0f/255f); 
		
	}
	public void OnEnable()
	{
		coinsValue.text = PreferenceManager.getCoins ().ToString ();
		InAppbtn.OnClick += onInAppbtn;
		SoldierUpgradesbtn.OnClick += onSoldierUpgradesbtn;
		TeamUpgradesbtn.OnClick += onTeampUpgradesbtn;
	}
	
	public void OnDisable() 
	{
		InAppbtn.OnClick -= onInAppbtn;
		SoldierUpgradesbtn.OnClick -= onSoldierUpgradesbtn;
		TeamUpgradesbtn.OnClick -= onTeampUpgradesbtn;
	}

	public void onTeampUpgradesbtn()
	{

		soldierUpgradesPanel.SetActive (false);
		teamUpgradesPanel.SetActive (true);
		InAppPanel.SetActive (false);
		// These lookups depend on the exact child names "Selected" and "text". Renaming those
		// objects makes FindChild return null and throws here.
		TeamUpgradesbtn.transform.FindChild ("Selected").gameObject.SetActive (true);
		SoldierUpgradesbtn.transform.FindChild ("Selected").gameObject.SetActive (false);
		InAppbtn.transform.FindChild ("Selected").gameObject.SetActive (false);
		TeamUpgradesbtn.transform.FindChild ("text").gameObject.GetComponent<TextMesh>().color = new Color(1f, 1f, 1f); 
		SoldierUpgradesbtn.transform.FindChild ("text").gameObject.GetComponent<TextMesh>().color = yellowFont; 
		InAppbtn.transform.FindChild ("text").gameObject.GetComponent<TextMesh>().color = yellowFont; 
	}
	
	public void onSoldierUpgradesbtn()
	{
		teamUpgradesPanel.SetActive (false);
		soldierUpgradesPanel.SetActive (true);
		InAppPanel.SetActive (false);
		TeamUpgradesbtn.transform.FindChild ("Selected").gameObject.SetActive (false);
		SoldierUpgradesbtn.transform.FindChild ("Selected").gameObject.SetActive (true);
		InAppbtn.transform.FindChild ("Selected").gameObject.SetActive (false);
		SoldierUpgradesbtn.transform.FindChild ("text").gameObject.GetComponent<TextMesh>().color = new Color(1f, 1f, 1f); 
		TeamUpgradesbtn.transform.FindChild ("text").gameObject.GetComponent<TextMesh>().color = yellowFont; 
		InAppbtn.transform.FindChild ("text").gameObject.GetComponent<TextMesh>().color = yellowFont; 
		
		// Raised only while the store tutorial is not yet marked shown and at least one handler is
		// subscribed, so a null event is never invoked.
		if(!PreferenceManager.getStoreTutorialShown() && onTutorialSoldierUpgradesPressed != null)
		{
			onTutorialSoldierUpgradesPressed();
		}
	}
	
	public void onInAppbtn()
	{
		teamUpgradesPanel.SetActive (false);
		soldierUpgradesPanel.SetActive (false);
		InAppPanel.SetActive (true);
		TeamUpgradesbtn.transform.FindChild ("Selected").gameObject.SetActive (false);
		SoldierUpgradesbtn.transform.FindChild ("Selected").gameObject.SetActive (false);
		InAppbtn.transform.FindChild ("Selected").gameObject.SetActive (true);
		InAppbtn.transform.FindChild ("text").gameObject.GetComponent<TextMesh>().color = new Color(1f, 1f, 1f); 
		TeamUpgradesbtn.transform.FindChild ("text").gameObject.GetComponent<TextMesh>().color = yellowFont; 
		SoldierUpgradesbtn.transform.FindChild ("text").gameObject.GetComponent<TextMesh>().color = yellowFont; 
	}
	
	public void updateCoinsValue()
	{
		// Rereads the saved coin count, the same read OnEnable does each time the object is
		// enabled.
		coinsValue.text = PreferenceManager.getCoins().ToString();
	}

	public void onPlayButtonClick()
	{
		// A return from level complete goes back to MainScene. Otherwise isComingFromStore is set
		// so StartScene's Start jumps the camera to mode select.
		if (GC.isComingFromLevelComplete) {
			GC.isComingFromLevelComplete = false;
			Application.LoadLevel ("MainScene");
		} else {
			GC.isComingFromStore = true;
			Application.LoadLevel ("StartScene");
		}
	}
}
