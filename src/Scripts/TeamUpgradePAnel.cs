/*
 * Runs the team store, where coins buy air strikes, medic kits, magnet strength and squad speed,
 * all counted in PreferenceManager. Start calls loadDetails, which shows the saved counts and
 * scales the magnet and squad speed prices by 1.08 per level already bought. Each buy handler
 * checks the coin balance, updates the saved count and the label, deducts coins through StoreMain,
 * and raises its price only for the magnet and squad speed items. When coins are short, the
 * handlers open the in-app purchase screen instead.
 */
using UnityEngine;
using drarifen.gameControl;

public class TeamUpgradePAnel : MonoBehaviour {

	private const float CostMul = 1.08f;
	public tk2dUIItem BuyMagnitBtn;
	public tk2dUIItem BuyAirStrikeBtn;
	public tk2dUIItem BuyMedicBtn;
	public tk2dUIItem BuySquadeSpeedBtn;
	public StoreMain mainStore;
	public TextMesh AirStrikeCount;
	public TextMesh medicCount;
	public TextMesh MagnetValue;
	public TextMesh squadeSpeedValue;
	public TextMesh squadeSpreadValue;
	/// <summary>
	/// In the inspector MagnetCost and SquadSpeedCost hold base prices; after loadDetails they hold
	/// the current price. AirStrikeCost and MediKitCost stay flat.
	/// </summary>
	public int MagnetCost;
	public int SquadSpeedCost;
	public int AirStrikeCost;
	public int MediKitCost;
	public TextMesh AirStrikeCostText;
	public TextMesh MedicCostText;
	public TextMesh SquadeSpeedCostText;
	public TextMesh MagnetCostText;
	
	public static event System.Action OnTutorialAirstrikePressed;

	private void Start () {
		loadDetails ();
	}

	public void OnEnable()
	{
		BuyMagnitBtn.OnClick += onBuyMagnitBtnClicked;
		BuyAirStrikeBtn.OnClick += onBuyAirStrikeBtnClicked;
		BuyMedicBtn.OnClick += onBuyMedicBtnClicked;
		BuySquadeSpeedBtn.OnClick += onBuySquadeSpeedBtnClicked;
	}

	public void OnDisable()
	{
		BuyMagnitBtn.OnClick -= onBuyMagnitBtnClicked;
		BuyAirStrikeBtn.OnClick -= onBuyAirStrikeBtnClicked;
		BuyMedicBtn.OnClick -= onBuyMedicBtnClicked;
		BuySquadeSpeedBtn.OnClick -= onBuySquadeSpeedBtnClicked;
	}

	private void loadDetails () {
		AirStrikeCount.text = PreferenceManager.getAirstrikeCount ().ToString ();
		squadeSpeedValue.text = PreferenceManager.getSquadSpeed ().ToString ();
		medicCount.text = PreferenceManager.getMedicSupport ().ToString ();
		MagnetValue.text = PreferenceManager.getMegnitValue ().ToString ();
		// A base of 50 with magnet value 2 becomes (int)(50 * 1.08^2) = 58. The rescale overwrites
		// the field, so it may run only once, as it does from Start.
		MagnetCost = getUpdatedCost(PreferenceManager.getMegnitValue(), MagnetCost);
		SquadSpeedCost = getUpdatedCost(PreferenceManager.getSquadSpeed(), SquadSpeedCost);
		AirStrikeCostText.text = AirStrikeCost.ToString ();
		MagnetCostText.text = MagnetCost.ToString ();
		SquadeSpeedCostText.text = SquadSpeedCost.ToString ();
		MedicCostText.text = MediKitCost.ToString ();
	}

	private void Update () 
	{

	}

	public void onBuyMagnitBtnClicked()
	{
		if (PreferenceManager.getCoins () >= MagnetCost) {
			PreferenceManager.IncrementMegnitValue();
			PreferenceManager.addCoins (-MagnetCost);
			mainStore.updateCoinsValue ();
			MagnetValue.text = PreferenceManager.getMegnitValue ().ToString ();
			MagnetCost = (int)(MagnetCost * CostMul);
			MagnetCostText.text = MagnetCost.ToString();
		}else{
			mainStore.onInAppbtn ();
		}
	}

	public void onBuyAirStrikeBtnClicked()
	{
		if (PreferenceManager.getCoins () >= AirStrikeCost) {
			PreferenceManager.addAirstrike(1);
			AirStrikeCount.text = PreferenceManager.getAirstrikeCount ().ToString ();
			PreferenceManager.addCoins (-AirStrikeCost);
			mainStore.updateCoinsValue ();
			// The air strike tutorial event fires only after a successful purchase while the store
			// tutorial is unshown.
			if(!PreferenceManager.getStoreTutorialShown() && OnTutorialAirstrikePressed != null)
			{
				Debug.Log("pressed");
				OnTutorialAirstrikePressed();
			}
		}else{
			mainStore.onInAppbtn ();
		}
	}

	public void onBuyMedicBtnClicked()
	{
		if (PreferenceManager.getCoins () >= MediKitCost) {
			PreferenceManager.addMedicSupport();
			medicCount.text = PreferenceManager.getMedicSupport ().ToString ();
			PreferenceManager.addCoins (-MediKitCost);
			mainStore.updateCoinsValue ();
		}else{
			mainStore.onInAppbtn ();
		}
	}

	public void onBuySquadeSpeedBtnClicked()
	{
		if (PreferenceManager.getCoins () >= SquadSpeedCost) {
			PreferenceManager.addSquadSpeed(1);
			squadeSpeedValue.text = PreferenceManager.getSquadSpeed ().ToString ();
			PreferenceManager.addCoins (-SquadSpeedCost);
			mainStore.updateCoinsValue ();
			SquadSpeedCost = (int)(SquadSpeedCost * CostMul);
			SquadeSpeedCostText.text = SquadSpeedCost.ToString();
		}else{
			mainStore.onInAppbtn ();
		}
	}

	/// <summary>
	/// Adds one to the saved squad spread and shows the new value; no coins are checked or
	/// deducted.
	/// </summary>
	public void onBuySquadeSpreadBtnClicked()
	{
		PreferenceManager.addSquadSpread(1);
		squadeSpreadValue.text = PreferenceManager.getSquadSpread().ToString();
	}
	
	int getUpdatedCost(int attributeLevel, int initialCost)
	{
		return (int) (initialCost * System.Math.Pow (CostMul, attributeLevel));
	}
}
