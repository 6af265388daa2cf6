/*
 * Moves a fired joker ball across the board, works out which grid slot it lands in and passes that
 * slot and a color to Game.DodajKuglicu before destroying itself. If no slot is found, it is
 * destroyed without landing. ShootBall turns the cannon's rotation into the velocity pair
 * pomX/pomY. FixedUpdate then steps the ball, mirrors it off the side walls and the top limit, and
 * recasts two parallel rays after each change of direction, so only slot colliders along the path
 * stay enabled. Those slot triggers fill pozPl, and a contact with a bubble, pet or boss, or
 * crossing the top limit, runs one of the Sudar methods, which pick a slot and color from those
 * candidates. Static Game fields such as Pozicije, LastRow, NRadius, FirstRowRB and the TipNivoa
 * level-type string are shared throughout and choose most of the branches.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// A grid slot is a GameObject named "P" plus a four-digit index, and the bubble in it is its child
/// named with the same digits, so "P0123" holds "0123". The trigger handlers and the ray helpers
/// act only while this object is tagged "shootB".
/// </summary>
public class BJokerColor : MonoBehaviour {

/// <summary>
/// Static, so shared by every instance; ShootBall sets it on BOSS levels and nothing in this class
/// clears it.
/// </summary>
public static bool bBossOnlyOne = false;
    public Vector3 Pozicija = Vector3.zero;//pozicija relativno u odnosu na centar tj bubbleCannon
    public List<Bubble2> Susedi = new List<Bubble2>();//sluze za spajanje kuglica
    public int Red = -1;//kandidat za skidanje
    public int PrefNo = -10;//kalor kuglice
    public int Kolona;
    public int RB;
    /// <summary>
    /// Velocity in world units per second, set by ShootBall. A wall bounce flips the sign of pomX
    /// and a top bounce on ROTATION levels flips pomY, so the speed stays at bubbleSpeed.
    /// </summary>
    public float pomX;
    public float pomY;
    /// <summary>
    /// Half the gap between the two parallel rays cast along the path, measured perpendicular to
    /// the direction of travel.
    /// </summary>
    private float distRC = 0.32f;
    /// <summary>
    /// Dividing pomX and pomY by this speed gives the unit direction compX/compY that offsets the
    /// rays.
    /// </summary>
    private float bubbleSpeed = 15.0f;
    private float compX;
    private float compY;
    /// <summary>
    /// Copied from Game.YLimitTop in Start, in ShootBall and on every FixedUpdate, so a change made
    /// by Game takes effect on the next physics step.
    /// </summary>
    private float YLimitTop;
    private float XLimitLeft = -4.6f;
    private float XLimitRight = 4.6f;
    private Vector2 pos2d;
    private Quaternion shootRot;
    private Transform BubbleCannon;
    private Vector3 pom;
    public bool bMove;
    private Transform CopyLocalPos;
    /// <summary>
    /// Set only by a top bounce on ROTATION levels; until then, touching the cannon does not remove
    /// the ball.
    /// </summary>
    public bool bBack;
    public bool bIspitan;
    public bool bIzolovan;
    public bool bPet;
    /// <summary>
    /// Limits the wider ray pass in FindCoalisionBubbles2 to one call per ball.
    /// </summary>
    private bool bTestOverLimit;
    public  bool bHitT;
    public  int bonusHits;
    public  Transform bonusHitsSp;
    private Vector2 BDir;
    private Vector2 v1;
    private Vector2 v3;
    /// <summary>
    /// Landing candidates keyed by slot name. Trigger enter adds to it and trigger exit removes
    /// from it. PopuniNajblizePoz, PopuniNajblizePunePoz, Sudar2 and SudarPRed clear and refill it,
    /// so after those calls it no longer matches what the ball overlaps.
    /// </summary>
    private Dictionary<string, Transform> pozPl = new Dictionary<string, Transform>();
    private  Game game;
    public GameObject BubleBurstPref;

    /// <summary>
    /// ShootBall reads BubbleCannon, which is only assigned here, so Start has to have run before a
    /// shot is fired.
    /// </summary>
    void Start() 
    {
        game = Camera.main.GetComponent<Game>();
        BubbleCannon = GameObject.Find("BubbleCannon").transform;
        YLimitTop = Game.YLimitTop;
    }

    void FixedUpdate()
    {
        YLimitTop = Game.YLimitTop;
        if(bMove == true)
        {
            // Drawn only in the Scene view; shows the two ray paths last set up by
            // FindCoalisionBubbles.
            Debug.DrawLine(pos2d + new Vector2(-distRC * compY, distRC * compX), pos2d  + new Vector2(-distRC * compY, distRC * compX) + BDir, Color.red);
            Debug.DrawLine(pos2d + new Vector2(distRC * compY, -distRC * compX), pos2d + new Vector2(distRC * compY, -distRC * compX) + BDir, Color.red);
            // Explicit step of velocity times the fixed timestep; at speed 15 and a 0.02 s step
            // the ball moves 0.3 units.
            transform.position += new Vector3(pomX,pomY,0) * Time.fixedDeltaTime;
            if(transform.position.x < XLimitLeft)
            {
                // Mirrors the overshoot back across the wall: at x = -4.75 the new x is 2 * -4.6 +
                // 4.75 = -4.45. The direction has changed, so the rays are recast before the next
                // trigger contact.
                transform.position = new Vector3((2.0f * XLimitLeft) - transform.position.x, transform.position.y,transform.position.z);
                pomX *= -1.0f;
                FindCoalisionBubbles();
                game.AUDIO.PlaySound("bubble_bounce");
            }
            if(transform.position.x > XLimitRight)
            {
                transform.position = new Vector3((2.0f * XLimitRight) - transform.position.x, transform.position.y,transform.position.z);
                pomX *= -1.0f;
                FindCoalisionBubbles();
                game.AUDIO.PlaySound("bubble_bounce");
            }
            // Once above y = 11 on non-rotation levels, a single wider pass re-enables slots from
            // index 0 up to a row cutoff and then narrows them again.
            if(transform.position.y > 11.0f && Game.TipNivoa != "ROTATION" && bTestOverLimit == false)
            {
                FindCoalisionBubbles2();
            }
            // On ROTATION levels the ball reflects downward and sets bBack so the cannon can take
            // it back. Elsewhere y is mirrored below the limit and SudarPRed forces the ball into
            // the first row, measuring distances from that mirrored position.
            if(transform.position.y > YLimitTop)
            {
                if(Game.TipNivoa == "ROTATION")
                {
                    transform.position = new Vector3(transform.position.x, (2.0f * YLimitTop) - transform.position.y, transform.position.z);
                    pomY *= -1.0f;
                    bBack = true;
                    FindCoalisionBubbles();
                    game.AUDIO.PlaySound("bubble_bounce");
                }
                else
                {
                    transform.position = new Vector3(transform.position.x, (2.0f * YLimitTop) - transform.position.y, transform.position.z);
                    SudarPRed();
                }
            }
        }
    }
  
    /// <summary>
    /// The ball's entry is removed from Game.raspored before destruction so it does not outlive the
    /// object. The ball is turned off at once, so no later contact or step before the destroy lands
    /// it again.
    /// </summary>
    void UnistiOdmah()
    {
        if(Game.raspored.ContainsKey(transform.name))
        {
            Game.raspored.Remove(transform.name);
        }
        gameObject.SetActive(false);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Narrows which slot colliders can raise triggers. It enables a range of Game.Pozicije and
    /// casts two rays from points distRC to either side of the centre, along the velocity. It then
    /// disables every slot and re-enables only those either ray hit. On ADDB levels neither the
    /// range enable nor the blanket disable runs, so collider states stay as they were.
    /// </summary>
    void FindCoalisionBubbles()
    {
        if(transform.tag == "shootB")//ako je ko?ak aktivan
        {        
            // Unit direction; this holds because the velocity length stays at bubbleSpeed.
            compX = pomX / bubbleSpeed;
            compY = pomY / bubbleSpeed;
            pos2d = new Vector2(transform.position.x, transform.position.y);
            BDir = new Vector2(pomX, pomY);
            if(Game.TipNivoa == "ROTATION")
            {
                foreach(Collider2D p in Game.Pozicije)
                {
                    p.enabled = true;
                }
            }
            else if(Game.TipNivoa != "ADDB")
            {
                // The range is counted as row * NRadius * 2. With LastRow = 20 and NRadius = 6, ni
                // = 4 * 12 = 48 and nn = 25 * 12 = 300, so slots 48 to 299 are enabled, capped at
                // the list length. While LastRow is 16 or less the range starts at 0.
                int ni = 0;
                if(Game.LastRow-16 > 0)
                    ni = (Game.LastRow-16)*Game.NRadius* 2;

                int nk   = Game.Pozicije.Count;

           
                int nn = (Game.LastRow+5)*Game.NRadius* 2;
                if(nn < nk)
                    nk = nn;
                for(int pi = ni;pi < nk;pi++)
                {
                    Game.Pozicije[pi].enabled = true;
                }
            }

            // Lets the rays hit trigger colliders; the setting is global and is left on
            // afterwards.
            Physics2D.queriesHitTriggers = true;
            // (-compY, compX) is the left normal of the direction. Firing straight up gives comp =
            // (0, 1), so v1 = pos2d + (-0.32, 0) and v3 = pos2d + (0.32, 0), two rays 0.64 apart.
            v1 = pos2d + new Vector2(-distRC * compY, distRC * compX);
        v3 = pos2d + new Vector2(distRC * compY, -distRC * compX);
            // Each ray runs 50 units on the Bubbles layer only, and RaycastAll returns every
            // collider it crosses, not just the first.
            RaycastHit2D[] hits = Physics2D.RaycastAll(v1, BDir,50,1 << LayerMask.NameToLayer("Bubbles"));
            
            RaycastHit2D[] hits3 = Physics2D.RaycastAll(v3, BDir,50,1 << LayerMask.NameToLayer("Bubbles"));
       
          
            // Disabling every slot and then re-enabling the hits leaves only the slots on the path
            // able to raise OnTriggerEnter2D.
            if(Game.TipNivoa != "ADDB")
            {
                foreach(Collider2D p in Game.Pozicije)
                {
                    p.enabled = false;
                }
            }
            foreach(RaycastHit2D hit in hits)//za svaki od najblizih
            {
                // Only colliders that belong to Game.Pozicije are re-enabled; any other collider
                // the rays met is left alone.
                if(Game.Pozicije.Contains(hit.transform.GetComponent<Collider2D>()))
                {
                    hit.transform.GetComponent<Collider2D>().enabled = true;
                }
            }
            foreach(RaycastHit2D hit in hits3)//za svaki od najblizih
            {
                if(Game.Pozicije.Contains(hit.transform.GetComponent<Collider2D>()))
                {
                    hit.transform.GetComponent<Collider2D>().enabled = true;
                }
            }
        }
    }
    /// <summary>
    /// Works like FindCoalisionBubbles, but the enable range runs from slot 0 to (LastRow - 14) *
    /// NRadius * 2, and the blanket disable runs on every level type. With LastRow at 14 or less,
    /// nn is zero or negative and no slot is enabled before the rays are cast.
    /// </summary>
    void FindCoalisionBubbles2()
    {
        if(transform.tag == "shootB")//ako je ko?ak aktivan
        {
            // Set first, so the FixedUpdate condition never calls this again for the same ball.
            bTestOverLimit = true;
            compX = pomX / bubbleSpeed;
            compY = pomY / bubbleSpeed;
            pos2d = new Vector2(transform.position.x, transform.position.y);
            BDir = new Vector2(pomX, pomY);
            int ni = 0;
            
            int nk   = Game.Pozicije.Count;
            int nn = (Game.LastRow-14)*Game.NRadius* 2;
            if(nn < nk)
                nk = nn;
            for(int pi = ni;pi < nk;pi++)
            {
                Game.Pozicije[pi].enabled = true;
            }
            Physics2D.queriesHitTriggers = true;
             v1 = pos2d + new Vector2(-distRC * compY, distRC * compX);
        v3 = pos2d + new Vector2(distRC * compY, -distRC * compX);
            RaycastHit2D[] hits = Physics2D.RaycastAll(v1, BDir,50,1 << LayerMask.NameToLayer("Bubbles"));
            
            RaycastHit2D[] hits3 = Physics2D.RaycastAll(v3, BDir,50,1 << LayerMask.NameToLayer("Bubbles"));
            foreach(Collider2D p in Game.Pozicije)
            {
                p.enabled = false;
            }
            foreach(RaycastHit2D hit in hits)//za svaki od najblizih
            {
                if(Game.Pozicije.Contains(hit.transform.GetComponent<Collider2D>()))
                {
                    hit.transform.GetComponent<Collider2D>().enabled = true;
                }
            }
            foreach(RaycastHit2D hit in hits3)//za svaki od najblizih
            {
                if(Game.Pozicije.Contains(hit.transform.GetComponent<Collider2D>()))
                {
                    hit.transform.GetComponent<Collider2D>().enabled = true;
                }
            }
        }
    }
  
    /// <summary>
    /// Rotation z is measured from straight up. z = 0 gives pomX = 0 and pomY = 15, and z = 30
    /// gives pomX = -7.5 and pomY ≈ 12.99, a leftward shot. The vector always has length
    /// bubbleSpeed.
    /// </summary>
    public void ShootBall()
    {
        if(Game.TipNivoa == "BOSS")
        {
            bBossOnlyOne = true;
            Camera.main.SendMessage("DisableBtnJokerColor");
        }
        shootRot = BubbleCannon.transform.rotation;
        pomY = bubbleSpeed * Mathf.Cos(shootRot.eulerAngles.z * Mathf.Deg2Rad);
        pomX = bubbleSpeed * (-Mathf.Sin(shootRot.eulerAngles.z * Mathf.Deg2Rad));
        bMove = true;
        YLimitTop = Game.YLimitTop;
        StartCoroutine("WFFU");
    }

    /// <summary>
    /// Resumes after the next round of FixedUpdate calls, so the first ray pass starts from the
    /// ball's position after its first movement step.
    /// </summary>
    private IEnumerator WFFU()
    {
        yield return new WaitForFixedUpdate();
        FindCoalisionBubbles();
    }
    /// <summary>
    /// Slot triggers add to pozPl, and a bubble contact adds the bubble's parent slot before the
    /// landing runs, so that slot is among the candidates Sudar weighs.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if(transform.tag == "shootB")
        {
            if(other.gameObject.tag == "pozicija" && !pozPl.ContainsKey(other.name))
            {
                if(other.transform.position.x > -4.9f && other.transform.position.x < 4.9f)
                {
                    pozPl.Add(other.name,other.transform);
                }
                else
                {   
                    // Outside the walls a neighbour index is used instead. From "P0123", ss = 123,
                    // so the left side gives nNam = "P0124" and the right side "P0122"; the
                    // neighbour is looked up among the slot's siblings.
                    if(other.transform.position.x < -4.9f)
                    {
                        int ss = int.Parse(other.name.Remove(0,1));
                        string nNam = "P"+(ss + 1).ToString().PadLeft(4,'0');

                        if(!pozPl.ContainsKey(nNam))
                        {
                            pozPl.Add(nNam,other.transform.parent.Find(nNam));
                        }
                     }
                    else if(other.transform.position.x > 4.9f)
                    {
                        int ss = int.Parse(other.name.Remove(0,1));
                        string nNam = "P"+(ss - 1).ToString().PadLeft(4,'0');
                        if(!pozPl.ContainsKey(nNam))
                        {
                            pozPl.Add(nNam,other.transform.parent.Find(nNam));
                        }
                    }
                }
            }
            if(other.gameObject.tag == "bubble")
            {
                if(!pozPl.ContainsKey(other.transform.parent.name))
                {
                    pozPl.Add(other.transform.parent.name,other.transform.parent);
                }
                // ADDB levels land next to the touched bubble itself; other levels choose among
                // the slots gathered so far.
                if(Game.TipNivoa != "ADDB")
                {
                    Sudar();
                }
                else //add balls
                {
                    
                    Sudar2(other);
                }
            
            }
            // Only a ball that has bounced off the top on a ROTATION level is removed here,
            // without being placed.
            if(bBack == true && other.tag == "cannon")
            {
                Destroy(this.gameObject);
            }
             // Pet and boss contacts both land through SudarPet, which takes its color from
             // non-pet neighbours.
             if(other.gameObject.tag == "pet")
            {
                SudarPet();
            }
            if(other.gameObject.tag == "boss")
            {
                SudarPet();
            }
        }

    }
    /// <summary>
    /// Substituted neighbours added for off-wall slots are keyed by the neighbour's name, so
    /// leaving the off-wall slot does not remove them.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if(transform.tag == "shootB")
        {
            if(other.gameObject.tag == "pozicija" && pozPl.ContainsKey(other.name))
            {
                pozPl.Remove(other.name);
            }
        }
    }

    /// <summary>
    /// Two passes over pozPl find the nearest empty slot and the nearest occupied slot. An empty
    /// slot is used directly, colored like the nearest occupied one, or with -2 if there is none.
    /// With only occupied slots, that slot's empty neighbours are gathered and the nearest is used.
    /// With neither, the ball is removed unplaced, DestroySpider is sent and HitConitinuos is reset
    /// to 0.
    /// </summary>
    void Sudar()
    {
        Transform najblizaEmptyPoz = null;
        Transform najblizaPlPoz = null;
        // Sentinel larger than any distance on the board, so the first qualifying slot is always
        // taken.
        float dist = 100000;
        foreach(KeyValuePair<string, Transform> poz in pozPl)
        {
            float d = Vector2.Distance(transform.position,poz.Value.position);
            if(poz.Value.childCount == 0 && d < dist)
            {

                najblizaEmptyPoz = poz.Value;
                dist = d;
            }
        }
        dist = 100000;
        foreach(KeyValuePair<string, Transform> poz in pozPl)
        {
            float d = Vector2.Distance(transform.position,poz.Value.position);
            if(poz.Value.childCount != 0 && d < dist)
            {
                najblizaPlPoz = poz.Value;
                dist = d;
            }
        }
        if(najblizaEmptyPoz != null)
        {
            int fR = -2;
            if(najblizaPlPoz != null)
            {
                // The occupied slot's bubble is its child named with the slot digits, and its
                // PrefNo becomes the new ball's color.
                Transform po = najblizaPlPoz.Find(najblizaPlPoz.name.Remove(0,1));
                Bubble2 buSC = po.GetComponent<Bubble2>();
                fR = buSC.PrefNo;
            }
            game.DodajKuglicu(najblizaEmptyPoz, fR, transform.position);
         
            UnistiOdmah();
        }
        else if(najblizaPlPoz != null)
        {
            // Removing "P" leaves digits that PopuniNajblizePoz parses; it replaces pozPl with
            // empty neighbours only.
            PopuniNajblizePoz(najblizaPlPoz.name.Replace("P",string.Empty));
            Transform najblizaEmptyPoz2 = null;
            dist = 100000;
            foreach(KeyValuePair<string, Transform> poz in pozPl)
            {
                float d = Vector2.Distance(transform.position,poz.Value.position);
                if(poz.Value.childCount == 0 && d < dist)
                {

                    najblizaEmptyPoz2 = poz.Value;
                    dist = d;
                }
            }
            // If every neighbour is occupied or missing, the ball is not placed.
            if(najblizaEmptyPoz2 != null)
            {
                Transform po = najblizaPlPoz.Find(najblizaPlPoz.name.Remove(0,1));
                Bubble2 buSC = po.GetComponent<Bubble2>();
                int fR = buSC.PrefNo;
                game.DodajKuglicu(najblizaEmptyPoz2, fR, transform.position);
                UnistiOdmah();
            }
            else
            {
                 
                 UnistiOdmah();
                  Camera.main.SendMessage("DestroySpider");
                  Score.HitConitinuos = 0;
                
            }

           
        }
        else
        {
            UnistiOdmah();
             Camera.main.SendMessage("DestroySpider");
             Score.HitConitinuos = 0;
        }
    }
    /// <summary>
    /// Replaces pozPl with the empty slots among six index neighbours of n, with R = NRadius: n -
    /// 2R - 1, n - 2R, n - 1, n + 1, n + 2R and n + 2R + 1. With NRadius = 5 and n = 50 these are
    /// 39, 40, 49, 51, 60 and 61. Slots that do not exist are skipped, and a name that does not
    /// parse leaves pozPl empty.
    /// </summary>
    public void  PopuniNajblizePoz(string _name)
    {
        int nBB = -1;
        pozPl.Clear();
        if(int.TryParse(_name, out nBB))
        {
            
            GameObject poz = GameObject.Find("P"+(nBB-((Game.NRadius)*2)-1).ToString().PadLeft(4 , '0'));
        
                if(poz != null)
                {
                    
                    if(poz.transform.childCount == 0)
                        pozPl.Add(poz.name,poz.transform);
                }
            
           
                poz = GameObject.Find("P"+((nBB - (Game.NRadius)*2)).ToString().PadLeft(4 , '0'));
         
                if(poz != null)
                {
                    
                    if(poz.transform.childCount == 0)
                         pozPl.Add(poz.name,poz.transform);
                }
            
                poz = GameObject.Find("P"+(nBB-1).ToString().PadLeft(4 , '0'));

                if(poz != null)
                {
                    
                    if(poz.transform.childCount == 0)
                        pozPl.Add(poz.name,poz.transform);
                }
            
                    poz = GameObject.Find("P"+(nBB+1).ToString().PadLeft(4 , '0'));
               
                if(poz != null)
                {
                    
                    if(poz.transform.childCount == 0)
                        pozPl.Add(poz.name,poz.transform);
                }
           
           
                    poz = GameObject.Find("P"+((nBB+ (Game.NRadius)*2)).ToString().PadLeft(4 , '0'));
                       
                if(poz != null)
                {
                    
                    if(poz.transform.childCount == 0)
                         pozPl.Add(poz.name,poz.transform);
                }
           
                    poz = GameObject.Find("P"+((nBB + (Game.NRadius)*2 + 1)).ToString().PadLeft(4 , '0'));
             
                if(poz != null)
                {
                    
                    if(poz.transform.childCount == 0)
                         pozPl.Add(poz.name,poz.transform);
                }
            
        }


    }
    /// <summary>
    /// ADDB landing. pozPl is replaced by the empty neighbours of the touched bubble, whose name is
    /// already bare digits. The nearest of them is used with the touched bubble's color; with none,
    /// the ball is removed unplaced as in Sudar.
    /// </summary>
    void Sudar2(Collider2D coll)//kadad kuglica nije dodirnula neki objekat
    {
        Transform najblizaEmptyPoz = null;
        float dist = 100000;
        if(coll != null)
        {
            PopuniNajblizePoz(coll.transform.name);
        }
        else//ako nije, to znaci da je pala u prvi sloj
        {
            // Without a collider the first row is used: the 11 slots from Game.FirstRowRB are
            // scanned for the nearest empty one. Its digits are appended to Game.rNorm followed by
            // ";", and bUpdateObj is raised.
            float lDist = 100000;
            Transform emptP = null;
            for(int ff = Game.FirstRowRB; ff< Game.FirstRowRB + 11; ff++)
            {
                string rBC = ff.ToString().PadLeft(4,'0');
                GameObject o = GameObject.Find("P"+rBC);
                if(o != null)
                {
                    float d = Vector2.Distance(transform.position,o.transform.position);
                    if(o.transform.childCount == 0 && d < lDist)
                    {
                        lDist = d;
                        emptP = o.transform;
                    }
                }
            }

             pozPl.Clear();
             if(emptP != null)
                pozPl.Add(emptP.name,emptP);
            //dodaj raspored
             Game.rNorm = Game.rNorm + emptP.name.Remove(0,1)+";";

            Game.bUpdateObj = true;
        }
        foreach(KeyValuePair<string, Transform> poz in pozPl)
        {
            float d = Vector2.Distance(transform.position,poz.Value.position);
            if(poz.Value.childCount == 0 && d < dist)
            {

                najblizaEmptyPoz = poz.Value;
                dist = d;
            }
        }
        dist = 100000;
        foreach(KeyValuePair<string, Transform> poz in pozPl)
        {
            float d = Vector2.Distance(transform.position,poz.Value.position);
            if(poz.Value.childCount != 0 && d < dist)
            {
                dist = d;
            }
        }
        if(najblizaEmptyPoz != null)
        {
            int fR = -2;
            if(coll != null)
            {
                Transform po = coll.transform;
                Bubble2 buSC = po.GetComponent<Bubble2>();
                fR = buSC.PrefNo;
            }
            game.DodajKuglicu(najblizaEmptyPoz, fR, transform.position);
            UnistiOdmah();
        }
        else
        {
            UnistiOdmah();
            Camera.main.SendMessage("DestroySpider");
            Score.HitConitinuos = 0;
        }

    }

     /// <summary>
     /// Like PopuniNajblizePoz, but keeps the occupied neighbours whose bubble is not a pet, taking
     /// GetChild(0) as each slot's bubble.
     /// </summary>
     public void  PopuniNajblizePunePoz(string _name)
    {
        int nBB = -1;
        pozPl.Clear();
        if(int.TryParse(_name, out nBB))
        {
            
            GameObject poz = GameObject.Find("P"+(nBB-((Game.NRadius)*2)-1).ToString().PadLeft(4 , '0'));
        
                if(poz != null)
                {
                    if(poz.transform.childCount != 0)
                        if(poz.transform.GetChild(0).GetComponent<Bubble2>().bPet == false)
                        pozPl.Add(poz.name,poz.transform);
                }
                poz = GameObject.Find("P"+((nBB - (Game.NRadius)*2)).ToString().PadLeft(4 , '0'));
            
                if(poz != null)
                {
                    if(poz.transform.childCount != 0)
                        if(poz.transform.GetChild(0).GetComponent<Bubble2>().bPet == false)
                         pozPl.Add(poz.name,poz.transform);
                }
            
                poz = GameObject.Find("P"+(nBB-1).ToString().PadLeft(4 , '0'));
            
                if(poz != null)
                {
                    if(poz.transform.childCount != 0)
                        if(poz.transform.GetChild(0).GetComponent<Bubble2>().bPet == false)
                        pozPl.Add(poz.name,poz.transform);
                }
            
                    poz = GameObject.Find("P"+(nBB+1).ToString().PadLeft(4 , '0'));
               
                if(poz != null)
                {
                    if(poz.transform.childCount != 0)
                        if(poz.transform.GetChild(0).GetComponent<Bubble2>().bPet == false)
                        pozPl.Add(poz.name,poz.transform);
                }
           
           
                    poz = GameObject.Find("P"+((nBB+ (Game.NRadius)*2)).ToString().PadLeft(4 , '0'));
                       
                if(poz != null)
                {
                    if(poz.transform.childCount != 0)
                        if(poz.transform.GetChild(0).GetComponent<Bubble2>().bPet == false)
                         pozPl.Add(poz.name,poz.transform);
                }
           
                    poz = GameObject.Find("P"+((nBB + (Game.NRadius)*2 + 1)).ToString().PadLeft(4 , '0'));
             
                if(poz != null)
                {
                    if(poz.transform.childCount != 0)
                        if(poz.transform.GetChild(0).GetComponent<Bubble2>().bPet == false)
                         pozPl.Add(poz.name,poz.transform);
                }
            
        }

        // If a kept neighbour holds the boss and Boss.GetColor for its digits returns anything but
        // 1000, pozPl is cut to that slot alone, the boss bubble's PrefNo takes the returned color
        // and Boss.bTestBoss is raised. The following nearest-occupied search in SudarPet then
        // finds the boss.
        if(Game.TipNivoa == "BOSS")
        {
            Transform bossT = null;
            foreach(KeyValuePair<string, Transform> poz in pozPl)
            {
                if(poz.Value.childCount != 0)
                {
                    if(poz.Value.GetChild(0).GetComponent<Bubble2>().bBOSS)
                    {
                        bossT = poz.Value;
                        break;
                    }
                }
            }
            if(bossT != null)
            {
                Boss iB = Camera.main.GetComponent<Boss>();
                string sP = bossT.name.Replace("P",string.Empty);
                int clB = iB.GetColor(sP);
                if(clB != 1000)
                {
                    pozPl.Clear();
                    pozPl.Add(bossT.name,bossT);
                    bossT.Find(sP).GetComponent<Bubble2>().PrefNo = clB;
                    Boss.bTestBoss = true;
                }
            }
        }


    }
    /// <summary>
    /// The nearest empty slot comes from the trigger-gathered candidates. pozPl is then replaced by
    /// that slot's occupied non-pet neighbours, and the nearest of these gives the color, or -2 if
    /// none qualifies. The empty slot is held in a local, so the refill does not lose it. Without
    /// an empty slot, the ball is removed unplaced.
    /// </summary>
    void SudarPet()
    {
             Transform najblizaEmptyPoz = null;
             Transform najblizaPlPoz = null;
            float dist = 100000;
            foreach(KeyValuePair<string, Transform> poz in pozPl)
            {
             float d = Vector2.Distance(transform.position,poz.Value.position);
            if(poz.Value.childCount == 0 && d < dist)
            {

                najblizaEmptyPoz = poz.Value;
                dist = d;
            }
            }
            if(najblizaEmptyPoz != null)
            {
                 PopuniNajblizePunePoz(najblizaEmptyPoz.name.Replace("P",string.Empty));
              
            dist = 100000;
            foreach(KeyValuePair<string, Transform> poz in pozPl)
            {
            float d = Vector2.Distance(transform.position,poz.Value.position);
            if(poz.Value.childCount != 0 && d < dist)
            {
                najblizaPlPoz = poz.Value;
                dist = d;
            }
            } 


            int fR = -2;
            if(najblizaPlPoz != null)
            {
                Transform po = najblizaPlPoz.Find(najblizaPlPoz.name.Remove(0,1));
                Bubble2 buSC = po.GetComponent<Bubble2>();
                fR = buSC.PrefNo;
            }
            game.DodajKuglicu(najblizaEmptyPoz, fR, transform.position);

         
            UnistiOdmah();
            }else 
            {
                 UnistiOdmah();
                 Camera.main.SendMessage("DestroySpider");
                 Score.HitConitinuos = 0;
            }
           
    }
    /// <summary>
    /// Runs when a non-rotation ball passes the top limit. Among the 11 first-row slots from
    /// Game.FirstRowRB, the nearest empty one becomes the landing slot and the nearest occupied one
    /// supplies the color.
    /// </summary>
    void SudarPRed()
    {
        Transform najblizaEmptyPoz = null;
        Transform najblizaPlPoz = null;
        float dist = 100000;

        float lDist = 100000;
        float lDist2 = 100000;
        Transform emptP = null;
        for(int ff = Game.FirstRowRB; ff< Game.FirstRowRB + 11; ff++)
        {
            string rBC = ff.ToString().PadLeft(4,'0');
            GameObject o = GameObject.Find("P"+rBC);
            if(o != null)
            {
                float d = Vector2.Distance(transform.position,o.transform.position);
                if(o.transform.childCount == 0 && d < lDist)
                {
                    lDist = d;
                    emptP = o.transform;
                }
                if(o.transform.childCount != 0 && d < lDist2)
                {
                    lDist2 = d;
                    najblizaPlPoz = o.transform;
                }
            }
        }

         pozPl.Clear();
         if(emptP != null)
         {
            pozPl.Add(emptP.name,emptP);
        //dodaj raspored
            Game.rNorm = Game.rNorm + emptP.name.Remove(0,1)+";";
         }

        // Raised whether or not an empty first-row slot was found.
        Game.bUpdateObj = true;
        
        // pozPl now holds at most emptP, so this loop only confirms it is still empty.
        foreach(KeyValuePair<string, Transform> poz in pozPl)
        {
            float d = Vector2.Distance(transform.position,poz.Value.position);
            if(poz.Value.childCount == 0 && d < dist)
            {

                najblizaEmptyPoz = poz.Value;
                dist = d;
            }
        }
        if(najblizaEmptyPoz != null)
        {
            int fR = -2;
            if(najblizaPlPoz != null)
            {
                Transform po = najblizaPlPoz.Find(najblizaPlPoz.name.Remove(0,1));
                Bubble2 buSC = po.GetComponent<Bubble2>();
                fR = buSC.PrefNo;
            }
            game.DodajKuglicu(najblizaEmptyPoz, fR, transform.position);
         
            UnistiOdmah();
        }
        else
        {
            UnistiOdmah();
             Camera.main.SendMessage("DestroySpider");
             Score.HitConitinuos = 0;
        }
    }
}
