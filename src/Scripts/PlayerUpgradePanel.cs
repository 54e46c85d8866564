/*
 * Runs a store panel that lets the player page through unit prefabs, view three upgradeable
 * attributes per unit, and spend saved coins to raise those attributes or unlock the unit. Start
 * shows the prefab at SoldierIndex, and the next/previous buttons move that index and call
 * showSoldierDetails. That method rebuilds the title, sprite, prices, filler bars and lock overlay
 * from the levels stored in PreferenceManager. Each purchase handler checks the level cap and the
 * coin balance, writes the new level and the reduced balance back to PreferenceManager, and raises
 * its own price by costMul. When coins are short, the handlers open the in-app purchase screen
 * through StoreMain.
 */
using UnityEngine;

public class PlayerUpgradePanel : MonoBehaviour {

	public StoreMain storeMain;
	public tk2dUIItem backBtn;
	public tk2dUIItem upgradeType1Btn;
	public tk2dUIItem upgradeType2Btn;
	public tk2dUIItem upgradeType3Btn;
	public tk2dUIItem UnlockSoldierBtn;
	public tk2dUIItem nextSoldierBtn;
	public tk2dUIItem PrevSoldierBtn;
	public TextMesh title;
	public GameObject type1UpgradeLevel;
	public GameObject type2UpgradeLevel;
	public GameObject type3UpgradeLevel;
	public UnitBase[] unitsPrefabs;
	public Sprite[] unitSprites;
	public GameObject upgradePanel;
	/// <summary>
	/// Index into unitsPrefabs of the unit on show; it starts at 0, so Start shows the first
	/// prefab, and showSoldierDetails resets it from the array.
	/// </summary>
	private int SoldierIndex;
	public SpriteRenderer soldierUnit;
	public TextMesh type1Upgrade;
	public TextMesh type2Upgrade;
	public TextMesh type3Upgrade;
	public GameObject lockStateLayer;
	public TextMesh unlockCostText;
	/// <summary>
	/// Prefab of the unit on show; the upgrade and unlock handlers read its type, attribute kinds
	/// and costs.
	/// </summary>
	private UnitBase soldier;
	public TextMesh costType1Text,costType2Text,costType3Text;
	/// <summary>
	/// Current prices of the three upgrades; showSoldierDetails sets them from the saved levels,
	/// and each purchase multiplies its price by costMul.
	/// </summary>
	private int costType1,	costType2,costType3;
	/// <summary>
	/// A stored level may only rise while level + 1 stays below this value, so with 100 the highest
	/// reachable level is 99.
	/// </summary>
	public float MaxUpgradesLevels = 100;
	/// <summary>
	/// Filler bar x-scale at the maximum level; each level adds MaxScaleOnFiller /
	/// MaxUpgradesLevels, which is 0.52 with the defaults.
	/// </summary>
	public float MaxScaleOnFiller = 52;
    public float costMul = 1.08f;
	
	public static event System.Action OnTutorialRightPressed;
	public static event System.Action OnRangeUpgraded;
	

	private void Start()
	{
		showSoldierDetails(unitsPrefabs[SoldierIndex]);
	}

	/// <summary>
	/// Handlers are attached here and detached in OnDisable, so disabling and re-enabling the panel
	/// does not attach them twice.
	/// </summary>
	public void OnEnable() {
		upgradeType1Btn.OnClick += upgradeType1Clicked;
		upgradeType2Btn.OnClick += upgradeType2Clicked;
		upgradeType3Btn.OnClick += upgradeType3Clicked;
		nextSoldierBtn.OnClick += onNextSoldierBtnClick;
		PrevSoldierBtn.OnClick += onPrevSoldierBtnClick;
		UnlockSoldierBtn.OnClick += UnlockBtnPressed;
	}
	
	public void OnDisable() 
	{
		upgradeType1Btn.OnClick -= upgradeType1Clicked;
		upgradeType2Btn.OnClick -= upgradeType2Clicked;
		upgradeType3Btn.OnClick -= upgradeType3Clicked;
		nextSoldierBtn.OnClick -= onNextSoldierBtnClick;
		PrevSoldierBtn.OnClick -= onPrevSoldierBtnClick;
		UnlockSoldierBtn.OnClick -= UnlockBtnPressed;
	}
	
