/*
 * Runs a one-time, step-by-step store tutorial. Start skips it when the preference says it was
 * already shown; otherwise every store collider is disabled and each step re-enables only the one
 * control the player must press next. Steps advance through handlers bound in OnEnable: Continue,
 * then the airstrike purchase, the soldier upgrade button, the right arrow, the range upgrade, and
 * finally Back to Menu, which records completion and returns to StartScene. The steps assume this
 * order.
 */
using UnityEngine;

public class StoreTutorial : MonoBehaviour {

	public BoxCollider cTeamUpgrade;
	public BoxCollider cSoldierUpgrade;
	public BoxCollider cBuyCoin;
	public BoxCollider bMedKit;
	public BoxCollider mAdrenaline;
	public BoxCollider bMagnet;
	public BoxCollider bAirStrike;
	public BoxCollider bRange;
	public BoxCollider bHealth;
	public BoxCollider bAccuracy;
	public BoxCollider rightArrow;
	public BoxCollider leftArrow;
	public BoxCollider backCollider;
	public BoxCollider btnPlay;

	public GameObject Welcome;
	public tk2dUIItem btnContinue;

	public GameObject AirstrikeUpgrade;
	public GameObject arrow;
	public GameObject letsUpgradeStats;
	public GameObject statsArrow;
	public GameObject changeSoldierPanel;
	public GameObject changeSoldierArrow;
	public GameObject upgradeStatPanel;
	public GameObject upgradeStatArrow;


	public GameObject TutorialCompletePanel;
	public tk2dUIItem btnBacktoMenu;

	void Start () 
	{
		// OnEnable has already subscribed the handlers by now; deactivating the object triggers
		// OnDisable, which removes them again.
		if(PreferenceManager.getStoreTutorialShown())
		{
			gameObject.SetActive(false);
		}else
		{
			startTutorial();
		}
	}

	/// <summary>
	/// Several of these are static events, which would keep calling this object after it is gone
	/// unless OnDisable removes the same handlers.
	/// </summary>
	void OnEnable()
	{
		btnContinue.OnClick += onContinuePressed;
		TeamUpgradePAnel.OnTutorialAirstrikePressed += onAirstrikePurchased;
		StoreMain.onTutorialSoldierUpgradesPressed += onSoldierUpgradePressed;
		PlayerUpgradePanel.OnTutorialRightPressed += onRightPressed;
		// This is the general range-upgrade event rather than a tutorial-only one, so any range
		// upgrade while the tutorial is active ends it.
		PlayerUpgradePanel.OnRangeUpgraded += onRangePressed;
		btnBacktoMenu.OnClick += onBackToMenuPressed;

	}
	void OnDisable()
	{
		btnContinue.OnClick -= onContinuePressed;
		TeamUpgradePAnel.OnTutorialAirstrikePressed -= onAirstrikePurchased;
		StoreMain.onTutorialSoldierUpgradesPressed -= onSoldierUpgradePressed;
		PlayerUpgradePanel.OnTutorialRightPressed -= onRightPressed;
		PlayerUpgradePanel.OnRangeUpgraded -= onRangePressed;
		btnBacktoMenu.OnClick -= onBackToMenuPressed;

	}


	//STATE ENTRY : welcome
	void startTutorial()
	{
		//Welcome state
		disableButtons();
		// Every collider is switched off just before, so only the Continue button on this panel
		// can move the tutorial forward.
		Welcome.SetActive(true);
		//Steps Taken : Open Welcome Panel.. wait to continue from continue button.
		LeanTween.scale(Welcome, Vector3.one, 0.5f);
	}

	//STATE ENTRY : airstrikeUpgrade
	void onContinuePressed()
	{
		// AirstrikeUpgrade state
		Welcome.SetActive(false);
		AirstrikeUpgrade.SetActive(true);
		LeanTween.scale(AirstrikeUpgrade, Vector3.one, 0.5f);
		// The pointer arrow pulses between its scale and 1.25 every 0.2 seconds, looping until its
		// panel is hidden.
		LeanTween.scale(arrow, new Vector2(1.25f, 1.25f), 0.2f).setLoopPingPong();
		// Only the airstrike collider is re-enabled, forcing the player's next action.
		enableButton(bAirStrike, true);
	}

	//STATE ENTRY : StatsTutorial
	void onAirstrikePurchased()
	{
		// Stats Tutorial State
		Debug.Log("airstrike purchased");
		AirstrikeUpgrade.SetActive(false);
		enableButton(bAirStrike, false);
		letsUpgradeStats.SetActive(true);
		// The airstrike button is locked again and the soldier upgrade button becomes the only
		// live control.
		enableButton(cSoldierUpgrade, true);
		LeanTween.scale(letsUpgradeStats, Vector3.one, 0.5f);
		LeanTween.scale(statsArrow, new Vector2(1.25f, 1.25f), 0.2f).setLoopPingPong();
	}
	//STATE ENTRY : soldierUpgradePanelTutorial
	void onSoldierUpgradePressed()
	{
		//Soldier Upgrade Panel State
		letsUpgradeStats.SetActive(false);
		enableButton(cSoldierUpgrade, false);
		enableButton(rightArrow, true);
		changeSoldierPanel.SetActive(true);
		LeanTween.scale(changeSoldierPanel, Vector3.one, 0.5f);
		LeanTween.scale(changeSoldierArrow, new Vector2(1.25f, 1.25f), 0.2f).setLoopPingPong();
	}
	//STATE ENTRY : selectSoldier
	void onRightPressed()
	{
		//Select Soldier State
		changeSoldierPanel.SetActive(false);
		enableButton(rightArrow, false);
		upgradeStatPanel.SetActive(true);
		LeanTween.scale(upgradeStatPanel, Vector3.one, 0.5f);
		LeanTween.scale(upgradeStatArrow, new Vector2(1.25f, 1.25f), 0.2f).setLoopPingPong();
		// Range is the single stat left clickable, so the upgrade that ends the tutorial has to be
		// range.
		enableButton(bRange, true);
	}
	//STATE ENTRY : upgradeStats
	void onRangePressed()
	{
		//Range Upgrade State
		upgradeStatPanel.SetActive(false);
		enableButton(bRange, false);
		TutorialCompletePanel.SetActive(true);
		LeanTween.scale(TutorialCompletePanel, Vector3.one, 0.5f);
	}
	//STATE EXIT : done
	void onBackToMenuPressed()
	{
		//Back to Menu Pressed State
		PreferenceManager.setStoreTutorialShown();
		Application.LoadLevel("StartScene");
	}

	/// <summary>
	/// Locks every store control listed in the Inspector; each later step unlocks just one.
	/// </summary>
	public void disableButtons()
	{
		enableButton(cTeamUpgrade, false);
		enableButton(cSoldierUpgrade, false);
		enableButton(cBuyCoin, false);
		enableButton(bMedKit, false);
		enableButton(mAdrenaline, false);
		enableButton(bMagnet, false);
		enableButton(bAirStrike, false);
		enableButton(bRange, false);
		enableButton(bHealth, false);
		enableButton(bAccuracy, false);
		enableButton(rightArrow, false);
		enableButton(leftArrow, false);
		enableButton(backCollider, false);
		enableButton(btnPlay, false);
	}

	void enableButton(BoxCollider btn, bool flag)
	{
		// Turning the collider off is what blocks input on that control; all fields must be
		// assigned or this throws.
		btn.enabled= flag;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
