/*
 * Plays sound effects and music by name from one instance that survives scene loads. Start gathers
 * 45 effect sources and 6 music sources into arrays, records their volumes, and applies the saved
 * GameData switches. Muting sets volumes to zero instead of stopping sources, and unmuting
 * restores the recorded levels, so clips that are running keep running silently. Lookup turns a
 * name into an index, and each Play or Stop method picks the effect or the music array itself. The
 * pop and bounce methods rotate through numbered variants. Update advances the bounce timers and
 * services the queued monkey clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Audio : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to reach Awake; any later copy destroys itself there.
	/// </summary>
	public static Audio Instance = null;


	public AudioSource pop01;
	public AudioSource pop02;
	public AudioSource pop03;
	public AudioSource pop04;
	public AudioSource pop05;

	public AudioSource bubble_wrong_match;
	public AudioSource main_menu_button;
	public AudioSource bubble_shot;
	public AudioSource bubble_switch;
	public AudioSource bubble_match;
	public AudioSource bubble_bounce;
	public AudioSource bounce_spider;
	public AudioSource bounce_boiler;
	public AudioSource fire_booster_select;
	public AudioSource fire_booster;
	public AudioSource Booster_activate;
	public AudioSource animal_free;
	public AudioSource boss_begin;
	public AudioSource Boss_destroy;
	public AudioSource Boss_hurt;
	public AudioSource level_start;
	public AudioSource star_achieved;
	public AudioSource Time_running_out;
	public AudioSource Goal_sound;
	public AudioSource guy_monkey_jump;
	public AudioSource particle_goal;

	public AudioSource bounce_boiler01;
	public AudioSource bounce_boiler02;
	public AudioSource bounce_boiler03;
	public AudioSource bounce_boiler04;
	public AudioSource bounce_boiler05;

	public AudioSource guy_monkey_jump01;
	public AudioSource guy_monkey_jump02;

	public AudioSource star_achieved01;
	public AudioSource star_achieved02;
	public AudioSource star_achieved03;

	public AudioSource tnt_hit;

	public AudioSource bounce_spider01;
	public AudioSource bounce_spider02;
	public AudioSource bounce_spider03;
	public AudioSource bounce_spider04;
	public AudioSource bounce_spider05;

	public AudioSource hammer_use;



	/// <summary>
	/// Slots must line up with Lookup's effect cases; Start fills them.
	/// </summary>
	AudioSource[] AllAudio = new AudioSource[45];
	AudioSource[] AllMusic = new AudioSource[6];
	/// <summary>
	/// Volume of each source as last saved, used to restore it after a mute.
	/// </summary>
	float[] jacinaZvuka = new float[45];
	float[] jacinaMuzike = new float[6];


	public AudioSource Beat_the_time_music;
	public AudioSource Boss_level_music;
	public AudioSource Rescue_the_pet_music;
	public AudioSource Map_music;
	public AudioSource Win_level;
	public AudioSource Level_fail;	
	public AudioSource shop_coin;
	public AudioSource shop_not_enough_coins;

	bool bMusicOn=true;
	bool bFXOn=true;
	int BOILER_no = 1;
	int SPIDER_no = 1;
	int POP_no = 0;
	AudioSource happyMonkey;
	/// <summary>
	/// Static request flag that other code sets; PlayMonkeyHappyLoop clears it once the clip has
	/// started.
	/// </summary>
	public static bool bPlayHappyMonkey;

	/// <summary>
	/// Seconds since a boiler or spider bounce variant was last restarted, increased each frame in
	/// Update.
	/// </summary>
	private float timeLastPlayBounce;
	private float timeLastPlayBounceSp;

	public bool MusicEnabled {

		get { return bMusicOn; }

		set {
			if (value) {
				MusicOn ();
			} else {
				MusicOff ();
			}
		}

	}

	public bool FXEnabled {
		get { return bFXOn; }

		set {
			if (value) {
				FXOn ();
			} else {
				FXOff ();
			}
		}

	}


	void Awake () {
		if (Instance != null && Instance != this) {
			Destroy (gameObject);
		}
		else {
			DontDestroyOnLoad (gameObject);
			Instance = this;
		}
	}

	// Use this for initialization
	void Start () {


		AllAudio[0] = pop01;
		AllAudio[1] = pop02;
		AllAudio[2] = pop03;
		AllAudio[3] = pop04;
		AllAudio[4] = pop05;
		AllAudio[5] = bubble_wrong_match;
		AllAudio[6] = main_menu_button;
		AllAudio[7] = bubble_shot;
		AllAudio[8] = bubble_switch;
		AllAudio[9] = bubble_match;
		AllAudio[10] = bubble_bounce;
		AllAudio[11] = bounce_spider;
		AllAudio[12] = bounce_boiler;
		AllAudio[13] = fire_booster_select;
		AllAudio[14] = fire_booster;
		AllAudio[15] = Booster_activate;
		AllAudio[16] = animal_free;
		AllAudio[17] = boss_begin;
		AllAudio[18] = Boss_destroy;
		AllAudio[19] = Boss_hurt;
		AllAudio[20] = level_start;
		AllAudio[21] = star_achieved;
		AllAudio[22] = Time_running_out;
		AllAudio[23] = Goal_sound;
		AllAudio[24] = guy_monkey_jump;
		AllAudio[25] = particle_goal;
		AllAudio[26] = bounce_boiler01;
		AllAudio[27] = bounce_boiler02;
		AllAudio[28] = bounce_boiler03;
		AllAudio[29] = bounce_boiler04;
		AllAudio[30] = bounce_boiler05;
		AllAudio[31] = guy_monkey_jump01;
		AllAudio[32] = guy_monkey_jump02;
		AllAudio[33] = star_achieved01;
		AllAudio[34] = star_achieved02;
		AllAudio[35] = star_achieved03;
		AllAudio[36] = tnt_hit;
		AllAudio[37] = bounce_spider01;
		AllAudio[38] = bounce_spider02;
		AllAudio[39] = bounce_spider03;
		AllAudio[40] = bounce_spider04;
		AllAudio[41] = bounce_spider05;
		AllAudio[42] = hammer_use;
		AllAudio[43] = shop_coin;
		AllAudio[44] = shop_not_enough_coins;
		// Every field must be assigned in the Inspector, since this loop reads all 45 slots.
		for (int i=0; i<AllAudio.Length; i++) {
			jacinaZvuka[i] = AllAudio[i].volume;
		}

		AllMusic[0] = Beat_the_time_music;
		AllMusic[1] = Boss_level_music;
		AllMusic[2] = Rescue_the_pet_music;
		AllMusic[3] = Map_music;
		AllMusic[4] = Win_level;
		AllMusic[5] = Level_fail;
		for (int i=0; i<AllMusic.Length; i++) {
			jacinaMuzike[i] = AllMusic[i].volume;
		}

		// Setting the properties runs MusicOn/MusicOff and FXOn/FXOff, so sources start silent
		// when the saved switch is off.
		MusicEnabled = GameData.bMusic;
		FXEnabled = GameData.bSound;
	}

	void Update () {

		timeLastPlayBounce += Time.deltaTime;
		timeLastPlayBounceSp += Time.deltaTime;

		PlayMonkeyHappyLoop ();

	}


	/// <summary>
	/// Effect names map to 0–44 in AllAudio and music names to 0–5 in AllMusic, so an index is only
	/// meaningful for the array that matches the name. An unknown name returns -1, and indexing
	/// with it throws IndexOutOfRangeException.
	/// </summary>
	int Lookup(string name) {
		int indA = -1;

		switch (name) {
        case "pop01": indA = 0; break;
        case "pop02": indA = 1; break;
        case "pop03": indA = 2; break;
        case "pop04": indA = 3; break;
        case "pop05": indA = 4; break;
        case "bubble_wrong_match": indA = 5; break;
        case "main_menu_button": indA = 6; break;
        case "bubble_shot": indA = 7; break;
        case "bubble_switch": indA = 8; break;
        case "bubble_match": indA = 9; break;
        case "bubble_bounce": indA = 10; break;
        case "bounce_spider": indA = 11; break;
        case "bounce_boiler": indA = 12; break;
        case "fire_booster_select": indA = 13; break;
        case "fire_booster": indA = 14; break;
        case "Booster_activate": indA = 15; break;
        case "animal_free": indA = 16; break;
        case "boss_begin": indA = 17; break;
        case "Boss_destroy": indA = 18; break;
        case "Boss_hurt": indA = 19; break;
        case "level_start": indA = 20; break;
        case "star_achieved": indA = 21; break;
        case "Time_running_out": indA = 22; break;
        case "Goal_sound": indA = 23; break;
        case "guy_monkey_jump": indA = 24; break;
        case "particle_goal": indA = 25; break;
        case "bounce_boiler01":  indA = 26; break;
        case "bounce_boiler02":  indA = 27; break;
        case "bounce_boiler03":  indA = 28; break;
        case "bounce_boiler04":  indA = 29; break;
        case "bounce_boiler05": indA = 30; break;
        case "guy_monkey_jump01":  indA = 31; break;
        case "guy_monkey_jump02":  indA = 32; break;
        case "star_achieved01":  indA = 33; break;
        case "star_achieved02":  indA = 34; break;
        case "star_achieved03":  indA = 35; break;
        case "tnt_hit": indA = 36; break;
        case "bounce_spider01": indA = 37; break;
        case "bounce_spider02": indA = 38; break;
        case "bounce_spider03": indA = 39; break;
        case "bounce_spider04": indA = 40; break;
        case "bounce_spider05": indA = 41; break;
        case "hammer_use": indA = 42; break;
        case "shop_coin": indA = 43; break;
        case "shop_not_enough_coins": indA = 44; break;

        case "Beat_the_time_music": indA = 0; break;
        case "Boss_level_music": indA = 1; break;
        case "Rescue_the_pet_music": indA = 2; break;
        case "Map_music": indA = 3; break;
        case "Win_level": indA = 4; break;
    case "Level_fail": indA = 5; break;


}

		return indA;
	}

	public void PlaySound(string name) {
		
		int indA = Lookup(name);
		AllAudio[indA].Play();
	}

	public void PlaySoundDelay(string name, float kasnjenje) {

		StartCoroutine(PlaySDly(name,kasnjenje));

	}

	/// <summary>
	/// The lookup and playback happen only after the delay has passed.
	/// </summary>
	IEnumerator PlaySDly(string name, float kasnjenje) {

		yield return new WaitForSeconds (kasnjenje);

		int indA = Lookup(name);
		AllAudio[indA].Play();

	}

	public void PlayMusic(string name) {
		int indA = Lookup(name);

		// A track that is already playing is left alone instead of being restarted.
		if( !AllMusic[indA].isPlaying) { 
			AllMusic[indA].Play();
		}
	}

	public void StopMusic(string name) {
		int indA = Lookup(name);
		AllMusic[indA].Stop();
	}

	public void StopAllMusic() {


		for (int i=0; i<AllMusic.Length; i++) {
			if (AllMusic [i].isPlaying) {
				AllMusic[i].Stop();
			}
		}

	}


	/// <summary>
	/// Cycles through pop01 to pop05: POP_no goes 0, 1, 2, 3, 4 and back to 0.
	/// </summary>
	public void PlayPOP() {

		AllAudio [POP_no].Play ();
		POP_no++;
		if (POP_no > 4) {
			POP_no = 0;
		}

	}

	public void PlaySoundBounce() {

		// BOILER_no runs 1–5, so the name is bounce_boiler01 to bounce_boiler05, which are indices
		// 26–30.
		int indA = Lookup("bounce_boiler0"+BOILER_no.ToString());



		// A variant restarts if it is idle or more than 0.8 s have passed since the last restart;
		// otherwise nothing plays, but the counter still advances. Stop makes Play start from the
		// beginning of the clip.
		if (!AllAudio[indA].isPlaying || timeLastPlayBounce > 0.8f) {
			AllAudio [indA].Stop ();
			timeLastPlayBounce = 0;
			AllAudio[indA].Play();
		}

		BOILER_no++;
		if (BOILER_no > 5) {
			BOILER_no = 1;
		}

	}

	public void PlaySoundBounceSpider() {

		// Same rotation and 0.8 s rule as PlaySoundBounce, over bounce_spider01–05 (indices 37–41)
		// with its own timer.
		int indA = Lookup("bounce_spider0"+SPIDER_no.ToString());



		if (!AllAudio[indA].isPlaying || timeLastPlayBounceSp > 0.8f) {
			AllAudio [indA].Stop ();
			timeLastPlayBounceSp = 0;
			AllAudio[indA].Play();
		}

		SPIDER_no++;
		if (SPIDER_no > 5) {
			SPIDER_no = 1;
		}

	}

	public void PlayMonkeyHappyLoop() {

		if (bPlayHappyMonkey) {

			// While the clip is still playing the flag stays set, so the request is retried on a
			// later frame.
			if ((happyMonkey == null)||(!happyMonkey.isPlaying)) {

				// Both branches pick index 31, guy_monkey_jump01.
				if (Random.Range (0, 2) > 1) {
					happyMonkey = AllAudio [31];
				} else {
					happyMonkey = AllAudio [31];
				}

				happyMonkey.Play ();
				bPlayHappyMonkey = false;

			} 
		}
	}

	public void PlayBtnClick() {

		// Stopping first makes repeated clicks restart the sound from its start.
		if (AllAudio [6].isPlaying) {
			AllAudio[6].Stop();
		}
		AllAudio[6].Play();

	}

	public void MusicOn() {
		bMusicOn = true;

		for (int i=0; i<AllMusic.Length; i++) {
			AllMusic[i].volume = jacinaMuzike[i];
		}
	}
	/// <summary>
	/// The levels saved here are whatever the sources hold at this moment, and MusicOn restores
	/// exactly these.
	/// </summary>
	public void MusicOff() {
		bMusicOn = false;
		for (int i=0; i<AllMusic.Length; i++) {
			jacinaMuzike [i] = AllMusic [i].volume;
			AllMusic[i].volume = 0;
		}
	}

	public void FXOn() {
		bFXOn = true;
		for (int i=0; i<AllAudio.Length; i++) {

			AllAudio[i].volume = jacinaZvuka[i];
		}
	}
	/// <summary>
	/// As in MusicOff, the current volumes are saved before zeroing, and FXOn restores them.
	/// </summary>
	public void FXOff() {
		bFXOn = false;
		for (int i=0; i<AllAudio.Length; i++) {
			jacinaZvuka[i] = AllAudio[i].volume;
			AllAudio[i].volume = 0;
		}
	}
}
