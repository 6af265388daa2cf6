/*
 * Keeps the per-level score and the bubbles-left counter, adding points for bag, spider and bubble
 * hits and showing them through cached popups and UI text. Start must run first: it caches two
 * score popups per bag, shuffles the spider slots, resets the static counters and binds the
 * spiders to indices 0 to 4. Those indices follow the same red, yellow, green, purple, blue order
 * that CreateSpider and DestroySpider use. SpiderCount works like a stack depth, so spiders are
 * placed in that order and sent away in reverse.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class Score : MonoBehaviour {
	public static int gameScore = 0;
	public static int levelScore;
	public static int levelStars;
	/// <summary>
	/// Hit streak read by GSAddBubble; this class resets and clamps it but never increments it.
	/// </summary>
	public static int HitConitinuos;
	
	ParticlesIgra psIgra;
	
	int SpiderCount;
	
	Text GameScore;
	Text txtBubblesLeft;

	public Sprite[] ScoreSp;
	public Sprite[] BonusSp;
	public Sprite[] HitSp;
	
	public GameObject bsPref;
	
	/// <summary>
	/// Per-bag toggles for which of the bag's two popups plays next, so consecutive hits alternate
	/// between BonusScore2 and BonusScore1.
	/// </summary>
	bool bBag1Sc1;
	bool bBag2Sc1;
	bool bBag3Sc1;
	bool bBag4Sc1;
	bool bBag5Sc1;
	
	Vector3 spIEndPos = new Vector3(0,18,0);
	HitBonus[] spiderHB = new HitBonus[5];
	public GameObject spGreen, spBlue, spYellow, spRed, spPurple;
	Transform spI;
	public Transform[] spiderPos;
	
	/// <summary>
	/// First index is the bag (BC1 to BC5 as 0 to 4), second is the popup (BonusScore1 as 0,
	/// BonusScore2 as 1).
	/// </summary>
	Animator[,] animBugScore = new Animator[5,2];
	SpriteRenderer[,] spriteBugScore = new SpriteRenderer[5,2];

	// Use this for initialization
	void Start () {	
		animBugScore[0,0] = GameObject.Find("BC1").transform.FindChild("BonusScore1").GetComponent<Animator>();
		animBugScore[0,1] = GameObject.Find("BC1").transform.FindChild("BonusScore2").GetComponent<Animator>();
		animBugScore[1,0] = GameObject.Find("BC2").transform.FindChild("BonusScore1").GetComponent<Animator>();
		animBugScore[1,1] = GameObject.Find("BC2").transform.FindChild("BonusScore2").GetComponent<Animator>();
		animBugScore[2,0] = GameObject.Find("BC3").transform.FindChild("BonusScore1").GetComponent<Animator>();
		animBugScore[2,1] = GameObject.Find("BC3").transform.FindChild("BonusScore2").GetComponent<Animator>();
		animBugScore[3,0] = GameObject.Find("BC4").transform.FindChild("BonusScore1").GetComponent<Animator>();
		animBugScore[3,1] = GameObject.Find("BC4").transform.FindChild("BonusScore2").GetComponent<Animator>();
		animBugScore[4,0] = GameObject.Find("BC5").transform.FindChild("BonusScore1").GetComponent<Animator>();
		animBugScore[4,1] = GameObject.Find("BC5").transform.FindChild("BonusScore2").GetComponent<Animator>();
		
		spriteBugScore[0,0] = GameObject.Find("BC1").transform.FindChild("BonusScore1").GetComponent<SpriteRenderer>();
		spriteBugScore[0,1] = GameObject.Find("BC1").transform.FindChild("BonusScore2").GetComponent<SpriteRenderer>();
		spriteBugScore[1,0] = GameObject.Find("BC2").transform.FindChild("BonusScore1").GetComponent<SpriteRenderer>();
		spriteBugScore[1,1] = GameObject.Find("BC2").transform.FindChild("BonusScore2").GetComponent<SpriteRenderer>();
		spriteBugScore[2,0] = GameObject.Find("BC3").transform.FindChild("BonusScore1").GetComponent<SpriteRenderer>();
		spriteBugScore[2,1] = GameObject.Find("BC3").transform.FindChild("BonusScore2").GetComponent<SpriteRenderer>();
		spriteBugScore[3,0] = GameObject.Find("BC4").transform.FindChild("BonusScore1").GetComponent<SpriteRenderer>();
		spriteBugScore[3,1] = GameObject.Find("BC4").transform.FindChild("BonusScore2").GetComponent<SpriteRenderer>();
		spriteBugScore[4,0] = GameObject.Find("BC5").transform.FindChild("BonusScore1").GetComponent<SpriteRenderer>();
		spriteBugScore[4,1] = GameObject.Find("BC5").transform.FindChild("BonusScore2").GetComponent<SpriteRenderer>();
		
		SpiderCount = 0;
		// Must run before any CreateSpider call, because spiders take their targets from spiderPos
		// by index.
		RandomSpPos();
		HitConitinuos = 0;
		GameScore = GameObject.Find("GameScore").GetComponent<Text>();
		txtBubblesLeft = GameObject.Find("txtBubblesLeft").GetComponent<Text>();
		SetBubblesLeft();

		levelScore = 0;
		levelStars = 0;
		GameScore.text = levelScore.ToString();
		
		spiderHB[0] = spRed.GetComponent<HitBonus>();
		spiderHB[1] = spYellow.GetComponent<HitBonus>();
		spiderHB[2] = spGreen.GetComponent<HitBonus>();
		spiderHB[3] = spPurple.GetComponent<HitBonus>();
		spiderHB[4] = spBlue.GetComponent<HitBonus>();
		
		psIgra = GameObject.Find("Particles").GetComponent<ParticlesIgra>();
	}
	
	/// <summary>
	/// Names C1 to C5 map to bags 0 to 4, worth 20, 50, 100, 50 and 20 points, using ScoreSp
	/// indices 0, 1, 2, 1, 0. Two hits on C3 play BonusScore2 and then BonusScore1, adding 200. An
	/// unknown name adds nothing but still refreshes the label.
	/// </summary>
	public void ShowCauldronBonus(string _name){
		if(_name == "C1"){
			if(bBag1Sc1){
				animBugScore[0,0].SetTrigger("tStart");
				spriteBugScore[0,0].sprite = ScoreSp[0];
			}
			else{
				animBugScore[0,1].SetTrigger("tStart");
				spriteBugScore[0,1].sprite = ScoreSp[0];
			}
			bBag1Sc1 = !bBag1Sc1;
			levelScore += 20;
			psIgra.FallInBag(1);
		}
		else if(_name == "C2"){
			if(bBag2Sc1){
				animBugScore[1,0].SetTrigger("tStart");
				spriteBugScore[1,0].sprite = ScoreSp[1];
			}
			else{
				animBugScore[1,1].SetTrigger("tStart");								
				spriteBugScore[1,1].sprite = ScoreSp[1];
			}
			bBag2Sc1 = !bBag2Sc1;
			levelScore += 50;
			psIgra.FallInBag(2);
		}
		else if(_name == "C3"){
			if(bBag3Sc1){ 
				animBugScore[2,0].SetTrigger("tStart");
				spriteBugScore[2,0].sprite = ScoreSp[2];
			}
			else{
				animBugScore[2,1].SetTrigger("tStart");				
				spriteBugScore[2,1].sprite = ScoreSp[2];
			}
			bBag3Sc1 = !bBag3Sc1;
			levelScore += 100;
			psIgra.FallInBag(3);
		}
		else if(_name == "C4"){
			if(bBag4Sc1){
				animBugScore[3,0].SetTrigger("tStart");
				spriteBugScore[3,0].sprite = ScoreSp[1];
			}
			else{
				animBugScore[3,1].SetTrigger("tStart");								
				spriteBugScore[3,1].sprite = ScoreSp[1];
			}
			bBag4Sc1 = !bBag4Sc1;
			levelScore += 50;
			psIgra.FallInBag(4);
		}
		else if(_name == "C5"){			
			if(bBag5Sc1){
				animBugScore[4,0].SetTrigger("tStart");
				spriteBugScore[4,0].sprite = ScoreSp[0];
			}
			else{
				animBugScore[4,1].SetTrigger("tStart");								
				spriteBugScore[4,1].sprite = ScoreSp[0];
			}
			bBag5Sc1 = !bBag5Sc1;
			levelScore += 20;
			psIgra.FallInBag(5);
		}
		GameScore.text = levelScore.ToString();
	}
	
	/// <summary>
	/// Places the next spider by SpiderCount, parenting it to spiderPos at the same index and
	/// setting its start and target. Past five spiders nothing is placed, yet MissesCount is still
	/// reset on every call.
	/// </summary>
	public void CreateSpider(Vector3 startPos)
	{
		if(SpiderCount < 5){
			if(SpiderCount == 0){
				spI = spRed.transform;			
			}else if(SpiderCount == 1){
				spI = spYellow.transform;					
			}else if(SpiderCount == 2){
				spI = spGreen.transform;				
			}else if(SpiderCount == 3){
				spI = spPurple.transform;				
			}else{
				spI = spBlue.transform;				
			}
			
			spI.position = startPos;
			spiderHB[SpiderCount].StartPos = startPos;
			spiderHB[SpiderCount].EndPos = spiderPos[SpiderCount].position;
			spI.GetComponent<Transform>().parent = spiderPos[SpiderCount];
			SpiderCount++;
		}
		MainChar.MissesCount = 0;
	}
	
	/// <summary>
	/// Sends away the most recently placed spider first. With three spiders, SpiderCount drops to 2
	/// and the green one gets a target 18 units above its current position. MissesCount and the
	/// worried state update even when no spider is left.
	/// </summary>
	public void DestroySpider()
	{
		if(SpiderCount > 0){
			SpiderCount--;
			if(SpiderCount == 0){
				spI = spRed.transform;			
			}else if(SpiderCount == 1){
				spI = spYellow.transform;					
			}else if(SpiderCount == 2){
				spI = spGreen.transform;				
			}else if(SpiderCount == 3){
				spI = spPurple.transform;				
			}else{
				spI = spBlue.transform;				
			}
			spiderHB[SpiderCount].StartPos = spI.position;
			spiderHB[SpiderCount].EndPos = spI.position + spIEndPos;
		}
		MainChar.MissesCount++;		
		MainChar.NewState = MainChar.CharacterState.Worried;
	}
	
	/// <summary>
	/// Only placed spiders, the indices below SpiderCount, receive the flag.
	/// </summary>
	public void PromenaVidljivosti (bool enabled)
	{
		for (int i = 0; i < SpiderCount; i++) {
			spiderHB[i].PromenaVidljivostiBubice(enabled);
		}
	}
	
	/// <summary>
	/// Shuffles spiderPos in place with ten swaps, walking the slots cyclically and swapping each
	/// with a random slot. With five slots, i of 7 swaps slot 2. The integer Random.Range excludes
	/// its maximum, so rand stays a valid index.
	/// </summary>
	void RandomSpPos()
	{
		int rand = 0;
		for(int i = 0; i < 10; i++){
			spI = spiderPos[i % spiderPos.Length];
			rand = Mathf.FloorToInt(UnityEngine.Random.Range(0, spiderPos.Length));
			spiderPos[i%spiderPos.Length] = spiderPos[rand];
			spiderPos[rand] = spI;
		}
	}
	
	/// <summary>
	/// Finds the hit spider by transform name, calls Hit, then adds five points per DispalyHitCount
	/// as read after Hit, so a count of 3 adds 15. If no name matches, the score is unchanged.
	/// </summary>
	public void ShowSpiderBonus(string spName)
	{
		if(spName == spiderHB[0].transform.name){
			spiderHB[0].Hit();
			levelScore += spiderHB[0].DispalyHitCount * 5;
		}else if(spName == spiderHB[1].transform.name){
			spiderHB[1].Hit();
			levelScore += spiderHB[1].DispalyHitCount * 5;
		}else if(spName == spiderHB[2].transform.name){
			spiderHB[2].Hit();
			levelScore += spiderHB[2].DispalyHitCount * 5;
		}else if(spName == spiderHB[3].transform.name){
			spiderHB[3].Hit();
			levelScore += spiderHB[3].DispalyHitCount * 5;
		}else if(spName == spiderHB[4].transform.name){
			spiderHB[4].Hit();	
			levelScore += spiderHB[4].DispalyHitCount * 5;
		}
		GameScore.text = levelScore.ToString();
	}
	
	/// <summary>
	/// Adds 10 plus the streak and returns a hit sprite from HitSp index 8 upward. The clamp writes
	/// back so that HitConitinuos+8 stays within the array. With 12 sprites, a streak of 5 becomes
	/// 3, adding 13 points and returning HitSp[11].
	/// </summary>
	public Sprite GSAddBubble()
	{
		if(HitConitinuos+9 >= HitSp.Length){
			HitConitinuos = HitSp.Length - 9;
		}
		levelScore += (10 + HitConitinuos);
		GameScore.text = levelScore.ToString();
		return HitSp[HitConitinuos+8];
	}
	
	/// <summary>
	/// Unless Game.TipNivoa is "ADDB", shows BubblesLeft clamped at zero, in red at five or fewer.
	/// A negative count starts the delayed end check, and zero hides the next-bubble background.
	/// For "ADDB" the label is cleared.
	/// </summary>
	public void SetBubblesLeft()
	{
		if(Game.TipNivoa != "ADDB"){
			int val = Game.BubblesLeft;
			if(val < 0){
				StartCoroutine(WaitToShowBuyMoreBubbles());
				val = 0;
			}
			txtBubblesLeft.text = val.ToString();
			if(val <= 5){				
				txtBubblesLeft.color = Color.red;
			}else{
				txtBubblesLeft.color = Color.white;
			}
			if (val == 0) {
				GameObject.Find("NextBubbleBG").GetComponent<SpriteRenderer>().enabled=false;
			}
		}else{
			txtBubblesLeft.text = string.Empty;
		}
	}

	
	/// <summary>
	/// After half a second, unless the game was won, sends this GameObject the buy-more offer (50
	/// coins or more) or the lost-game menu.
	/// </summary>
	IEnumerator WaitToShowBuyMoreBubbles () {
		yield return new WaitForSeconds (0.5f);
		if(Game.bWinGame == false){
			if(GameData.Coins >= 50){
				SendMessage("ShowBuyMoreBubbles");
			}else{
				SendMessage("ShowLostGameMenuEnd");			
			}
			MainChar.NewState = MainChar.CharacterState.Sad;
		}
	}
	
	/// <summary>
	/// Like SetBubblesLeft but never starts the coroutine, always uses white and leaves the
	/// background alone.
	/// </summary>
	public void SetBubblesLeftBonus()
	{
		if(Game.TipNivoa != "ADDB"){
			int val = Game.BubblesLeft;
			if(val < 0){
				val = 0;
			}
			txtBubblesLeft.text = val.ToString();
				txtBubblesLeft.color = Color.white;
		}else{
			txtBubblesLeft.text = string.Empty;
		}
	}
}