	private void Update () {
	
	}
	
	/// <summary>
	/// The range tutorial event fires on every click while the store tutorial is unshown, whether
	/// or not the purchase goes through.
	/// </summary>
	public void upgradeType1Clicked() {
		if(!PreferenceManager.getStoreTutorialShown() && OnRangeUpgraded != null)
		{
			OnRangeUpgraded();
		}
		if ((PreferenceManager.getUnitLevel(soldier.type, soldier.type1) + 1) < MaxUpgradesLevels) {
			if (costType1 <= PreferenceManager.getCoins()) {
				PreferenceManager.setUnitLevel (soldier.type, soldier.type1, PreferenceManager.getUnitLevel (soldier.type, soldier.type1) + 1);
				// With the defaults, level 10 gives 52 / 100 * 10 = 5.2; the next line clamps the
				// value to MaxScaleOnFiller.
				float scaleX = (MaxScaleOnFiller / MaxUpgradesLevels) *  PreferenceManager.getUnitLevel(soldier.type, soldier.type1);
				LeanTween.scaleX(type1UpgradeLevel, (scaleX > MaxScaleOnFiller)?MaxScaleOnFiller:scaleX, 0.2f);
				PreferenceManager.addCoins (-costType1);
				storeMain.updateCoinsValue ();
				// The price compounds from the truncated previous price, for example 100 becomes
				// 108 and then 116.
				costType1 = (int)(costType1 * costMul);
				costType1Text.text = costType1.ToString();
			} else {
				storeMain.onInAppbtn ();
			}
		}
		
	}
	
	public void upgradeType2Clicked() {
		if ((PreferenceManager.getUnitLevel(soldier.type, soldier.type2) + 1) < MaxUpgradesLevels) {
			if (costType2 <= PreferenceManager.getCoins()) {
				PreferenceManager.setUnitLevel (soldier.type, soldier.type2, PreferenceManager.getUnitLevel (soldier.type, soldier.type2) + 1);
				float scaleX = (MaxScaleOnFiller / MaxUpgradesLevels) * PreferenceManager.getUnitLevel(soldier.type, soldier.type2);
				LeanTween.scaleX(type2UpgradeLevel, (scaleX > MaxScaleOnFiller)?MaxScaleOnFiller:scaleX, 0.2f);
				PreferenceManager.addCoins(-costType2);
				storeMain.updateCoinsValue();
				costType2 = (int)(costType2 * costMul);
				costType2Text.text = costType2.ToString();
			} else {
				storeMain.onInAppbtn();
			}
		}
		
	}

	public void upgradeType3Clicked() 
	{
		if ((PreferenceManager.getUnitLevel(soldier.type, soldier.type3) + 1) < MaxUpgradesLevels) {
			if (costType3 <= PreferenceManager.getCoins()) {
				PreferenceManager.setUnitLevel (soldier.type, soldier.type3, PreferenceManager.getUnitLevel (soldier.type, soldier.type3) + 1);
				float scaleX = (MaxScaleOnFiller / MaxUpgradesLevels) *  PreferenceManager.getUnitLevel(soldier.type, soldier.type3);
				LeanTween.scaleX(type3UpgradeLevel, (scaleX > MaxScaleOnFiller)?MaxScaleOnFiller:scaleX, 0.2f);
				PreferenceManager.addCoins(-costType3);
				storeMain.updateCoinsValue();
				costType3 = (int)(costType3 * costMul);
				costType3Text.text = costType3.ToString();
			} else {
				storeMain.onInAppbtn ();
			}
		}

	}

	/// <summary>
	/// The tutorial event fires even when the last unit is already on show and the index does not
	/// move.
	/// </summary>
	public void onNextSoldierBtnClick()
	{
		if(SoldierIndex<unitsPrefabs.Length-1)
		{
			SoldierIndex++;
			showSoldierDetails(unitsPrefabs[SoldierIndex]);
		}
		if(!PreferenceManager.getStoreTutorialShown() && OnTutorialRightPressed != null)
		{
			OnTutorialRightPressed();
		}
		
	}
	
	public void onPrevSoldierBtnClick()
	{
		if(SoldierIndex>0)
		{
			SoldierIndex--;
			showSoldierDetails(unitsPrefabs[SoldierIndex]);
		}
	}

