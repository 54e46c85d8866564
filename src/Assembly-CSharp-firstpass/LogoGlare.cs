/*
 * Pulses a sprite between its full colour and a darker grey by writing one value into all three
 * RGB channels. The alpha read in Start is kept.
 */
using UnityEngine;

public class LogoGlare : MonoBehaviour {

	public float speed = 1f;
	[Range(0f, 1f)]public float limit = 0.5f;

	private SpriteRenderer spr;
	private Color clr;

	private float clrVal = 1f;
	private float offset = -1f;

	void Start () {
		spr = GetComponent<SpriteRenderer>();
		clr = spr.color;
	}
	
	// Update is called once per frame
	void Update () {

		// Bounds are checked before stepping, so the value overshoots by one frame's step before
		// it turns around.
		if(clrVal > 1) {
			clrVal = 1f;
			offset = -1f;
	
		}else if(clrVal < limit) {
			clrVal = limit;
			offset = 1f;

		}

		clrVal += Time.deltaTime * speed * offset;

		clr.r = clrVal;
		clr.g = clrVal;
		clr.b = clrVal;

		spr.color = clr;

	}
}
