/*
 * Holds unit flags, player type and upgrade fields, and derives three chained upgrade prices from
 * unitUnlockCost; with the default 5000, type1 costs 20, type2 25 and type3 31 after truncation.
 */
using UnityEngine;

public class UnitBase : MonoBehaviour
{
	private const float Type1Mul=0.004f; 
	private const float Type2Mul=1.25f; 
	private const float Type3Mul=1.25f; 
		
	public bool isFollowing;
	public bool isLeader;
	public GC.Player type;

	public GC.PlayerUpgrade type1;
	public GC.PlayerUpgrade type2;
	public GC.PlayerUpgrade type3;
	public int UnlockLevel;

    public int unitUnlockCost = 5000;

	public int type1UpgradeCost(){
		return (int)(unitUnlockCost*Type1Mul);
	}

	public int type2UpgradeCost(){
		return (int)(type1UpgradeCost()*Type2Mul);
	}

	public int type3UpgradeCost(){
		return (int)(type2UpgradeCost()*Type3Mul);
	}
}
