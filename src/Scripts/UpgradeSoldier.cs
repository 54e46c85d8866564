/*
 * On a click it hides this item's parent and shows playerUpgradePanel filled from playerPrefab.
 */
using UnityEngine;

public class UpgradeSoldier : MonoBehaviour {

	public tk2dUIItem upgradeBtn;
	public GC.Player soldierType;
	public GameObject levels;
	private int cost = 500;
	public UnitBase playerPrefab;
	public PlayerUpgradePanel playerUpgradePanel;

	public UpgradeSoldier() {
	}

	private void Start () {
		upgradeBtn.OnClick += onUpgradeButtonClick;
		
		
		updateLevelScore ();
	}
	
	private void Update () {

	}
	

	public void onUpgradeButtonClick() 
	{
		transform.parent.gameObject.SetActive (false);
		// The panel is activated before showSoldierDetails is called on it.
		playerUpgradePanel.gameObject.SetActive (true);
		playerUpgradePanel.showSoldierDetails (playerPrefab);
	}

	private void updateLevelScore () {

	}
}
