/*
 * Crossfades one ambient sound per map region according to how far the map's ScrollRect is
 * scrolled vertically. Start turns each region marker's height into a 0–1 fraction of the span
 * from Dole to Gore. UpdateSound then runs every 0.2 s, compares the scroll position with those
 * fractions, and sets each region's volume, scaled by a short fade-in. While the shared Audio
 * component reports effects off, every region is silenced.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmbientSound : MonoBehaviour {


	public AudioSource amb_green_part_map;
	public AudioSource amb_green_part_map_random01;
	public AudioSource amb_green_part_map_random02;
	public AudioSource amb_green_part_map_random03;
	public AudioSource amb_desert;
	public AudioSource amb_volcano;
	public AudioSource amb_water;

	public AudioSource[] RegijeSounds;
	public float[] RegijeVol;

	ScrollRect sr;

	public Transform Gore;
	public Transform Dole;
	public Transform[] Regije;
	/// <summary>
	/// Marker heights as fractions of the Dole-to-Gore span, one per Regije entry; RegijeSounds
	/// needs at least as many entries.
	/// </summary>
	public float[] normaReg;

	private float range;
	private float sliderVal;
	private float Transition = 3f;
	/// <summary>
	/// Crossfade half-width as a fraction of the span, derived from Transition in world units.
	/// </summary>
	private float TransitionNorm = 2f;
	private bool bGreenPart;
	private float fadeIn;


	Audio AUDIO;
	bool bMute;
	

	// Use this for initialization
	void Start () {

		AUDIO = GameObject.Find ("AUDIO").GetComponent<Audio> ();
		sr = GameObject.Find ("ScrollAll").GetComponent<ScrollRect> ();

		normaReg = new float[Regije.Length];
		RegijeVol = new float[Regije.Length];
		range = Gore.position.y - Dole.position.y;

		float norm = 0f;
		TransitionNorm = Transition/range;

		for (int i=0; i<Regije.Length; i++) {
			norm = (Regije[i].position.y - Dole.position.y)/range;
			normaReg[i] = norm;
			RegijeSounds[i].volume = 0;
		}

		InvokeRepeating ("UpdateSound", 0f, 0.2f);
		
	}

	void UpdateSound(){
		if (AUDIO.FXEnabled) {

			bMute = false;

			if (fadeIn < 1) {
				fadeIn += 0.2f*2; // one step of the 0.2 s repeat, so the fade-in takes half a second
			} else {
				fadeIn = 1f;
			}

			TransitionNorm = Transition/range;


			sliderVal = sr.verticalNormalizedPosition;

			
			// Region i fades in around normaReg[i], holds at 1, then fades out around
			// normaReg[i-1]. Example: TransitionNorm 0.1, markers 0.6 and 0.2, and scroll 0.2 give
			// region 1 a volume of 1 - 0.1/0.2 = 0.5 and region 0 a volume of (0.3 - 0.2)/0.2 =
			// 0.5.
			for (int i=(Regije.Length-1); i>0; i--) { // 2,1,0

				RegijeSounds[i].volume = 0;
				if (sliderVal <= (normaReg[i] + TransitionNorm) && sliderVal > (normaReg[i] - TransitionNorm)) {
					RegijeSounds[i].volume = (normaReg[i] + TransitionNorm - sliderVal) / (2f * TransitionNorm);
				} else if (sliderVal <= (normaReg[i] - TransitionNorm) && sliderVal > (normaReg[i - 1] + TransitionNorm)) {
					RegijeSounds[i].volume = 1f;
				} else if (sliderVal <= (normaReg[i - 1] + TransitionNorm) && sliderVal > (normaReg[i - 1] - TransitionNorm)) {
					RegijeSounds[i].volume = 1 - ((normaReg[i - 1] + TransitionNorm - sliderVal) / (2f * TransitionNorm));
				}
				RegijeVol[i] = RegijeSounds[i].volume;

			}
			// Region 0 has no lower marker, so it stays at 1 down to the bottom.
			RegijeSounds [0].volume = 0;
			if (sliderVal <= (normaReg [0] + TransitionNorm) && sliderVal > (normaReg [0] - TransitionNorm)) {
				RegijeSounds [0].volume = (normaReg [0] + TransitionNorm - sliderVal) / (2f * TransitionNorm);
			} else if (sliderVal <= (normaReg [0] - TransitionNorm)) {
				RegijeSounds [0].volume = 1f;
			}
			RegijeVol[0] = RegijeSounds [0].volume;

			// RegijeVol keeps the volumes from before this scaling.
			if (fadeIn < 1) {
				for (int i = 0; i < Regije.Length; i++) {
					RegijeSounds [i].volume = RegijeSounds [i].volume * fadeIn;
				}
			}

		} else {

			// bMute makes the zeroing run once, not every tick.
			if (!bMute) {
				// utisaj svaki sound
				bMute = true;
				for (int i = 0; i < Regije.Length; i++) {
					RegijeSounds [i].volume = 0;
				}
			}


		}

	}
}
