/*
 * Places one aim-guide dot along its parent's local y axis, offset by Phase and advanced by
 * Cannon.AimTime so the dots scroll, mirrors it back inside x = ±4.6 and hides it beyond set
 * distances. While bEnabled is false it is parked off-screen and hidden.
 */
using UnityEngine;

public class AimHelper : MonoBehaviour {
	public bool bFree = false;
	private float Phase;
	private int rb;
	public int RB {
		get { return rb; }
		set {
			rb = value;
			// Spreads dots evenly over a 48-unit cycle: with 4 helpers on screen, RB = 1 gives
			// Phase 12 and RB = 3 gives 36.
			Phase = 48f * rb / Cannon.HelpersOnScreen;
		}
	} 
	private float XLimitLeft = -4.6f;
	private float XLimitRight = 4.6f;
	
	private float posX;
	private float posY;
	public SpriteRenderer spr;
	private Vector3 hidePos = new Vector3(-1000, -1000, 0);

	// Update is called once per frame
	void Update () {
		if(bEnabled && !Game.bLaserAimHelper){
			posX = 0;
			if(!Game.bLaserAimHelper){ // Rainbow Aim Helper
				// Rainbow mode scales Phase by 1.5 over a 72-unit cycle, keeping the same relative
				// spacing as the 48-unit laser cycle.
				posY = Phase*1.5f + Cannon.AimTime;
				if(posY > 72f){
					posY = posY - 72f;
				}
			} else { // Laser Aim Helper
				posY = Phase + Cannon.AimTime;
				if(posY > 48f){
					posY = posY - 48f;
				}
			}
			base.transform.localPosition = new Vector3(posX, posY, 0);
			// -9.2 - x reflects about the wall at -4.6 (x = -5 becomes -4.2) and 9.2 - x about
			// 4.6; the loop repeats until x is inside, and is skipped while Helpers.bActivatedFB
			// is set.
			while((base.transform.position.x < XLimitLeft || base.transform.position.x > XLimitRight) && !Helpers.bActivatedFB){
				if(Helpers.bActivatedFB){
					break;
				}
				if (base.transform.position.x < XLimitLeft && !Helpers.bActivatedFB) {
					base.transform.position = new Vector3 (-9.2f - base.transform.position.x, base.transform.position.y, base.transform.position.z);
				}
				if (base.transform.position.x > XLimitRight && !Helpers.bActivatedFB) {
					base.transform.position = new Vector3 (9.2f - base.transform.position.x, base.transform.position.y, base.transform.position.z);
				}
			}
			if(base.transform.position.y > Cannon.DistHLP || posY > 8f){
				spr.enabled = false;
			}
			else{
				spr.enabled = true;
			}
		}
		else if(bEnabled && Game.bLaserAimHelper){
			posX = 0;
			posY = Phase + Cannon.AimTime;
			if(posY > 48f){
				posY = posY - 48f;
			}
			base.transform.localPosition = new Vector3(posX, posY, 0);
			while((base.transform.position.x < XLimitLeft || base.transform.position.x > XLimitRight) && !Helpers.bActivatedFB){
				if (base.transform.position.x < XLimitLeft) {
					base.transform.position = new Vector3 (-9.2f - base.transform.position.x, base.transform.position.y, base.transform.position.z);
				}
				if (base.transform.position.x > XLimitRight) {
					base.transform.position = new Vector3 (9.2f - base.transform.position.x, base.transform.position.y, base.transform.position.z);
				}
			}
			if(base.transform.position.y > Cannon.DistHLP || base.transform.position.y > 9.3f){
				spr.enabled = false;
			}
			else{
				spr.enabled = true;
			}
		}
		else{
			base.transform.position = hidePos;
			spr.enabled = false;
		}
	}
	public static bool bEnabled = false;
}
