/*
 * Plays the level scene's particle effects: a burst for each of five bugs, a looping confetti and
 * fireworks show, and one-, two- and three-star effects. The star effects take turns: flags mark
 * which one is playing, each is switched off 2.5 seconds after it starts, and the two- and
 * three-star calls wait for a playing one to finish before they begin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// ###MONKEY DASH PRO ### 
/// Name: ParticlesIgra
/// Duty: Manage all particles
/// Use: Attached to a Special Effects GameObject
/// ___________________________________________________________________________________________________
/// </summary>

public class ParticlesIgra : MonoBehaviour
{
    //_-------------------------------------------_
    public ParticleSystem psBug01;
    public ParticleSystem psBug02;
    public ParticleSystem psBug03;
    public ParticleSystem psBug04;
    public ParticleSystem psBug05;
    public ParticleSystem psConfetti;
    public ParticleSystem psRedFireworks;
    public ParticleSystem psGreenFireworks;
    public ParticleSystem psGetStar;
	public ParticleSystem psGetStar2;
	public ParticleSystem psGetStar3;
	
	bool b1StarPlay=false;
	bool b2StarsPlay=false;
	bool b3StarsPlay=false;

    // ---------------------------------------------------------------
    void Start()
    {
        // The star effects draw on the UI sorting layer; children named eff_volumetric, and every
        // child of the one-star effect, get order -10 so they draw behind the parts at -8.
        psGetStar.GetComponent<Renderer>().sortingLayerName = "UI";
		psGetStar.GetComponent<Renderer>().sortingOrder=-8;
		foreach (Transform s in psGetStar.transform)
		{
			s.GetComponent<Renderer>().sortingLayerName = "UI";
			s.GetComponent<Renderer>().sortingOrder=-10;
		}
		foreach (Transform s in psGetStar2.transform)
		{
			s.GetComponent<Renderer>().sortingLayerName = "UI";
			if(s.name=="eff_volumetric")
				s.GetComponent<Renderer>().sortingOrder=-10;
			else s.GetComponent<Renderer>().sortingOrder=-8;
		}
		foreach (Transform s in psGetStar3.transform)
		{
			s.GetComponent<Renderer>().sortingLayerName = "UI";
			if(s.name=="eff_volumetric")
				s.GetComponent<Renderer>().sortingOrder=-10;
			else s.GetComponent<Renderer>().sortingOrder=-8;
		}
    }

    // ---------------------------------------------------------------
    void Update()
    {
    }

    // ---------------------------------------------------------------
    public void FallInBag(int bugNo)
    {
        // bugNo 1 to 5 picks an effect and any other value does nothing; a burst still running is
        // not restarted.
        switch (bugNo)
        {
            case 1:
                if (psBug01.isStopped)
                    psBug01.Play();
                break;
            case 2:
                if (psBug02.isStopped)
                    psBug02.Play();
                break;
            case 3:
                if (psBug03.isStopped)
                    psBug03.Play();
                break;
            case 4:
                if (psBug04.isStopped)
                    psBug04.Play();
                break;
            case 5:
                if (psBug05.isStopped)
                    psBug05.Play();
                break;
        }
    }

    /// <summary>
    /// The three objects are activated first, since a system on an inactive object does not play;
    /// red starts through the PlayFireworksRed loop instead of directly.
    /// </summary>
    public void Confetti()
    {
        psConfetti.gameObject.SetActive(true);
        psRedFireworks.gameObject.SetActive(true);
        psGreenFireworks.gameObject.SetActive(true);
        psConfetti.Play();
        psGreenFireworks.Play();
        StartCoroutine("PlayFireworksRed");
    }
    float time1 = 0.7f;
    /// <summary>
    /// Each round waits time1, restarts the red burst from its beginning by Stop and then Play one
    /// frame later, waits 0.5 s and picks a new time1 between 0.3 and 0.7 s. time1 starts at 0.7
    /// and keeps its last random value between shows.
    /// </summary>
    private IEnumerator PlayFireworksRed()
    {
        yield return new WaitForSeconds(time1);
        psRedFireworks.Stop();
        yield return new WaitForEndOfFrame();
        psRedFireworks.Play();
        yield return new WaitForSeconds(0.5f);
        time1 = Random.Range(0.3f, 0.7f);
        // This recursion never ends on its own; ConfettiStop stops it.
        StartCoroutine("PlayFireworksRed");
    }

    public void ConfettiStop()
    {
        // Stopping by name matches the string form used to start the loop in Confetti and in
        // PlayFireworksRed itself.
        StopCoroutine("PlayFireworksRed");
        psConfetti.Stop();
        psConfetti.gameObject.SetActive(false);
        psRedFireworks.Stop();
        psGreenFireworks.Stop();
        psRedFireworks.gameObject.SetActive(false);
        psGreenFireworks.gameObject.SetActive(false);
    }

    #region StarPlay
    //=========================================================
    private IEnumerator GetStarStop()
    {
        // Each stop coroutine clears its flag after 2.5 s, which is what lets a waiting two- or
        // three-star call go ahead.
        yield return new WaitForSeconds(2.5f);
        psGetStar.Stop();
        psGetStar.gameObject.SetActive(false);
        b1StarPlay = false;
    }
    private IEnumerator GetStar2Stop()
    {
        yield return new WaitForSeconds(2.5f);
        psGetStar2.Stop();
        psGetStar2.gameObject.SetActive(false);
        b2StarsPlay = false;
    }
    private IEnumerator GetStar3Stop()
    {
        yield return new WaitForSeconds(2.5f);
        psGetStar3.Stop();
        psGetStar3.gameObject.SetActive(false);
        b3StarsPlay = false;
    }
    /// <summary>
    /// The one-star effect never waits; Stop before Play restarts it from the beginning if it is
    /// already running.
    /// </summary>
    public void GetStarPlay()
    {
        psGetStar.gameObject.SetActive(true);
        psGetStar.Stop();
        psGetStar.Play();
        b1StarPlay = true;
        StartCoroutine(GetStarStop());
    }
    public void Get2StarsPlay()
    {
        // Starts only when neither the one- nor the three-star effect is marked playing. With
        // three stars playing the request is dropped; otherwise it retries after the one-star
        // effect's remaining time, duration minus time.
        if (!b1StarPlay && !b3StarsPlay)
        {
            psGetStar2.gameObject.SetActive(true);
            psGetStar2.Stop();
            psGetStar2.Play();
            b2StarsPlay = true;
            StartCoroutine(GetStar2Stop());
        }
        else
        {
            if (!b3StarsPlay)
                Invoke("Get2StarsPlay", psGetStar.duration - psGetStar.time);
        }
    }
    public void Get3StarsPlay()
    {
        // Same gating as Get2StarsPlay, except that it waits on whichever of the one- or two-star
        // effects is playing instead of being dropped.
        if (!b1StarPlay && !b2StarsPlay)
        {
            psGetStar3.gameObject.SetActive(true);
            psGetStar3.Stop();
            psGetStar3.Play();
            b3StarsPlay = true;
            StartCoroutine(GetStar3Stop());
        }
        else
        {
            // Retried once the playing one- or two-star effect finishes.
            if (b1StarPlay)
                Invoke("Get3StarsPlay", psGetStar.duration - psGetStar.time);
            else if (b2StarsPlay)
                Invoke("Get3StarsPlay", psGetStar2.duration - psGetStar2.time);
        }
    }
    //=========================================================
    #endregion
}
