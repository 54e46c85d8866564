/*
 * Holds the game's sound effects as audio sources set in the Inspector, one field per sound, and
 * picks one of five soldier-collected clips at random whenever that property is read.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public AudioSource soldierCollected1;
	public AudioSource soldierCollected2;
	public AudioSource soldierCollected3;
	public AudioSource soldierCollected4;
	public AudioSource soldierCollected5;
	public AudioSource soldierCollected{
		get{
			// Random.Range with int arguments excludes the upper bound, so this yields 1 to 99 and
			// the remainder is 0 to 4, e.g. 37 % 5 = 2 gives soldierCollected2; remainder 0 occurs
			// 19 times against 20 for each other, so soldierCollected5 is picked slightly less
			// often.
			int rdm = Random.Range(1,100) % 5;
			switch(rdm)
			{
			case 1: return  soldierCollected1;
			case 2: return  soldierCollected2;
			case 3: return  soldierCollected3;
			case 4: return  soldierCollected4;
			case 0: return  soldierCollected5;
			default: return soldierCollected1;
			}
		}
		}
	public AudioSource mgFire;
	public AudioSource pistolFire;
	public AudioSource pistolFireEnemy;
	public AudioSource smgRifleFire;
	public AudioSource shotgunUserFire;
	public AudioSource shotgunEnemyFire;
	public AudioSource flameSoundEnemy;
	public AudioSource flameSoundUser;
	public AudioSource sniperUser;
	public AudioSource sniperEnemy;
	public AudioSource rpgUser;
	public AudioSource rpgEnemy;
	public AudioSource coinSound;
	public AudioSource unitSpawn;
	public AudioSource levelFail;
	public AudioSource levelComplete;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
