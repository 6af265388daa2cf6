using UnityEngine;
using Spine;
using Spine.Unity;


/// <summary>
/// ###MONKEY DASH PRO ### 
/// Name: MainChar
/// Duty: This script is for animation on the monkey within GUI (behind objectives, left corner) 
/// Use: Animations: Happy, Idle, Sad(Negative), Sad_Idle, Worried, Shoot, HappyWin
/// ___________________________________________________________________________________________________
/// </summary>
public class MainChar : MonoBehaviour 
{
    public enum CharacterState
	{
		Idle = 0, Happy = 1, Sad = 2, Sad_Idle = 3, Worried = 4, Shoot = 5, HappyWin = 6
	}
	
	/// <summary>
	/// Static, so every instance and other scripts drive one shared state; a state is played only
	/// when it differs from the last one.
	/// </summary>
	public static  CharacterState NewState = CharacterState.Idle;
	private CharacterState LastState;

	private SkeletonAnimation skeletonAnimation;

	public static int MissesCount = 0;
	// ---------------------------------------------------------------
	void Start () {
        skeletonAnimation = transform.GetComponent<SkeletonAnimation>();
        // When any queued track entry ends, the state returns to Idle, so the next request of the
        // same state plays again. LastState follows, so Update leaves the queued animation playing.
        skeletonAnimation.state.End += delegate
        {
            NewState = CharacterState.Idle;
            LastState = NewState;
        };
    }

    void Update() 
	{
        if (LastState == NewState) return;
        switch (NewState) {
        case CharacterState.Happy:
                    skeletonAnimation.state.SetAnimation(0, "happy", false);
                    skeletonAnimation.state.AddAnimation(0, "idle", true, 0f);
			break;
			
		case CharacterState.Idle:
                    skeletonAnimation.state.SetAnimation(0,"idle",true);
                    break;

		case CharacterState.Sad:
                    skeletonAnimation.state.SetAnimation(0, "sad", false);  
                    skeletonAnimation.state.AddAnimation(0, "sad_idle", true, 0f);

                    break;
			
		case CharacterState.Worried:
			// The worried animation plays only on the third miss and then resets the count. At
			// other counts, Worried still becomes LastState without any animation.
			if(MissesCount==3)
			{
                        
                        skeletonAnimation.state.SetAnimation(0, "worried", false);
                        skeletonAnimation.state.AddAnimation(0, "idle", true, 0f);
                        MissesCount = 0;
			}
			break;
			

		case CharacterState.Shoot:
                    skeletonAnimation.state.SetAnimation(0, "shoot", false);
                    skeletonAnimation.state.AddAnimation(0, "idle", true, 0f);
                    break;
			
		case CharacterState.HappyWin:
                    skeletonAnimation.state.SetAnimation(0, "happy", false);
                    // The looping "win" never ends, so the "idle" queued after it is never
                    // reached.
                    skeletonAnimation.state.AddAnimation(0, "win", true, 0f);
                    skeletonAnimation.state.AddAnimation(0, "idle", true, 0f);
			break;
		}

        LastState = NewState;
    }
}
