/*
 * Plays matching Spine animations on two skeletons, the hands and the body, driven by the static
 * NewState that other code sets. Update compares NewState with LastState and acts only on a
 * change, so each requested state starts once, and one-shot states queue idle_01 after them. Both
 * states are static, so every instance shares them.
 */
using UnityEngine;
using Spine;
using Spine.Unity;


/// <summary>
/// ###MONKEY DASH PRO ### 
/// Name: Monkey
/// Duty: Hand and Body animations for monkey on the top of the screen (guns)
/// Use: Attached to GUI Interfejs GameObject
/// ___________________________________________________________________________________________________
/// </summary>

public class Monkey : MonoBehaviour
{
    public enum CharacterState
    {
        Idle = 0, Happy = 1, Fire = 2, ShootLeft = 3, ShootTop = 4, ShootRight = 5, HappyWin = 6
    }

    public static CharacterState NewState = CharacterState.Idle;
    private SkeletonAnimation skeletonAnim_Hands;
    private SkeletonAnimation skeletonAnim_Body;

    public static CharacterState LastState = CharacterState.Idle;
    private Audio AUDIO;

    void Start()
    {
        AUDIO = GameObject.Find("AUDIO").GetComponent<Audio>();

        // FindChild expects children named shooter_monkey_hands and shooter_monkey; both skeletons
        // get the same animations at each step so they stay in step.
        skeletonAnim_Hands = transform.FindChild("shooter_monkey_hands").GetComponent<SkeletonAnimation>();
        skeletonAnim_Body = transform.FindChild("shooter_monkey").GetComponent<SkeletonAnimation>();

        skeletonAnim_Hands.state.AddAnimation(0, "idle_01", true, 0.0f);
        skeletonAnim_Body.state.AddAnimation(0, "idle_01", true, 0.0f);

        // Only the hands skeleton reports End; it resets NewState to Idle without touching
        // LastState, so the next Update sets idle_01 on both skeletons unless LastState is already
        // Idle.
        skeletonAnim_Hands.state.End += delegate
        {
            NewState = CharacterState.Idle;
        };

        // Cleared on every Start and raised again only by the HappyWin state.
        Audio.bPlayHappyMonkey = false;
    }

    void Update() 
	{
 
        if (LastState == NewState) return;
        switch (NewState)
        {
            // Random.Range(0,2) with ints returns 0 or 1, so each jump sound plays about half the
            // time.
            case CharacterState.Happy:
			
			//Sound monkey+scream
			if(UnityEngine.Random.Range(0,2)>0)
				AUDIO.PlaySound("guy_monkey_jump02");
			  else
				AUDIO.PlaySound("guy_monkey_jump01");
			
                    skeletonAnim_Hands.state.SetAnimation(0, "happy", false);
                    skeletonAnim_Body.state.SetAnimation(0, "happy", false);

                    skeletonAnim_Hands.state.AddAnimation(0, "idle_01", true, 0.0f);
                    skeletonAnim_Body.state.AddAnimation(0, "idle_01", true, 0.0f);
               
                    break;

                case CharacterState.Idle:
                    skeletonAnim_Hands.state.SetAnimation(0, "idle_01", true);
                    skeletonAnim_Body.state.SetAnimation(0, "idle_01", true);

                    break;

                // Fire loops with nothing queued and lasts until another state is set.
                case CharacterState.Fire:
                    skeletonAnim_Hands.state.SetAnimation(0, "idle_fire", true);
                    skeletonAnim_Body.state.SetAnimation(0, "idle_fire", true);

                    break;

                case CharacterState.ShootLeft:
                    skeletonAnim_Hands.state.SetAnimation(0, "shoot_left", false);
                    skeletonAnim_Body.state.SetAnimation(0, "shoot_left", false);

                    skeletonAnim_Hands.state.AddAnimation(0, "idle_01", true, 0.0f);
                    skeletonAnim_Body.state.AddAnimation(0, "idle_01", true, 0.0f);


                    break;

                case CharacterState.ShootTop:
                    skeletonAnim_Hands.state.SetAnimation(0, "shoot_top", false);
                    skeletonAnim_Body.state.SetAnimation(0, "shoot_top", false);

                    skeletonAnim_Hands.state.AddAnimation(0, "idle_01", true, 0.0f);
                    skeletonAnim_Body.state.AddAnimation(0, "idle_01", true, 0.0f);

                    break;

                case CharacterState.ShootRight:
                    skeletonAnim_Hands.state.SetAnimation(0, "shoot_right", false);
                    skeletonAnim_Body.state.SetAnimation(0, "shoot_right", false);

                    skeletonAnim_Hands.state.AddAnimation(0, "idle_01", true, 0.0f);
                    skeletonAnim_Body.state.AddAnimation(0, "idle_01", true, 0.0f);

                    break;

                // HappyWin loops happy on both skeletons with nothing queued after it, and raises
                // Audio.bPlayHappyMonkey.
                case CharacterState.HappyWin:

                Audio.bPlayHappyMonkey = true;
					skeletonAnim_Hands.state.SetAnimation(0, "happy", true);
					skeletonAnim_Body.state.SetAnimation(0, "happy", true);
                    break;
            }

        // Recorded after the switch, so an unchanged NewState is ignored on later frames.
        LastState = NewState;
    }
}
