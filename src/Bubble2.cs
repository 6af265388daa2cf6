/*
 * Drives one bubble of a six-neighbour grid, both while it flies as a shot and after it rests in a
 * grid slot. ShootBall sets a velocity from the cannon angle. FixedUpdate then moves the shot and
 * bounces it off the walls, while FindCoalisionBubbles leaves only the slot triggers along its
 * path enabled and OnTriggerEnter2D/OnTriggerExit2D keep the touched slots in pozPl. On contact,
 * Sudar or Sudar2 picks a slot, parents the bubble to it and links it into Susedi through
 * PopuniSusede. It then fills the shared Game.Spojeno list through ProveriDoubleHitBubble,
 * ProveriTNT and PovezaniSusedi, in that order, and pops the group with AnimBurst if it holds more
 * than two bubbles. Objects are found by name: slots are "P" plus four digits and attached bubbles
 * carry the same digits without the "P", so neighbour lookups are arithmetic on that number, kept
 * in step with Game's statics raspored, Spojeno and rNorm.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Bubble2 : MonoBehaviour {
	/// <summary>
	/// Read and cleared by ProveriDoubleHitBubble; while it is false, a landing shot leaves
	/// double-hit neighbours untouched.
	/// </summary>
	public static bool bTestDoubleHitBubble=false;
	public int Kolona;
	/// <summary>
	/// Local offset the bubble eases toward in FixedUpdate; a non-zero value is a temporary nudge
	/// that is reset to zero once reached, so the bubble then eases back to its slot centre.
	/// </summary>
	public Vector3 Pozicija=Vector3.zero;
	/// <summary>
	/// Kept symmetric: PopuniSusede adds each link on both sides and IzbaciIzListeSuseda removes it
	/// on both sides.
	/// </summary>
	public List<Bubble2> Susedi=new List<Bubble2>();
	/// <summary>
	/// Colour index; PovezaniSusedi follows only neighbours with an equal value, and
	/// SetDoubleHitBubble overwrites it.
	/// </summary>
	public int PrefNo;
	/// <summary>
	/// -1 means not yet derived; PopuniSusede sets 0 for a neighbourless bubble in the FirstRowRB
	/// range and otherwise takes it from the first neighbour found, and ProveriTNT collects every
	/// bubble sharing the TNT's value.
	/// </summary>
	public int Red=-1;
	/// <summary>
	/// Number parsed from the bubble's name by PopuniSusede; ProveriSusede overwrites it with the
	/// number it checks.
	/// </summary>
	public int RB;

	/// <summary>
	/// Flight direction as a unit vector: pomX and pomY have magnitude bubbleSpeed, so dividing by
	/// it normalises them.
	/// </summary>
	float compX;
	float compY;
	public float pomX;
	public float pomY;
	/// <summary>
	/// Sideways offset of each of the two path rays from the shot's centre line.
	/// </summary>
	float distRC=0.25f;
	private float bubbleSpeed=15f;
	/// <summary>
	/// Crossing a side limit mirrors x back inside, e.g. x = -4.7 becomes 2*(-4.6) - (-4.7) = -4.5.
	/// </summary>
	float XLimitLeft=-4.6f;
	float XLimitRight=4.6f;
	float YLimitBottom=-2.84f;
	float YLimitTop;
	/// <summary>
	/// Lerp parameter for easing toward Pozicija; any value from 1.1 up counts as settled, and 2 is
	/// that idle state.
	/// </summary>
	public float fMoveToPos=2f;

	Vector2 pos2d;
	Vector2 BDir;
	Vector2 v1;
	Vector2 v3;
	Quaternion shootRot;
	Transform BubbleCannon;
	Vector3 pom;
	public bool bMove;
	Transform CopyLocalPos;
	public Transform CopyPosTr;
	bool bMoveWave;
	/// <summary>
	/// Slots the flying shot currently overlaps, keyed by slot name; Sudar chooses among them and
	/// PopuniNajblizePoz replaces the whole set.
	/// </summary>
	Dictionary<string,Transform> pozPl=new Dictionary<string, Transform>();
	/// <summary>
	/// Set after a ROTATION-level bounce off the top; from then on touching the cannon destroys the
	/// shot.
	/// </summary>
	public bool bBack;
	/// <summary>
	/// Counted per fixed step in ROTATION flight; starting at 0.2 the first re-cast comes after 5
	/// steps (5.2 &gt; 5), later ones every 6 steps from 0.
	/// </summary>
	float timeTestRot=0.2f;
	public bool bIspitan;
	/// <summary>
	/// Together with bPet and bBOSS, makes FixedUpdate skip all flight logic and only destroy the
	/// bubble once it falls below y = -13.
	/// </summary>
	public bool bIzolovan;
	public bool bPet;
	public bool bTNT;
	public bool bBOSS;
	public bool bStone;
	public bool bDoubleHitBubble;
	/// <summary>
	/// Enables FixedUpdate's out-of-bounds checks for a resting bubble; Start clears it in some
	/// cases and Sudar or Sudar2 set it again on landing.
	/// </summary>
	bool bTestDest=true;
	bool _bUpravoZamenjenaBoja=false;
	/// <summary>
	/// Limits FindCoalisionBubbles2 to one run per shot.
	/// </summary>
	bool bTestOverLimit;
    public bool bTNTExplosion = false;
	public int hitCount;//koliko puta je pogodjena
	public int doubleHitColorNo;//koja boja ostaje posle pogodaka

    public GameObject BubleBurstPref;
    public int bonusHits;
    public Transform bonusHitsSp;


    /// <summary>
    /// Set when destruction starts, so the fall check and the delayed ADDB loss check do not act on
    /// this bubble again.
    /// </summary>
    bool bUnisten = false;

	Color[] DoubleHitColors=
	{
		new Color(0.2f,0.9f,0f,1f),//zelena
		new Color(0.0f,0.6f,0.85f,1f),//plava
		new Color(1f,0.0f,0.8f,1f),//roze
		new Color(1f,0.2f,0f,1f),//crvena
		new Color(1f,0.7f,0f,1f)//zuta
	};

	/// <summary>
	/// A true value lasts only to the end of the current frame via ResetChangedColorFlag;
	/// PovezaniSusedi reads it to keep a just-recoloured double-hit bubble out of that frame's
	/// match.
	/// </summary>
	bool bUpravoZamenjenaBoja
	{
		set
		{
			if(value)
			{
				_bUpravoZamenjenaBoja=true;
				StartCoroutine("ResetChangedColorFlag");
			}
			else
			{
				_bUpravoZamenjenaBoja=false;
			}
		}
		get
		{
			return _bUpravoZamenjenaBoja;
		}
	}

	private Game game;
    private Score score;

    /// <summary>
    /// Caches Game, Score and the cannon transform, and copies the vertical limits from Game.
    /// </summary>
    void Start () {
		game=Camera.main.GetComponent<Game>();
        score = Camera.main.GetComponent<Score>();
		BubbleCannon=GameObject.Find("BubbleCannon").transform;
		YLimitTop=Game.YLimitTop;
		YLimitBottom=Game.YLimitBottom;
		// A bubble named BULLET, and every bubble on NORMAL, TIME or PET levels, starts with
		// out-of-bounds checks off.
		if(transform.name=="BULLET")
		{
			bTestDest=false;
		}
		if(Game.TipNivoa=="NORMAL" || Game.TipNivoa=="TIME" || Game.TipNivoa=="PET")
		{
			bTestDest=false;
		}
	}

	/// <summary>
	/// Gives a bubble that crossed the bottom limit on an ADDB level half a second to be popped or
	/// marked isolated; if neither happened the game is lost.
	/// </summary>
	IEnumerator WaitForTestBottomLimit()
	{
		yield return new WaitForSeconds(0.5f);
		if(!bUnisten)
		{
			if(!bIzolovan)
			{
				Camera.main.SendMessage("ShowLostGameMenuEnd");
				Game.bEndGame=true;
				MainChar.NewState=MainChar.CharacterState.Sad;
			}
		}
	}

	/// <summary>
	/// YLimitTop is re-read every step. A flying shot (bMove) moves, bounces and lands here; a
	/// resting bubble runs bounds checks and eases its local position toward Pozicija.
	/// </summary>
	void FixedUpdate () {
		YLimitTop=Game.YLimitTop;
		if(bIzolovan || bPet || bBOSS)
		{
			if(transform.position.y<-13f && !bUnisten)
			{
				Unisti();
			}
			return;
		}

		if(bMove)
		{
			Debug.DrawLine(pos2d+new Vector2(-distRC*compY,distRC*compX), pos2d+new Vector2(-distRC*compY,distRC*compX)+BDir,Color.red);
			Debug.DrawLine(pos2d+new Vector2(distRC*compY,-distRC*compX), pos2d+new Vector2(distRC*compY,-distRC*compX)+BDir,Color.red);
			// pomX and pomY are per-second velocities, scaled by the fixed step.
			transform.position+=new Vector3(pomX,pomY,0f)*Time.fixedDeltaTime;
            if(transform.position.x<XLimitLeft)
			{
				transform.position=new Vector3(2*XLimitLeft-transform.position.x,transform.position.y,transform.position.z);
				pomX*=-1;
				// The path changed with the bounce, so the slot triggers along the new path are
				// selected again.
				FindCoalisionBubbles();
				game.AUDIO.PlaySound("bubble_bounce");
			}
			if(transform.position.x>XLimitRight)
			{
				transform.position=new Vector3(2*XLimitRight-transform.position.x,transform.position.y,transform.position.z);
				pomX*=-1;
				FindCoalisionBubbles();
				game.AUDIO.PlaySound("bubble_bounce");
			}
			// Once per shot above y = 11 on non-ROTATION levels, a wider band of slots from index
			// 0 is enabled by FindCoalisionBubbles2.
			if(transform.position.y>11f && !(Game.TipNivoa=="ROTATION") && !bTestOverLimit)
			{
				FindCoalisionBubbles2();
			}
			// At the top, ROTATION levels reflect y and flip pomY like a wall; other levels mirror
			// the position back under the limit and force a landing.
			if(transform.position.y>YLimitTop)
			{
				if(Game.TipNivoa=="ROTATION")//odbija
				{
					transform.position=new Vector3(transform.position.x,2*YLimitTop-transform.position.y,transform.position.z);
					pomY*=-1;
					bBack=true;
					FindCoalisionBubbles();
					game.AUDIO.PlaySound("bubble_bounce");
				}
				else
				{
					transform.position=new Vector3(transform.position.x,2*YLimitTop-transform.position.y,transform.position.z);
					if(!(Game.TipNivoa=="ADDB"))
					{
						// Rebuilds pozPl by name search so Sudar has candidates even if no slot
						// trigger was entered.
						PronadjiPozicijuUSlucajuGreske();
						Sudar();
					}
					else
                    {
                        // With no touched bubble, Sudar2 lands on the nearest empty slot of the
                        // FirstRowRB range.
                        Sudar2(null);
					}
				}
			}
			else if(Game.TipNivoa=="ROTATION")
			{
				// Advances by 1 per fixed step, not by elapsed time.
				timeTestRot++;
				if(timeTestRot>5)//normalno je 5
				{
					FindCoalisionBubbles();
					timeTestRot=0;
				}
			}
		}
		else
		{
			// On ROTATION levels a resting bubble pushed past any limit is destroyed and islands
			// are re-tested, and checking stops after the first such hit.
			if(bTestDest)
			{
				if(transform.position.x<XLimitLeft)
				{
					if(Game.TipNivoa=="ROTATION")
					{
						Unisti();
						bTestDest=false;
						Game.TestIslandsR();
					}
				}
				else if(transform.position.x>XLimitRight)
				{
					if(Game.TipNivoa=="ROTATION")
					{
						Unisti();
						bTestDest=false;
						Game.TestIslandsR();
					}
				}
				else if(transform.position.y>YLimitTop)
				{
					if(Game.TipNivoa=="ROTATION")
					{
						Unisti();
						bTestDest=false;
						Game.TestIslandsR();
					}
				}
				else if(transform.position.y<YLimitBottom)
				{
					if(Game.TipNivoa=="ROTATION")
					{
						Unisti();
						bTestDest=false;
						Game.TestIslandsR();
						StartCoroutine("CShowWallBottomImg");
					}
					else if(Game.TipNivoa=="ADDB")
					{
						// On ADDB levels the loss is decided only after the delay in
						// WaitForTestBottomLimit.
						StartCoroutine(WaitForTestBottomLimit());
					}
					else
					{
						bTestDest=false;
					}
				}
			}

			// The parameter grows by 5 per second when returning to the slot centre and by 20 per
			// second for a nudge; with a fixedDeltaTime of 0.02 the return passes 1.1 after about
			// 11 steps. Lerp clamps the parameter at 1, so the bubble sits exactly on the target
			// before the settled branch runs.
			if(fMoveToPos<1.1f)
			{
				if(Pozicija==Vector3.zero)
				{
					fMoveToPos+=Time.fixedDeltaTime*5f;
				}
				else
				{
					fMoveToPos+=Time.fixedDeltaTime*20f;
				}
				transform.localPosition=Vector3.Lerp(transform.localPosition,Pozicija,fMoveToPos);
			}
			else
			{
				// Once settled, a nudge turns into a return by zeroing Pozicija and restarting the
				// parameter; a bubble with CopyPosTr, set by AnimBurst when it pops, follows that
				// transform's world position instead.
				bMoveWave=false;
				if(Pozicija!=Vector3.zero && CopyPosTr==null)
				{
					if(transform.name!="BULLET" && transform.parent!=null)
					{
						Pozicija=Vector3.zero;
						fMoveToPos=0;
					}
				}
				else if(CopyPosTr!=null)
				{
					transform.position=CopyPosTr.position;
				}
			}
		}
	}

	/// <summary>
	/// Flashes the WallBottomImg sprite for 0.3 s of real time, unaffected by Time.timeScale.
	/// </summary>
	IEnumerator CShowWallBottomImg()
	{
		SpriteRenderer spr=GameObject.Find("WallBottomImg").GetComponent<SpriteRenderer>();
		spr.enabled=true;
		yield return new WaitForSecondsRealtime(0.3f);
		spr.enabled=false;
	}

	/// <summary>
	/// Takes the bubble out of the grid at once (raspored entry, neighbour links, Red) and leaves
	/// the visual fade to AnimBurst, so later match and island checks already see it gone.
	/// </summary>
	public void Unisti()
	{
        bUnisten = true;
        Red = -1;
		if (Game.raspored.ContainsKey (transform.name)) {
			Game.raspored.Remove (transform.name);
		}

        IzbaciIzListeSuseda(this);
        StartCoroutine(AnimBurst(gameObject, null));
    }

    /// <summary>
    /// Same grid removal as Unisti, but the object is destroyed with no burst animation.
    /// </summary>
    public void UnistiOdmah()
    {
        bUnisten = true;
        if (Game.raspored.ContainsKey(transform.name))
        {
            Game.raspored.Remove(transform.name);
        }
        IzbaciIzListeSuseda(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Fades and destroys go while keeping it where its slot was: after one frame it drops the
    /// "name;" entry from rNorm, attaches a burst effect showing sH, unparents go and points its
    /// CopyPosTr at the old slot. Alpha falls from 1 to 0 over 16 fixed steps (i = 0..15, alpha =
    /// (15-i)/15), and the object is destroyed 0.1 s later. The coroutine runs on this component
    /// even when go is another bubble.
    /// </summary>
    IEnumerator AnimBurst(GameObject go, Sprite sH)
    {
        yield return null;
        go.GetComponent<Bubble2>().bUnisten = true;

        game.AUDIO.PlayPOP();

        // rNorm holds bubble numbers each followed by ";", as appended by Sudar and Sudar2.
        string s1 = (go.name + ";");
        if (Game.rNorm.Contains(s1))
        {
            Game.rNorm = Game.rNorm.Replace(s1, string.Empty);
        }

        GameObject g = Instantiate(BubleBurstPref) as GameObject;

        Bubble2 pomB = go.GetComponent<Bubble2>();
        g.transform.parent = go.transform;
        g.transform.localPosition = Vector3.zero;
        // Unparenting also leaves the old slot childless, so slot searches checking childCount
        // treat it as free.
        pomB.CopyPosTr = go.transform.parent;
        pomB.fMoveToPos = 2f;
        pomB.Pozicija = Vector3.zero;
        go.transform.parent = null;
        SpriteRenderer sp = go.transform.GetComponent<SpriteRenderer>();

        g.transform.FindChild("BBScore").GetComponent<SpriteRenderer>().sprite = sH;

        for (int i = 0; i <= 15; i++)
        {
            if (sp != null)
            {
                sp.color = new Color(1f, 1f, 1f, (15 - i) / 15f);
            }
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(0.1f);
        Destroy(go);

        yield return null;
    }

	/// <summary>
	/// Narrows slot triggers to the shot's path: enables a band of slot colliders, casts two
	/// parallel rays 50 units ahead on the Bubbles layer, disables the slots again and re-enables
	/// only those the rays hit. Only objects tagged shootB do this.
	/// </summary>
	void FindCoalisionBubbles()
	{
		if(transform.tag=="shootB")
		{
			compX=pomX/bubbleSpeed;
			compY=pomY/bubbleSpeed;
			pos2d=new Vector2(transform.position.x,transform.position.y);
			BDir=new Vector2(pomX,pomY);
			// ROTATION enables every slot; ADDB enables none and skips the disable pass below,
			// leaving slot states as they are.
			if(Game.TipNivoa=="ROTATION")
			{
				foreach(Collider2D col1 in Game.Pozicije)
				{
					col1.enabled=true;
				}
			}
			else if(!(Game.TipNivoa=="ADDB"))
			{
				// Index band from (LastRow-16) to (LastRow+10) times NRadius*2; e.g. with LastRow
				// 20 and NRadius 5 that is indices 40 to 299, capped at Pozicije.Count.
				int start=0;
				if(Game.LastRow-16>0)
				{
					start=((Game.LastRow-16)*Game.NRadius*2);
				}
				int end=Game.Pozicije.Count;
				int m=(Game.LastRow+10)*Game.NRadius*2;
				if(m<end)
				{
					end=m;
				}
				for(int i=start;i<end;i++)
				{
					Game.Pozicije[i].enabled=true;
				}
			}
	        // Slot colliders are triggers, which raycasts skip while this setting is false.
	        Physics2D.queriesHitTriggers = true;
			// The offsets are the direction turned by ±90 degrees; for a straight-up shot (compX
			// 0, compY 1) v1 lies 0.25 to the left and v3 0.25 to the right.
			v1 = pos2d+new Vector2(-distRC*compY,distRC*compX);
			v3 = pos2d+new Vector2(distRC*compY,-distRC*compX);
			RaycastHit2D[] cvi1=Physics2D.RaycastAll(v1,BDir,50.0f,1<<LayerMask.NameToLayer("Bubbles"));
			RaycastHit2D[] cvi2=Physics2D.RaycastAll(v3,BDir,50.0f,1<<LayerMask.NameToLayer("Bubbles"));
			if(!(Game.TipNivoa=="ADDB"))
			{
				foreach(Collider2D col1 in Game.Pozicije)
				{
					col1.enabled=false;
				}
			}
			// The rays can also hit resting bubbles on that layer; only hits whose collider is in
			// Pozicije are re-enabled.
			foreach(RaycastHit2D r in cvi1)
			{
				if(Game.Pozicije.Contains(r.transform.GetComponent<Collider2D>()))
				{
					r.transform.GetComponent<Collider2D>().enabled=true;
				}
			}
			foreach(RaycastHit2D r in cvi2)
			{
				if(Game.Pozicije.Contains(r.transform.GetComponent<Collider2D>()))
				{
					r.transform.GetComponent<Collider2D>().enabled=true;
				}
			}
		}
	}
	/// <summary>
	/// Same two-ray selection as FindCoalisionBubbles, but over slot indices from 0 up to
	/// (LastRow-14)*NRadius*2, with no level-type checks, and it sets bTestOverLimit so it runs
	/// once per shot.
	/// </summary>
	void FindCoalisionBubbles2()
	{
		if(transform.tag=="shootB")
		{
			bTestOverLimit=true;
			compX=pomX/bubbleSpeed;
			compY=pomY/bubbleSpeed;
			pos2d=new Vector2(transform.position.x,transform.position.y);
			BDir=new Vector2(pomX,pomY);
			int start=0;
			int end=Game.Pozicije.Count;
			int m=(Game.LastRow-14)*Game.NRadius*2;
			if(m<end)
			{
				end=m;
			}
			for(int i=start;i<end;i++)
			{
				Game.Pozicije[i].enabled=true;
			}

			Physics2D.queriesHitTriggers = true;
			v1 = pos2d+new Vector2(-distRC*compY,distRC*compX);
			v3 = pos2d+new Vector2(distRC*compY,-distRC*compX);
			RaycastHit2D[] cvi1=Physics2D.RaycastAll(v1,BDir,50.0f,1<<LayerMask.NameToLayer("Bubbles"));
			RaycastHit2D[] cvi2=Physics2D.RaycastAll(v3,BDir,50.0f,1<<LayerMask.NameToLayer("Bubbles"));
			foreach(Collider2D col1 in Game.Pozicije)
			{
				col1.enabled=false;
			}
			foreach(RaycastHit2D r in cvi1)
			{
				if(Game.Pozicije.Contains(r.transform.GetComponent<Collider2D>()))
				{
					r.transform.GetComponent<Collider2D>().enabled=true;
				}
			}
			foreach(RaycastHit2D r in cvi2)
			{
				if(Game.Pozicije.Contains(r.transform.GetComponent<Collider2D>()))
				{
					r.transform.GetComponent<Collider2D>().enabled=true;
				}
			}
		}
	}



	/// <summary>
	/// Velocity follows the cannon's z rotation: 0 degrees gives pomY 15 and pomX 0, and 90 degrees
	/// gives pomX -15, to the left. The first path cast happens after the next fixed update in
	/// WFFU.
	/// </summary>
	public void ShootBall()
	{
		BubbleCannon=GameObject.Find("BubbleCannon").transform;
		if(BubbleCannon!=null)
		{
			if(BubbleCannon.transform!=null)
			{
				bTestDest=false;
				shootRot=BubbleCannon.transform.rotation;
				pomY=bubbleSpeed*Mathf.Cos(shootRot.eulerAngles.z*Mathf.Deg2Rad);
				pomX=bubbleSpeed*-Mathf.Sin(shootRot.eulerAngles.z*Mathf.Deg2Rad);
				bMove=true;
				YLimitTop=Game.YLimitTop;
                StartCoroutine("WFFU");
			}
		}
	}

    IEnumerator WFFU()
    {
        yield return new WaitForFixedUpdate();
        FindCoalisionBubbles();
    }

	/// <summary>
	/// For a flying shot, gathers entered slots into pozPl and lands on touching a bubble, pet or
	/// boss; for a bonus-layer object, a cauldron trigger shows its bonus and removes it at once.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if(transform.tag=="shootB")
		{
			if(other.gameObject.tag=="pozicija")
			{
				if(!pozPl.ContainsKey(other.name))
				{
					// A slot beyond |x| 4.9 is replaced by its inward neighbour by number: a
					// left-edge P0042 adds P0043, a right-edge one adds P0041.
					if(other.transform.position.x>-4.9f && other.transform.position.x<4.9f)
					{
						pozPl.Add(other.name,other.transform);
					}
					else
					{
						if(other.transform.position.x<-4.9f)
						{
							// Slot names must be "P" followed by digits, or int.Parse throws.
							int broj1=int.Parse(other.name.Remove(0,1));
							string ime=("P"+(broj1+1).ToString().PadLeft(4,'0'));
							if(!pozPl.ContainsKey(ime))
							{
								pozPl.Add(ime,other.transform.parent.Find(ime));
							}
						}
						else if(other.transform.position.x>4.9f)
						{
							int broj1=int.Parse(other.name.Remove(0,1));
							string ime=("P"+(broj1-1).ToString().PadLeft(4,'0'));
							if(!pozPl.ContainsKey(ime))
							{
								pozPl.Add(ime,other.transform.parent.Find(ime));
							}
						}
					}
				}
			}
			if(other.gameObject.tag=="bubble")
			{
				// Non-ADDB levels choose from pozPl via Sudar, with ROTATION first rebuilding
				// pozPl around the hit bubble; ADDB chooses among the slots around the hit bubble
				// via Sudar2.
				if(!(Game.TipNivoa=="ADDB"))
				{
					if(Game.TipNivoa=="ROTATION")
					{
						if(!pozPl.ContainsKey(other.name))
						{
							PopuniNajblizePoz(other.name);
						}
					}
					Sudar();
				}
				else
				{
					Sudar2(other.transform);
				}
			}
			if(bBack && other.tag=="cannon")
			{
				Destroy(gameObject);
			}
			if(other.gameObject.tag=="pet")
			{
				Sudar();
			}
			if(other.gameObject.tag=="boss")
			{
				Sudar();
			}
		}
		else
		{
			if(gameObject.layer==LayerMask.NameToLayer("Bonus"))
			{
				if(other.transform.tag=="cauldron")
				{
					game.AUDIO.PlaySoundBounce();
					Camera.main.SendMessage("ShowCauldronBonus",other.name);
					UnistiOdmah();
				}
			}
		}
	}

	/// <summary>
	/// Drops exited slots from pozPl, though the direct removal keeps at least one entry; an edge
	/// slot's inward substitute is dropped only if its collider is disabled.
	/// </summary>
	void OnTriggerExit2D(Collider2D other)
	{
		if(transform.tag=="shootB")
		{
			if(other.gameObject.tag=="pozicija")
			{
				if(pozPl.ContainsKey(other.name) && pozPl.Count>1)
				{
					pozPl.Remove(other.name);
				}
				if(other.transform.position.x<-4.9f)
				{
					int broj1=int.Parse(other.name.Remove(0,1));
					string ime=("P"+(broj1+1).ToString().PadLeft(4,'0'));
					if(pozPl.ContainsKey(ime))
					{
						if(!other.transform.parent.Find(ime).GetComponent<CircleCollider2D>().enabled)
						{
							pozPl.Remove(ime);
						}
					}
				}
				else if(other.transform.position.x>4.9f)
				{
					int broj2=int.Parse(other.name.Remove(0,1));
					string ime2=("P"+(broj2-1).ToString().PadLeft(4,'0'));
					if(pozPl.ContainsKey(ime2))
					{
						if(!other.transform.parent.Find(ime2).GetComponent<CircleCollider2D>().enabled)
						{
							pozPl.Remove(ime2);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Bounces bonus objects: off a cauldron with a random sideways push turned toward the centre
	/// when |x| &gt; 4, and off a spider bonus with a weaker upward force, also reporting the
	/// spider to Score.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(gameObject.layer==LayerMask.NameToLayer("Bonus"))
		{
			if(coll.transform.tag=="cauldron")
			{
				game.AUDIO.PlaySoundBounce();
				// Integer Random.Range(-1,1) returns -1 or 0 and Mathf.Sign(0) is 1, so s is -1 or
				// 1.
				float s=Mathf.Sign(Random.Range(-1,1));
				if(transform.position.x<-4f)
				{
					s=1;
				}
				else if(transform.position.x>4f)
				{
					s=-1;
				}
				GetComponent<Rigidbody2D>().AddForce(new Vector2(s*Random.Range(40,110),Random.Range(300,420)));
			}
            else if (coll.transform.tag == "spider_bonus")
            {
                game.AUDIO.PlaySoundBounceSpider();
                float s = Mathf.Sign(Random.Range(-1, 1));
                GetComponent<Rigidbody2D>().AddForce(new Vector2(s * Random.Range(40, 110), Random.Range(160, 230)));
                bonusHitsSp = coll.transform;
                score.ShowSpiderBonus(coll.transform.name);
            }
        }
    }

	/// <summary>
	/// Finds slots near the shot by name alone. It raises i until the slot numbered i*14 + (i+1)/2
	/// + 1 lies below the shot, then raises j from that start until a slot lies to the right, and
	/// passes the number (i-1)*14 + i/2 + j - 1 to PopuniNajblizePoz, which replaces pozPl. After
	/// 300 values of i or 20 of j it returns, leaving pozPl as it was.
	/// </summary>
	void PronadjiPozicijuUSlucajuGreske()
	{
		int poc=14;
		int i=0;
		bool bTest=true;
		string ime=string.Empty;
		GameObject go;
		while(bTest)
		{
			// Integer division runs before CeilToInt: for i = 3 the term is 2, broj4 is 44 and
			// P0045 is checked.
			int broj4=i*poc+Mathf.CeilToInt((i+1)/2);
			ime="P"+(broj4+1).ToString().PadLeft(4,'0');
			go=GameObject.Find(ime);
			if(go!=null)
			{
				if(go.transform.position.y<transform.position.y)
				{
					bTest=false;
					break;
				}
			}
			i++;
			if(i>300)
			{
				return;
			}
		}
		bTest=true;
		int j=0;
		while(bTest)
		{
			int broj4=i*poc+Mathf.CeilToInt((i+1)/2);
			ime="P"+(broj4+j).ToString().PadLeft(4,'0');
			go=GameObject.Find(ime);
			if(go!=null)
			{
				if(go.transform.position.x>transform.position.x)
				{
					bTest=false;
					break;
				}
			}
			j++;
			if(j>20)
			{
				return;
			}
		}
		// For i = 3 and j = 2, broj2 = 2*14 + 1 = 29 and "30" is passed, a bare number as
		// PopuniNajblizePoz expects.
		int broj2=(i-1)*poc+Mathf.CeilToInt(i/2);
		ime=(broj2+j-1).ToString();
		PopuniNajblizePoz(ime);
	}

	/// <summary>
	/// Rebuilds Susedi from the six offsets of the bubble's number, linking both ways. If Red is
	/// still -1 it takes it from the first neighbour found: one more than a neighbour at
	/// -(2*NRadius)-1 or -(2*NRadius), equal for ±1, one less for the two higher offsets. With
	/// NRadius 7, bubble 0050 checks 0035, 0036, 0049, 0051, 0064 and 0065, and a Red of 3 on 0035
	/// gives it 4.
	/// </summary>
	public void PopuniSusede()
	{
		Susedi.Clear();
		GameObject g;
		if(int.TryParse(name,out RB))
		{
			g=GameObject.Find(((RB-(Game.NRadius*2)-1).ToString()).PadLeft(4,'0'));
			if(g!=null)
			{
				// Only parented objects count: resting bubbles are children of slots and AnimBurst
				// unparents popping ones, while slots do not match these names because theirs
				// start with "P".
				if(g.transform.parent!=null)
				{
					Bubble2 b=g.GetComponent<Bubble2>();
					if(!Susedi.Contains(b))
					{
						Susedi.Add(b);
					}
					if(!b.Susedi.Contains(this))
					{
						b.Susedi.Add(this);
					}
					if(Red==-1)
					{
						Red=b.Red+1;
					}
				}
			}
			g=GameObject.Find(((RB-(Game.NRadius*2)).ToString()).PadLeft(4,'0'));
			if(g!=null)
			{
				if(g.transform.parent!=null)
				{
					Bubble2 b=g.GetComponent<Bubble2>();
					if(!Susedi.Contains(b))
					{
						Susedi.Add(b);
					}
					if(!b.Susedi.Contains(this))
					{
						b.Susedi.Add(this);
					}
					if(Red==-1)
					{
						Red=b.Red+1;
					}
				}
			}
			g=GameObject.Find((RB-1).ToString().PadLeft(4,'0'));
			if(g!=null)
			{
				if(g.transform.parent!=null)
				{
					Bubble2 b=g.GetComponent<Bubble2>();
					if(!Susedi.Contains(b))
					{
						Susedi.Add(b);
					}
					if(!b.Susedi.Contains(this))
					{
						b.Susedi.Add(this);
					}
					if(Red==-1)
					{
						Red=b.Red;
					}
				}
			}
			g=GameObject.Find((RB+1).ToString().PadLeft(4,'0'));
			if(g!=null)
			{
				if(g.transform.parent!=null)
				{
					Bubble2 b=g.GetComponent<Bubble2>();
					if(!Susedi.Contains(b))
					{
						Susedi.Add(b);
					}
					if(!b.Susedi.Contains(this))
					{
						b.Susedi.Add(this);
					}
					if(Red==-1)
					{
						Red=b.Red;
					}
				}
			}
			g=GameObject.Find(((RB+(Game.NRadius*2))).ToString().PadLeft(4,'0'));
			if(g!=null)
			{
				if(g.transform.parent!=null)
				{
					Bubble2 b=g.GetComponent<Bubble2>();
					if(!Susedi.Contains(b))
					{
						Susedi.Add(b);
					}
					if(!b.Susedi.Contains(this))
					{
						b.Susedi.Add(this);
					}
					if(Red==-1)
					{
						Red=b.Red-1;
					}
				}
			}
			g=GameObject.Find(((RB+(Game.NRadius*2)+1)).ToString().PadLeft(4,'0'));
			if(g!=null)
			{
				if(g.transform.parent!=null)
				{
					Bubble2 b=g.GetComponent<Bubble2>();
					if(!Susedi.Contains(b))
					{
						Susedi.Add(b);
					}
					if(!b.Susedi.Contains(this))
					{
						b.Susedi.Add(this);
					}
					if(Red==-1)
					{
						Red=b.Red-1;
					}
				}
			}
		}
		// With no neighbours, a bubble numbered in FirstRowRB..FirstRowRB+11 is anchored at Red 0;
		// otherwise the candidate slots are logged.
		if(Susedi.Count==0)
		{
			if(Game.FirstRowRB<=RB && (Game.FirstRowRB+11)>=RB)
			{
				Red=0;
			}
			else
			{
				foreach (KeyValuePair<string, Transform> pp1 in pozPl) {
					Debug.Log("+"+pp1.Value.name);
				}
			}
		}
	}

	/// <summary>
	/// Returns false only when none of the six offsets holds a parented bubble and the number is
	/// outside FirstRowRB..FirstRowRB+11, so a bubble placed there would touch nothing. It also
	/// writes the parsed number into RB.
	/// </summary>
	public bool ProveriSusede(string _name)
	{
		int brojac=0;
        if (int.TryParse(_name, out RB))
        {
			GameObject g;
			g=GameObject.Find(((RB-(Game.NRadius*2)-1).ToString()).PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				brojac++;
			}
			g=GameObject.Find(((RB-(Game.NRadius*2)).ToString()).PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				brojac++;
			}
			g=GameObject.Find((RB-1).ToString().PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				brojac++;
			}
			g=GameObject.Find((RB+1).ToString().PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				brojac++;
			}
			g=GameObject.Find(((RB+(Game.NRadius*2))).ToString().PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				brojac++;
			}
			g=GameObject.Find(((RB+(Game.NRadius*2)+1)).ToString().PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				brojac++;
			}
		}
		if(brojac==0)
		{
			if(Game.FirstRowRB<=RB && (Game.FirstRowRB+11)>=RB)
			{
			}
			else
			{
				foreach (KeyValuePair<string, Transform> pp1 in pozPl) {
					Debug.Log(pp1.Value.name);
				}
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Lands the shot: picks a slot from pozPl, attaches to it, gathers the match group in
	/// Game.Spojeno and either pops it or plays the miss ripple; with no slot found the shot is
	/// destroyed.
	/// </summary>
	public void Sudar()
	{
		Transform centPoint=null;
		// On these level types, notes the nearest empty slot among FirstRowRB..FirstRowRB+10, used
		// only if the bubble ends up with Red 0.
		if(Game.TipNivoa=="BOSS" || Game.TipNivoa=="PET" || Game.TipNivoa=="NORMAL" || Game.TipNivoa=="TIME")
		{
			float d=100000;
			int grMin=Game.FirstRowRB;
			int grMax=(Game.FirstRowRB+11);
			for (int i = grMin; i < grMax; i++) {
				string name="P"+i.ToString().PadLeft(4,'0');
				GameObject go3=GameObject.Find(name);
				if(go3!=null)
				{
                    float dist = Vector2.Distance(transform.position, go3.transform.position);
					if(go3.transform.childCount==0 && dist<d)
					{
						d=dist;
						centPoint=go3.transform;
					}
				}
			}

		}
		bTestDest=true;
		Transform best=null;
		float distance=100000;
		bool bTestUBrzoj=false;//u brzoj
		int okP=0;
		bool bError=false;
		// With no candidates, non-ROTATION levels rebuild pozPl by name search; bError then skips
		// the second fallback, but the main loop below still runs over the rebuilt set.
		if(pozPl.Count==0)
		{
			if(!(Game.TipNivoa=="ROTATION"))
			{
				PronadjiPozicijuUSlucajuGreske();
			}
			bError=true;
		}
		// A candidate must be empty, inside |x| < 4.9 and touching something (ProveriPoziciju >
		// 0). Once a code-2 slot is seen, bTestUBrzoj restricts picks to code 2 and restarts the
		// distance. So slot A (code 1, 0.3 away) followed by slot B (code 2, 0.5 away) gives B.
		foreach(KeyValuePair<string, Transform> pr in pozPl)
		{
			if(pr.Value.childCount==0)
			{
				if(pr.Value.position.x>-4.9f && pr.Value.position.x<4.9f)
				{
					okP=ProveriPoziciju(pr.Key);
					if((!bTestUBrzoj && okP>0) || (bTestUBrzoj && okP>1))
					{
                        float dist = Vector2.Distance(transform.position, pr.Value.position);
                        if (okP == 2 && !bTestUBrzoj)//da li se nalazi na pocetku predstavlja uslov okF>1
						{
							bTestUBrzoj=true;
							distance=100000;
						}
						if(dist<distance)
						{
							best=pr.Value;
							distance=dist;
						}
					}
				}
			}
		}
		// If nothing touches, takes the nearest empty in-bounds slot from pozPl, which may have
		// just been rebuilt.
		if(best==null && !bError)
		{
			if(!(Game.TipNivoa=="ROTATION"))
			{
				PronadjiPozicijuUSlucajuGreske();
			}
			distance=100000;
			foreach(KeyValuePair<string, Transform> pr in pozPl)
			{
				if(pr.Value.position.x>-4.9f && pr.Value.position.x<4.9f)
				{
                    float dist = Vector2.Distance(transform.position, pr.Value.position);
                    if (pr.Value.childCount==0 && dist<distance)
					{
						best=pr.Value;
						distance=dist;
					}
				}
			}
		}
		// A pick outside the top range must have a parented bubble next to it; otherwise the
		// nearest empty slot of a rebuilt set is taken instead.
		if(!bTestUBrzoj && best!=null)
		{
			if(!ProveriSusede(best.name.Remove(0,1)))
			{
				best=null;
				distance=100000;
				if(!(Game.TipNivoa=="ROTATION"))
				{
					PronadjiPozicijuUSlucajuGreske();
				}
				foreach(KeyValuePair<string, Transform> pr in pozPl)
				{
					if(pr.Value.position.x>-4.9f && pr.Value.position.x<4.9f)
					{
                        float dist = Vector2.Distance(transform.position, pr.Value.position);
                        if (pr.Value.childCount==0 && dist<distance)
						{
							best=pr.Value;
							distance=dist;
						}
					}
				}
			}
		}
		if(best!=null)
		{
			// The slot becomes the parent and the bubble takes the slot's number as its name;
			// fMoveToPos starts just below 0 so FixedUpdate eases it onto the slot centre.
			transform.parent=best;
			transform.name=best.name.Remove(0,1);
			bMove=false;
			fMoveToPos=-Time.fixedDeltaTime;
			gameObject.layer=LayerMask.NameToLayer("Bubbles");
			transform.tag="bubble";
			transform.GetComponent<CircleCollider2D>().radius=0.44f;
			Red=-1;
			transform.GetComponent<Collider2D>().isTrigger=true;
			// Removed first because Dictionary.Add throws on a duplicate key.
			if(Game.raspored.ContainsKey(transform.name))
			{
				Game.raspored.Remove(transform.name);
			}
			Game.raspored.Add(transform.name,this);
			PopuniSusede();
			// A bubble that ended at Red 0 records the nearest top-range slot number in rNorm.
			if(centPoint!=null)
			{
				if(Red==0)
				{
					Game.rNorm=Game.rNorm+centPoint.name.Remove(0,1)+";";
					Game.bUpdateObj=true;
				}
			}
			// Order matters: double-hit recolouring and the TNT row must be in place before the
			// flood fill, which skips just-recoloured bubbles and adds to the TNT entries already
			// in Spojeno.
			Game.Spojeno.Clear();
			ProveriDoubleHitBubble();
			ProveriTNT();
			PovezaniSusedi();
			if(Game.TipNivoa=="BOSS")
			{
				Boss.ShootBColor=PrefNo;
				Boss.ShootBName=transform.name;
				Camera.main.SendMessage("TestBoss",SendMessageOptions.DontRequireReceiver);
			}

			// Pops on a group of three or more, on a TNT explosion, or when Boss reports its
			// bubble destroyed.
			if(Game.Spojeno.Count>2 || bTNTExplosion || Boss.bBUnisten)
			{
				if (!bTNTExplosion && !Boss.bBUnisten)
				{
					game.AUDIO.PlaySound ("bubble_match");
				}
				if (Boss.bBUnisten) {
					Boss.bBUnisten = false;
					game.AUDIO.PlaySound ("Boss_destroy");
				}
				// Each popped bubble is unlinked, removed from raspored and has its collider
				// disabled before its fade starts, so TestIslands sees the reduced grid; a Red 0
				// pop plays an extra sound.
				for (int i = (Game.Spojeno.Count - 1); i >= 0; i--) {
					IzbaciIzListeSuseda (Game.Spojeno [i]);
					if (Game.raspored.ContainsKey (Game.Spojeno [i].transform.name)) {
						Game.raspored.Remove (Game.Spojeno [i].transform.name);
					}
					if (Game.Spojeno [i].GetComponent<Collider2D> () != null) {
						Game.Spojeno [i].GetComponent<Collider2D> ().enabled = false;
					}
					if (Game.Spojeno [i].Red == 0) {
						game.AUDIO.PlaySound ("particle_goal");
					}
					StartCoroutine(AnimBurst(Game.Spojeno[i].gameObject,score.GSAddBubble()));
				}
				Score.HitConitinuos++;
				if (Game.Spojeno.Count > 4) {
					MainChar.NewState = MainChar.CharacterState.Happy;
					Monkey.NewState = Monkey.CharacterState.Happy;
				}
				// Islands are tested and shooting released only if TestEndGame reports the game
				// has not ended.
				if (!game.TestEndGame ()) {
					game.TestIslands ();
					GameTimer.bWaitShoot = false;
				}
				Camera.main.SendMessage("CreateSpider",transform.position);

				if(Game.Spojeno.Count>=10)
				{
					AchievementsScript.Popped10AndMoreBubbles(PrefNo);
				}
				AchievementsScript.BubblesPopped(Game.Spojeno.Count);

				Game.Spojeno.Clear();
																															}
			else
			{
				// Miss: nothing pops, the streak resets and the neighbours get a push ripple.
				game.AUDIO.PlaySound("bubble_wrong_match");
				game.bubbleDoesntPop.SetCopyPosTransform(transform);
				AnimirajSusuede();
				Camera.main.SendMessage("DestroySpider");
				Score.HitConitinuos=0;
				GameTimer.bWaitShoot=false;
			}
			// TestMove and RotateBubbles run after both a pop and a miss.
			game.TestMove();
			Camera.main.SendMessage("RotateBubbles",this);
		}
		else
		{
			// No slot found, so the shot is discarded.
			Destroy(gameObject);
			Camera.main.SendMessage("DestroySpider");
			Score.HitConitinuos=0;
		}
	}

	/// <summary>
	/// Replaces pozPl with the empty slots at _name's number and its six offsets; a non-numeric
	/// _name leaves it empty.
	/// </summary>
	public void PopuniNajblizePoz(string _name)
	{
		int broj=-1;
		pozPl.Clear();

        if (int.TryParse(_name, out broj))
        {
            GameObject go;
			go=GameObject.Find("P"+broj.ToString().PadLeft(4,'0'));
			if(go!=null)
			{
				if(go.transform.childCount==0)
				{
					pozPl.Add(go.name,go.transform);
				}
			}
			go=GameObject.Find("P"+(broj-(Game.NRadius*2)-1).ToString().PadLeft(4,'0'));
			if(go!=null)
			{
				if(go.transform.childCount==0)
				{
					pozPl.Add(go.name,go.transform);
				}
			}
			go=GameObject.Find("P"+(broj-(Game.NRadius*2)).ToString().PadLeft(4,'0'));
			if(go!=null)
			{
				if(go.transform.childCount==0)
				{
					pozPl.Add(go.name,go.transform);
				}
			}
			go=GameObject.Find("P"+(broj-1).ToString().PadLeft(4,'0'));
			if(go!=null)
			{
				if(go.transform.childCount==0)
				{
					pozPl.Add(go.name,go.transform);
				}
			}
			go=GameObject.Find("P"+(broj+1).ToString().PadLeft(4,'0'));
			if(go!=null)
			{
				if(go.transform.childCount==0)
				{
					pozPl.Add(go.name,go.transform);
				}
			}
			go=GameObject.Find("P"+(broj+(Game.NRadius*2)).ToString().PadLeft(4,'0'));
			if(go!=null)
			{
				if(go.transform.childCount==0)
				{
					pozPl.Add(go.name,go.transform);
				}
			}
			go=GameObject.Find("P"+(broj+(Game.NRadius*2)+1).ToString().PadLeft(4,'0'));
			if(go!=null)
			{
				if(go.transform.childCount==0)
				{
					pozPl.Add(go.name,go.transform);
				}
			}
		}
	}

	/// <summary>
	/// Landing used on ADDB levels and for top-limit hits. With a touched bubble it chooses among
	/// the empty slots around it; without one it takes the nearest empty slot in
	/// FirstRowRB..FirstRowRB+10 and records it in rNorm. Matching and popping then follow Sudar
	/// without the boss step, and TestMove runs only on ADDB.
	/// </summary>
	public void Sudar2(Transform coll)
	{
		bTestDest=true;
		Transform best=null;
		float distance=100000;
		Transform centPoint=null;

        if (coll!=null)
        {
			PopuniNajblizePoz(coll.transform.name);
        }
        else
        {
			float d=100000;
			int grMin=Game.FirstRowRB;
			int grMax=(Game.FirstRowRB+11);
			for (int i = grMin; i < grMax; i++) {
				string name="P"+i.ToString().PadLeft(4,'0');
				GameObject go3=GameObject.Find(name);
				if(go3!=null)
				{
                    float dist = Vector2.Distance(transform.position, go3.transform.position);
                    if (go3.transform.childCount==0 && dist<d)
					{
						d=dist;
						centPoint=go3.transform;
					}
				}
			}
			pozPl.Clear();
			if(centPoint!=null)
			{
				pozPl.Add(centPoint.name,centPoint);
				Game.rNorm=Game.rNorm+centPoint.name.Remove(0,1)+";";
				Game.bUpdateObj=true;
			}
		}

		foreach(KeyValuePair<string, Transform> pr in pozPl)
		{
            float dist = Vector2.Distance(transform.position, pr.Value.position);
            if (pr.Value.childCount==0 && dist<distance)
			{
				best=pr.Value;
				distance=dist;
			}
		}
		if(best!=null)
		{
			transform.parent=best;
			transform.name=best.name.Remove(0,1);
			bMove=false;
			fMoveToPos=-Time.fixedDeltaTime;
			gameObject.layer=LayerMask.NameToLayer("Bubbles");
			transform.tag="bubble";
			transform.GetComponent<CircleCollider2D>().radius=0.44f;
			Red=-1;
			transform.GetComponent<Collider2D>().isTrigger=true;
			// Dictionary.Add throws if raspored already holds this name, which is why
			// TestJokerError removes the entry before calling here.
			Game.raspored.Add(transform.name,this);
			PopuniSusede();
			Game.Spojeno.Clear();
			ProveriDoubleHitBubble();
			ProveriTNT();
			PovezaniSusedi();
			if(Game.Spojeno.Count>2 || bTNTExplosion)
			{
				if (!bTNTExplosion)
				{
					game.AUDIO.PlaySound ("bubble_match");
				}
				Score Sc=Camera.main.GetComponent<Score>();
				for (int i = (Game.Spojeno.Count - 1); i >= 0; i--) {
					// Null entries in Spojeno are skipped.
					if(Game.Spojeno[i]!=null)
					{
						IzbaciIzListeSuseda(Game.Spojeno[i]);
						if (Game.raspored.ContainsKey (Game.Spojeno [i].transform.name)) {
							Game.raspored.Remove (Game.Spojeno [i].transform.name);
						}
						if (Game.Spojeno [i].GetComponent<Collider2D> () != null) {
							Game.Spojeno [i].GetComponent<Collider2D> ().enabled = false;
						}
						if (Game.Spojeno [i].Red == 0) {
							game.AUDIO.PlaySound ("particle_goal");
						}
						StartCoroutine(AnimBurst(Game.Spojeno[i].gameObject,Sc.GSAddBubble()));
					}
				}
				Score.HitConitinuos++;
				if (Game.Spojeno.Count > 4) {
					MainChar.NewState = MainChar.CharacterState.Happy;
					Monkey.NewState = Monkey.CharacterState.Happy;
				}
				if (!game.TestEndGame ()) {
					game.TestIslands ();
					GameTimer.bWaitShoot = false;
				}
				Camera.main.SendMessage("CreateSpider",transform.position);

				if(Game.Spojeno.Count>=10)
				{
					AchievementsScript.Popped10AndMoreBubbles(PrefNo);
				}
				AchievementsScript.BubblesPopped(Game.Spojeno.Count);

				Game.Spojeno.Clear();
				if(Game.TipNivoa=="ADDB")
				{
					game.TestMove();
				}
																															}
			else
			{
				game.AUDIO.PlaySound("bubble_wrong_match");
				game.bubbleDoesntPop.SetCopyPosTransform(transform);
				AnimirajSusuede();
				Camera.main.SendMessage("DestroySpider");
				Score.HitConitinuos=0;
				if(Game.TipNivoa=="ADDB")
				{
					game.TestMove();
				}
				GameTimer.bWaitShoot=false;
			}
			Camera.main.SendMessage("RotateBubbles",this);
		}
		else
		{
			Destroy(gameObject);
			Camera.main.SendMessage("DestroySpider");
			Score.HitConitinuos=0;
		}
	}

	/// <summary>
	/// Scores a slot number, with or without "P": 2 in FirstRowRB..FirstRowRB+11, 1 if any of its
	/// six offsets holds a parented bubble, otherwise 0, also for an unparsable name.
	/// </summary>
	public int ProveriPoziciju(string _name)
	{
		int broj;
		if(int.TryParse(_name.Replace("P",string.Empty),out broj))
		{
			if(broj>=Game.FirstRowRB && broj<=(Game.FirstRowRB+11))
			{
				return 2;
			}
			GameObject g;
			g=GameObject.Find(((broj-(Game.NRadius*2)-1).ToString()).PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				return 1;
			}
			g=GameObject.Find(((broj-(Game.NRadius*2)).ToString()).PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				return 1;
			}
			g=GameObject.Find((broj-1).ToString().PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				return 1;
			}
			g=GameObject.Find((broj+1).ToString().PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				return 1;
			}
			g=GameObject.Find(((broj+(Game.NRadius*2))).ToString().PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				return 1;
			}
			g=GameObject.Find(((broj+(Game.NRadius*2)+1)).ToString().PadLeft(4,'0'));
			if(g!=null && g.transform.parent!=null)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Depth-first flood fill: adds this bubble to Game.Spojeno, then recurses into each neighbour
	/// of equal PrefNo, with membership in Spojeno as the visited check. A double-hit bubble
	/// recoloured this frame is left out, and nothing is reached through it. A colour-2 shot
	/// touching a chain 2-2-5 collects three bubbles, which pops.
	/// </summary>
	public void PovezaniSusedi()
	{

        if (!Game.Spojeno.Contains(this))
        {
            if (bDoubleHitBubble && bUpravoZamenjenaBoja)
            {
                return;
            }
            Game.Spojeno.Add(this);
            foreach (Bubble2 b in Susedi)
            {
                if (b.PrefNo == PrefNo)
                {
                    b.PovezaniSusedi();
                }
            }
        }
	}

	/// <summary>
	/// Removes b from each neighbour's list and then clears b's own, keeping the links symmetric.
	/// </summary>
	public void IzbaciIzListeSuseda(Bubble2 b)
	{
		foreach(Bubble2 c in b.Susedi)
		{
			if(c.Susedi.Contains(b))
			{
				c.Susedi.Remove(b);
			}
		}
        b.Susedi.Clear();
	}

	/// <summary>
	/// When PopuniSusede found no neighbours, looks for a bubble within 0.45 by overlap (slot
	/// colliders, named "P...", are ignored) and lands again on it through Sudar2, after removing
	/// the raspored entry so Sudar2 can add it. Returns true if that happened.
	/// </summary>
	private bool TestJokerError()
	{
		if(Susedi.Count==0)
		{
			Collider2D[] c=Physics2D.OverlapCircleAll(transform.position,0.45f);
			for(int i=0;i<c.Length;i++)
			{
				if(!c[i].name.StartsWith("P"))
				{
					if(transform.name!=c[i].name)
					{
						if(c[i].transform.tag=="bubble")
						{
							Game.raspored.Remove(transform.name);
							Sudar2(c[i].transform);
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Starts a ripple from this bubble: direct neighbours are pushed 0.17 away, their neighbours
	/// 0.12 after 0.05 s and the third ring 0.05 after a further 0.07 s, each eased out and back by
	/// FixedUpdate. bMoveWave marks the first ring so the later rings skip it.
	/// </summary>
	public void AnimirajSusuede()
	{
		bMoveWave=true;
		foreach (Bubble2 b in Susedi) {
			Vector3 newPos=-(transform.position-b.transform.position);
			newPos.Normalize();
			b.fMoveToPos=0;
			b.Pozicija=0.17f*newPos;
			b.bMoveWave=true;
		}
		StartCoroutine("AnimirajSusuede2");
	}

	IEnumerator AnimirajSusuede2()
	{
		yield return new WaitForSeconds(0.05f);
				foreach (Bubble2 b in Susedi) {
					foreach (Bubble2 b1 in b.Susedi) {
						if (b1 != null) {
							if (!b1.bMoveWave) {
								Vector3 newPos = -(transform.position - b1.transform.position);
								newPos.Normalize ();
								b1.fMoveToPos = 0;
								b1.Pozicija = 0.12f * newPos;
							}
						}
					}
				}
		yield return new WaitForSeconds(0.07f);
				foreach (Bubble2 b in Susedi) {
					foreach (Bubble2 b1 in b.Susedi) {
						foreach (Bubble2 b2 in b1.Susedi) {
							if (!b2.bMoveWave) {
								Vector3 newPos = -(transform.position - b2.transform.position);
								newPos.Normalize ();
								b2.fMoveToPos = 0;
								b2.Pozicija = 0.05f * newPos;
							}
						}
					}
				}
	}

	/// <summary>
	/// Acts only when the static flag is set, and clears it: each double-hit neighbour counts a hit
	/// and may change colour. This runs before PovezaniSusedi in every caller.
	/// </summary>
	public void ProveriDoubleHitBubble()
	{
		if(bTestDoubleHitBubble)
		{
			bTestDoubleHitBubble=false;
			foreach(Bubble2 b in Susedi)
			{
				if(b.bDoubleHitBubble)
				{
					b.hitCount++;
					b.SetDoubleHitBubble();
				}
			}
		}
	}

	/// <summary>
	/// Only on exactly the first hit, swaps sprite and PrefNo to doubleHitColorNo and marks the
	/// change for the current frame.
	/// </summary>
	public void SetDoubleHitBubble()
	{
		if(hitCount==1 && bDoubleHitBubble)
		{
			transform.GetComponent<SpriteRenderer>().sprite=game.ReturnColorSprite(doubleHitColorNo);
			PrefNo=doubleHitColorNo;
			bUpravoZamenjenaBoja=true;
		}
	}

	/// <summary>
	/// Clears the backing field directly, so no further reset coroutine is started.
	/// </summary>
	IEnumerator ResetChangedColorFlag()
	{
		yield return new WaitForEndOfFrame();
		_bUpravoZamenjenaBoja=false;
	}


	/// <summary>
	/// If any neighbour is TNT, marks an explosion and spawns an effect for each TNT neighbour. It
	/// then adds every raspored bubble whose Red equals that of the last TNT found to Spojeno,
	/// skipping any already there.
	/// </summary>
	public void ProveriTNT()
	{
		Bubble2 tnt=null;
		foreach(Bubble2 b in Susedi)
		{
			if(b.bTNT)
			{
				tnt=b;
				bTNTExplosion=true;
				game.KreirajMunje(tnt.transform);
			}
		}
		if(tnt!=null)
		{
			int red=tnt.Red;
			List<string> pozRemove=new List<string>();
			foreach(KeyValuePair<string, Bubble2> b in Game.raspored)
			{
				if(b.Value.Red==red)
				{
					if(!Game.Spojeno.Contains(b.Value))
					{
						Game.Spojeno.Add(b.Value);
					}
					pozRemove.Add(b.Key);
				}
			}
		}
	}

	/// <summary>
	/// Collects tnt's whole Red group once per bubble, guarded by bTNTExplosion, then adds this
	/// bubble's colour group; with bTNTExplosion now true, the collected bubbles are popped
	/// whatever the group size.
	/// </summary>
	public void AktivirajTNT(Bubble2 tnt)
	{
		if(!bTNTExplosion)
		{
			bTNTExplosion=true;
			game.KreirajMunje(tnt.transform);
			int red=tnt.Red;
			List<string> pozRemove=new List<string>();
			foreach(KeyValuePair<string, Bubble2> b in Game.raspored)
			{
				if(b.Value.Red==red)
				{
					if(!Game.Spojeno.Contains(b.Value))
					{
						Game.Spojeno.Add(b.Value);
					}
					pozRemove.Add(b.Key);
				}
			}
			PovezaniSusedi();
			if(Game.Spojeno.Count>2 || bTNTExplosion)
			{
				Score Sc=Camera.main.GetComponent<Score>();
				for (int i = (Game.Spojeno.Count - 1); i >= 0; i--) {
					if(Game.Spojeno[i]!=null)
					{
						IzbaciIzListeSuseda(Game.Spojeno[i]);
						if (Game.raspored.ContainsKey (Game.Spojeno [i].transform.name)) {
							Game.raspored.Remove (Game.Spojeno [i].transform.name);
						}
						if (Game.Spojeno [i].GetComponent<Collider2D> () != null) {
							Game.Spojeno [i].GetComponent<Collider2D> ().enabled = false;
						}
						if (Game.Spojeno [i].Red == 0) {
							game.AUDIO.PlaySound ("particle_goal");
						}
						StartCoroutine(AnimBurst(Game.Spojeno[i].gameObject,Sc.GSAddBubble()));
					}
				}
				Score.HitConitinuos++;
				if (Game.Spojeno.Count > 4) {
					MainChar.NewState = MainChar.CharacterState.Happy;
					Monkey.NewState = Monkey.CharacterState.Happy;
				}
				if (!game.TestEndGame ()) {
					game.TestIslands ();
					GameTimer.bWaitShoot = false;
				}
				Game.Spojeno.Clear();
			}
		}
	}

	/// <summary>
	/// Turns this bubble, in place and under its current name, into a resting grid bubble and
	/// resolves matches like Sudar without choosing a slot. game is assigned here because Unity
	/// runs Start only before the object's first frame update. If no neighbours were found,
	/// TestJokerError hands over to Sudar2 and this returns.
	/// </summary>
	public void ZamenaJoker()
	{
		game=Camera.main.GetComponent<Game>();
		bMove=false;
		fMoveToPos=0;
		gameObject.layer=LayerMask.NameToLayer("Bubbles");
		transform.tag="bubble";
		transform.GetComponent<CircleCollider2D>().radius=0.44f;
		Red=-1;
		transform.GetComponent<Collider2D>().isTrigger=true;
		Game.raspored.Add(transform.name,this);
		PopuniSusede();

		if(TestJokerError())
		{
			return;
		}

		Game.Spojeno.Clear();
		ProveriDoubleHitBubble();
		ProveriTNT();
		PovezaniSusedi();
		if(Game.Spojeno.Count>2 || bTNTExplosion)
		{
			if (!bTNTExplosion)
			{
				game.AUDIO.PlaySound ("bubble_match");
			}
			Score Sc=Camera.main.GetComponent<Score>();
			for (int i = (Game.Spojeno.Count - 1); i >= 0; i--) {
				if(Game.Spojeno[i]!=null)
				{
					IzbaciIzListeSuseda(Game.Spojeno[i]);
					if (Game.raspored.ContainsKey (Game.Spojeno [i].transform.name)) {
						Game.raspored.Remove (Game.Spojeno [i].transform.name);
					}
					if (Game.Spojeno [i].GetComponent<Collider2D> () != null) {
						Game.Spojeno [i].GetComponent<Collider2D> ().enabled = false;
					}
					if (Game.Spojeno [i].Red == 0) {
						game.AUDIO.PlaySound ("particle_goal");
					}
					StartCoroutine(AnimBurst(Game.Spojeno[i].gameObject,Sc.GSAddBubble()));
				}
			}
			Score.HitConitinuos++;
			if (Game.Spojeno.Count > 4) {
				MainChar.NewState = MainChar.CharacterState.Happy;
				Monkey.NewState = Monkey.CharacterState.Happy;
			}
			if (!game.TestEndGame ()) {
				game.TestIslands ();
				GameTimer.bWaitShoot = false;
			}
			Camera.main.SendMessage("CreateSpider",transform.position);

			if(Game.Spojeno.Count>=10)
			{
				AchievementsScript.Popped10AndMoreBubbles(PrefNo);
			}
			AchievementsScript.BubblesPopped(Game.Spojeno.Count);

			Game.Spojeno.Clear();
		}
		else
		{
			game.AUDIO.PlaySound("bubble_wrong_match");
			game.bubbleDoesntPop.SetCopyPosTransform(transform);
			AnimirajSusuede();
			Camera.main.SendMessage("DestroySpider");
			Score.HitConitinuos=0;
			GameTimer.bWaitShoot=false;
		}
	}

	/// <summary>
	/// Clears the bubbleDoesntPop copy target after 0.3 s.
	/// </summary>
	IEnumerator moveBubbleDoesntPopPS1()
	{
		yield return new WaitForSeconds(0.3f);
		game.bubbleDoesntPop.SetCopyPosTransform(null);
	}
}