	/// <summary>
	/// pSoldier must be an element of unitsPrefabs, and unitSprites must follow the same order,
	/// because the sprite is picked by the index IndexOf returns.
	/// </summary>
	public void showSoldierDetails(UnitBase pSoldier) {
		soldier = pSoldier;
		SoldierIndex = System.Array.IndexOf (unitsPrefabs, pSoldier);
		soldierUnit.sprite = unitSprites[SoldierIndex];
		title.text = getPlayerName (pSoldier.type);
		// Price is the base cost times costMul raised to the saved level; a base of 100 at level 3
		// gives 100 * 1.08^3 = 125.97, truncated to 125.
		costType1 = getUpdatedCost (PreferenceManager.getUnitLevel (soldier.type, soldier.type1), soldier.type1UpgradeCost ());
		costType2 = getUpdatedCost(PreferenceManager.getUnitLevel(soldier.type, soldier.type2), soldier.type2UpgradeCost());
		costType3 = getUpdatedCost (PreferenceManager.getUnitLevel (soldier.type, soldier.type3), soldier.type3UpgradeCost ());
		costType1Text.text = costType1.ToString ();
		costType2Text.text = costType2.ToString();
		costType3Text.text = costType3.ToString ();

        if (PreferenceManager.getUnitUnlocked(soldier.type))
        {
            lockStateLayer.SetActive(false);
            LeanTween.scaleX(type1UpgradeLevel, (MaxScaleOnFiller / MaxUpgradesLevels) *  PreferenceManager.getUnitLevel(soldier.type, soldier.type1), 0.2f);
            LeanTween.scaleX(type2UpgradeLevel, (MaxScaleOnFiller / MaxUpgradesLevels) * PreferenceManager.getUnitLevel(soldier.type, soldier.type2), 0.2f);
            LeanTween.scaleX(type3UpgradeLevel, (MaxScaleOnFiller / MaxUpgradesLevels) * PreferenceManager.getUnitLevel(soldier.type, soldier.type3), 0.2f);
        }
        else
        {
			// Locked units show their unlock price, and the fillers are set to scale 1 instead of
			// the saved level.
			lockStateLayer.SetActive(true);
			unlockCostText.text = soldier.unitUnlockCost.ToString();
			LeanTween.scaleX(type1UpgradeLevel, 1, 0.2f);
			LeanTween.scaleX(type2UpgradeLevel, 1, 0.2f);
			LeanTween.scaleX(type3UpgradeLevel, 1, 0.2f);
        }
		type1Upgrade.text = soldier.type1.ToString ().Replace ("_", " ");
		type2Upgrade.text = soldier.type2.ToString ().Replace ("_", " ");
		type3Upgrade.text = soldier.type3.ToString ().Replace ("_", " ");
		// SUICIDERS units get no upgrade section; every other type shows it.
		if (soldier.type == GC.Player.SUICIDERS) {
			upgradePanel.SetActive(false);
		} else {
			upgradePanel.SetActive(true);
		}

	}

	/// <summary>
	/// Four unit types get fixed display names; any other type shows its enum name with underscores
	/// turned into spaces.
	/// </summary>
	private string getPlayerName(GC.Player playerId)
	{
		switch (playerId) {
		case GC.Player.ENGINEER:
			return "MINE GUY";
		case GC.Player.RIFLE:
			return "SMG";
		case GC.Player.MG:
			return "MINI GUN";
		case GC.Player.SUICIDERS:
			return "PATRIOT";
		default:
			return playerId.ToString().Replace("_", " ");
		}
	}

	/// <summary>
	/// A successful unlock only hides the lock layer; the filler bars stay at scale 1 until
	/// showSoldierDetails runs again.
	/// </summary>
	public void UnlockBtnPressed()
	{
        if (PreferenceManager.getCoins() >= soldier.unitUnlockCost)
        {
            PreferenceManager.setUnitUnlocked(soldier.type);
            PreferenceManager.addCoins(-soldier.unitUnlockCost);
            storeMain.updateCoinsValue();
            lockStateLayer.SetActive(false);
        }
        else
        {
            storeMain.onInAppbtn();
        }
	}

	int getUpdatedCost(int attributeLevel, int initialCost)
	{
		return (int) (initialCost * System.Math.Pow (costMul, attributeLevel));
	}
}
