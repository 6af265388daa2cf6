/*
 * Moves a fireball at constant speed along the cannon's aim from ShootBall until it passes
 * Game.YLimitTop + 2, then UnistiOdmah ends the turn and destroys it. One physics step after
 * launch, two parallel raycasts decide which Game.Pozicije colliders stay enabled. Trigger
 * contacts destroy ordinary bubbles and activate TNT bubbles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BFireball : MonoBehaviour {
	public float pomX;
	public float pomY;
	private float compX;
	private float compY;
	private float YLimitTop;
	
	private Vector2 pos2d;
	private Quaternion shootRot;
	private Transform BubbleCannon;
	private Vector3 pom;
	public bool bMove = false;
	private Transform CopyLocalPos;
	public bool bBack = false;
	public bool bIspitan = false;
	public bool bIzolovan = false;
	public bool bPet = false;
	public bool bHitT = false;

	public int bonusHits = 0;
	public Transform bonusHitsSp;
	
	private Vector2 BDir;
	private Vector2 v1;
	private Vector2 v3;
	private float distRC = 0.25f;
	private float bubbleSpeed = 15f;
	
	private Game game;
	
	public ParticleSystem psFB;
	public ParticleSystem psFBFlames;
	public ParticleSystem psFBBack2;
	
	// Use this for initialization
	void Start () {
		game = Camera.main.GetComponent<Game>();
		BubbleCannon = GameObject.Find("BubbleCannon").transform;
		YLimitTop = Game.YLimitTop;
		psFB.GetComponent<Renderer>().sortingOrder = 17;
		psFBBack2.GetComponent<Renderer>().sortingOrder = 17;
		psFBFlames.GetComponent<Renderer>().sortingOrder = 30;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		YLimitTop = Game.YLimitTop;
		base.transform.rotation = Quaternion.identity;
		if(bMove){
			base.transform.position += new Vector3(pomX, pomY, 0) * Time.fixedDeltaTime;
			if(base.transform.position.y > YLimitTop + 2){
				// Unisti kuglicu
				UnistiOdmah();
			}
		}
	}

	private void UnistiOdmah(){
		// Stops at once: the destroy waits for the frame's end, and no later step ends the shot again.
		bMove = false;
		// Islands are tested and GameTimer.bWaitShoot cleared only if TestEndGame returns false;
		// TestMove and re-enabling the cannon run either way.
		if(!game.TestEndGame()){
			game.TestIslands();
			GameTimer.bWaitShoot = false;
		}
		game.TestMove();
		Cannon.bEnabled = true;
		Destroy(this.gameObject);
	}
	
	public void ShootBall(){
		game.AUDIO.PlaySound("fire_booster");
		Game.Spojeno.Clear();
		shootRot = BubbleCannon.transform.rotation;
		// At rotation z = 30°, pomY = 15·cos30 ≈ 13 and pomX = -15·sin30 = -7.5, so positive
		// angles fire up and to the left.
		pomY = bubbleSpeed * Mathf.Cos(shootRot.eulerAngles.z * Mathf.Deg2Rad);
		pomX = bubbleSpeed * -Mathf.Sin(shootRot.eulerAngles.z * Mathf.Deg2Rad);
		bMove = true;
		YLimitTop = Game.YLimitTop;
		StartCoroutine("WFFU");
	}

	IEnumerator WFFU(){
		yield return new WaitForFixedUpdate();
		FindCoalisionBubbles2();
	}

	private void FindCoalisionBubbles2(){
		if(this.transform.tag == "shootB"){
			compX = pomX/bubbleSpeed;
			compY = pomY/bubbleSpeed;
			pos2d = new Vector2(this.transform.position.x, this.transform.position.y);
			BDir = new Vector2(pomX, pomY);
			int imax = Game.Pozicije.Count;
			// Only the first (LastRow-14)·NRadius·2 entries are enabled for the casts; e.g.
			// LastRow 20 and NRadius 5 give 60.
			int slMax = (Game.LastRow-14) * Game.NRadius * 2;
			if(slMax < imax){
				imax = slMax;
			}
			for (int i = 0; i < imax; i++) {
				Game.Pozicije[i].enabled = true;
			}
			
			// Lets the casts hit trigger colliders too.
			Physics2D.queriesHitTriggers = true;
			// v1 and v3 lie distRC = 0.25 on either side of the centre, perpendicular to the unit
			// direction (compX, compY), so the rays cover a band 0.5 wide.
			v1 = pos2d + new Vector2(-distRC*compY, distRC*compX);
			v3 = pos2d + new Vector2(distRC*compY, -distRC*compX);
			RaycastHit2D[] hits = Physics2D.RaycastAll(v1, BDir, 50, 1 << LayerMask.NameToLayer("Bubbles"));
			RaycastHit2D[] hits3 = Physics2D.RaycastAll(v3, BDir, 50, 1 << LayerMask.NameToLayer("Bubbles"));
			// Every position collider is then switched off and only those either ray hit are
			// switched back on.
			foreach (Collider2D ec in Game.Pozicije) {
				ec.enabled = false;
			}
			foreach (RaycastHit2D rch in hits) {
				if(Game.Pozicije.Contains(rch.transform.GetComponent<Collider2D>())){
					rch.transform.GetComponent<Collider2D>().enabled = true;
				}
			}
			foreach (RaycastHit2D rch in hits3) {
				if(Game.Pozicije.Contains(rch.transform.GetComponent<Collider2D>())){
					rch.transform.GetComponent<Collider2D>().enabled = true;
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other){
		if(this.transform.tag == "shootB" && other.gameObject.tag == "bubble"){
			Bubble2 b = other.transform.GetComponent<Bubble2>();
			if(!b.bPet && !b.bBOSS && !b.bTNT){
				if(b.Red == 0){
					game.AUDIO.PlaySound("particle_goal");
				}
				// In ROTATION levels destroyed bubbles are also collected in Game.Spojeno, which
				// ShootBall empties at launch.
				if(Game.TipNivoa == "ROTATION"){
					Game.Spojeno.Add(b);
				}
				b.Unisti();
			}
			else if(b.bTNT){
				b.AktivirajTNT(b);
			}
		}
	}
}
