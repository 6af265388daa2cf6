/// <summary>
/// Turns one-finger pointer input into aiming for a bubble cannon, and on release asks components
/// on the same object, through SendMessage, to shoot or to swap in the next bubble. Update runs
/// only while the Game flags and bEnabled allow it, and handles press, drag and release.
/// TestActiveArea classifies each pointer point: a valid aim sets targetRot, and a point on the
/// next-bubble circle marks a swap. Podesi traces a ray that reflects off two side walls and stores
/// where it meets a bubble in the static DistHLP. The aim dot sprites are created once in Start and
/// restyled by ZameniBojuNisana (plain mode) or ZameniBojuNisanaLaer (laser mode).
/// </summary>
public class Cannon : UnityEngine.MonoBehaviour {
    public static float AimMaxTime = 2f;
    /// <summary>
    /// Number of aim helper copies CreateAimHelpers makes, each given its index as RB.
    /// </summary>
    public static int HelpersOnScreen = 72;
    /// <summary>
    /// Gates Update. Start clears it, and Clouds.EndAnimOut sets it again in the game scene unless
    /// the level menu is shown.
    /// </summary>
    public static bool bEnabled = true;
    /// <summary>
    /// Update calls ZameniBojuNisanaLaer only while this is false, and that method sets it back to
    /// true.
    /// </summary>
    public static bool bZamenjenLaser = true;
    private System.Collections.Generic.List<AimHelper> HelpersPool = new System.Collections.Generic.List<AimHelper>();
    public UnityEngine.Transform BubbleCannon;
    private UnityEngine.Transform AIM;
    public UnityEngine.Transform BubbleNext;
    private UnityEngine.CircleCollider2D NextBubbleBG;
    public UnityEngine.GameObject aimHelper;
    private System.Collections.Generic.List<UnityEngine.SpriteRenderer> AimHelpersSpr = new System.Collections.Generic.List<UnityEngine.SpriteRenderer>();
    /// <summary>
    /// Advanced in Update by twice the frame time and reset before it would pass 8, so it cycles
    /// through 0..8 in about 4 s.
    /// </summary>
    public static float AimTime;
    public UnityEngine.ParticleSystem psStars;
    public UnityEngine.Color red;
    public UnityEngine.Color green;
    public UnityEngine.Color blue;
    public UnityEngine.Color yellow;
    public UnityEngine.Color purple;
    private Interfejs interfejs;
    private UnityEngine.Quaternion targetRot;
    /// <summary>
    /// Colour name that ZameniBojuNisana matches. Null or any other value leaves the dots white.
    /// </summary>
    public static string _color;
    /// <summary>
    /// True while a press is being tracked as an aim or as a swap gesture.
    /// </summary>
    public static bool bAim;
    /// <summary>
    /// Where the current press began. TestActiveArea moves it to the latest point when the angle
    /// falls outside the allowed arc.
    /// </summary>
    private UnityEngine.Vector3 mouseStartPos;
    private UnityEngine.Vector3 mousePos;
    private bool bZameni;
    /// <summary>
    /// World y of the first bubble the aim ray hit, or a fixed fallback of 14 or 8 when the trace
    /// ends early.
    /// </summary>
    public static float DistHLP;
    public UnityEngine.Transform AimStart;
    private UnityEngine.Vector3 BDir;
    private bool bEnd;
    private int frameCount;
    private Cannon.ChangeBubbleState changeBubbleState = Cannon.ChangeBubbleState.test;
    public float pomX;
    public float pomY;
    /// <summary>
    /// test means not yet classified; change means the press is on the next-bubble circle;
    /// no_change means it left or never touched that circle, so it can no longer become a swap.
    /// </summary>
    private enum ChangeBubbleState {
        no_change,
        change,
        test,
    }
    private int skipFrames = 1;
    /// <summary>
    /// World x positions of the side walls where Podesi reflects the aim ray.
    /// </summary>
    private float XLimitLeft = -4.6f;
    private float XLimitRight = 4.6f;
    private void Start() {
        bEnabled = false;
        interfejs = base.gameObject.GetComponent<Interfejs>();
        // Only one touch is reported, so a second finger does not disturb the gesture read through
        // the mouse API.
        UnityEngine.Input.multiTouchEnabled = false;
        // These Find calls need objects with exactly these names in the scene; Find returns null
        // otherwise and the following member access throws.
        BubbleCannon = UnityEngine.GameObject.Find("BubbleCannon").transform;
        AIM = UnityEngine.GameObject.Find("AIM").transform;
        targetRot = BubbleCannon.rotation;
        CreateAimHelpers();
        NextBubbleBG = UnityEngine.GameObject.Find("NextBubbleBG").GetComponent<UnityEngine.CircleCollider2D>();
        // Runs after CreateAimHelpers so the sprites exist to be coloured.
        ZameniBojuNisana();
    }
    private void CreateAimHelpers() {
        for (var i = 0; i < HelpersOnScreen; i++) {
            var helper = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(aimHelper);
            helper.GetComponent<AimHelper>().RB = i;
            // Parenting under AIM makes the dots move with that object.
            helper.transform.parent = AIM;
            AimHelpersSpr.Add(helper.GetComponent<UnityEngine.SpriteRenderer>());
        }
    }
    public void ZameniBojuNisana() {
        // In laser mode the dot style comes from ZameniBojuNisanaLaer instead.
        if (!Game.bLaserAimHelper) {
            UnityEngine.Color aimColor = new UnityEngine.Color(1f, 1f, 1f, 1f);
            switch (_color) {
            case "red":
                aimColor = red;
                break;
            case "green":
                aimColor = green;
                break;
            case "yellow":
                aimColor = yellow;
                break;
            case "blue":
                aimColor = blue;
                break;
            case "purple":
                aimColor = purple;
                break;
            }
            foreach (UnityEngine.SpriteRenderer sprite in AimHelpersSpr) {
                // Restores full scale, undoing the 0.6 scale that laser mode applies.
                sprite.transform.localScale = UnityEngine.Vector3.one;
                sprite.color = aimColor;
            }
        }
    }
    /// <summary>
    /// Points the cannon straight up, reruns the ray trace so DistHLP matches that direction, then
    /// shrinks the dots to 0.6 and paints them red.
    /// </summary>
    public void ZameniBojuNisanaLaer() {
        targetRot = UnityEngine.Quaternion.identity;
        RotateCannon();
        Podesi();
        var laserColor = red;
        foreach (var sprite in AimHelpersSpr) {
            sprite.transform.localScale = 0.6f * UnityEngine.Vector3.one;
            sprite.color = laserColor;
        }
        bZamenjenLaser = true;
    }
    private void Update() {
        if (!Game.bMoveBubbles && bEnabled && !Game.bEndGame && !Game.bHammer) {
            // Example: with AimTime at 7.9 and a delta of 0.2, the sum 8.1 exceeds 8, so AimTime
            // resets to 0 and ends the frame at 0.2.
            var delta = UnityEngine.Time.deltaTime * 2f;
            if (AimTime + delta > 8f) {
                AimTime = 0f;
            }
            AimTime += delta;
            if (Game.bLaserAimHelper) {
                if (!bZamenjenLaser) {
                    ZameniBojuNisanaLaer();
                }
                AimHelper.bEnabled = true;
            }
            if (UnityEngine.Input.GetMouseButtonDown(0)) {
                // Presses that start over UI elements are ignored entirely.
                if (!interfejs.IsPointerOverUIObject(UnityEngine.Input.mousePosition)) {
                    bAim = false;
                    // Resets to test so TestActiveArea can classify this new press against the
                    // next-bubble circle.
                    changeBubbleState = Cannon.ChangeBubbleState.test;
                    mousePos = UnityEngine.Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
                    // Start equals current here, so the first TestActiveArea call passes its
                    // same-side check whatever the point is.
                    mouseStartPos = mousePos;
                    if (TestActiveArea()) {
                        AimHelper.bEnabled = true;
                        bAim = true;
                        psStars.Play();
                        if (Game.bLaserAimHelper) {
                            ZameniBojuNisanaLaer();
                        }
                    } else {
                        // Laser mode keeps its helpers visible even when the press is not an aim.
                        if (!Game.bLaserAimHelper) {
                            AimHelper.bEnabled = false;
                        }
                        psStars.Stop();
                    }
                }
            } else if (bAim) {
                mousePos = UnityEngine.Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
                if (TestActiveArea()) {
                    AimHelper.bEnabled = true;
                    if (!psStars.isPlaying) {
                        psStars.Play();
                    }
                    // A release while the point is a valid aim fires, then aiming ends.
                    if (UnityEngine.Input.GetMouseButtonUp(0)) {
                        ShootBubble();
                        AimHelper.bEnabled = false;
                        bAim = false;
                        psStars.Stop();
                    }
                } else {
                    if (!Game.bLaserAimHelper) {
                        AimHelper.bEnabled = false;
                    }
                    psStars.Stop();
                    if (UnityEngine.Input.GetMouseButtonUp(0)) {
                        // A release outside the valid area swaps only if the gesture is still on
                        // the circle and Game.bChangeEnabled allows it.
                        if (changeBubbleState == Cannon.ChangeBubbleState.change && Game.bChangeEnabled) {
                            ChangeBubble();
                        } else {
                            changeBubbleState = Cannon.ChangeBubbleState.test;
                        }
                        bAim = false;
                        psStars.Stop();
                    }
                }
                // Podesi reads the cannon's current rotation, which RotateCannon below updates
                // after this call.
                if (bAim) {
                    Podesi();
                }
            } else if (UnityEngine.Input.GetMouseButtonUp(0)) {
                // A release with no active aim swaps only when the press was marked as change.
                if (changeBubbleState == Cannon.ChangeBubbleState.change) {
                    ChangeBubble();
                } else {
                    changeBubbleState = Cannon.ChangeBubbleState.test;
                }
                bAim = false;
                psStars.Stop();
            }
            // Rotation is applied in every enabled frame and snaps straight to targetRot, with no
            // easing.
            RotateCannon();
        } else if (psStars.isPlaying) {
            psStars.Stop();
        }
    }
    /// <summary>
    /// Ends any gesture in progress. Helpers stay visible in laser mode.
    /// </summary>
    public void IskluciNisan() {
        if (!Game.bLaserAimHelper) {
            AimHelper.bEnabled = false;
        }
        psStars.Stop();
        bAim = false;
        psStars.Stop();
    }
    /// <summary>
    /// Returns true only for a valid aim point, and sets targetRot in that case. It also updates
    /// bAim, changeBubbleState and mouseStartPos. Points at or below y = -5.5 are always rejected.
    /// </summary>
    private bool TestActiveArea() {
        if (mousePos.y > -5.5f) {
            // While the state is change, the circle is tested again each frame, so dragging off
            // the circle turns it into no_change and the gesture may then aim.
            if (changeBubbleState != Cannon.ChangeBubbleState.no_change) {
                if (NextBubbleBG.OverlapPoint(mousePos)) {
                    changeBubbleState = Cannon.ChangeBubbleState.change;
                    bAim = true;
                    // Returns false so Update does not treat the press as an aim, but bAim stays
                    // true so the release can still swap.
                    return false;
                } else {
                    changeBubbleState = Cannon.ChangeBubbleState.no_change;
                }
            }
            // The press and the current point must lie on the same side of the cannon's height. A
            // drag that crosses that height is rejected until the start point moves.
            if (mouseStartPos == mousePos || (mouseStartPos.y >= BubbleCannon.position.y && mousePos.y >= BubbleCannon.position.y) || (mouseStartPos.y < BubbleCannon.position.y && mousePos.y < BubbleCannon.position.y)) {
                bAim = true;
                var dir = mousePos - BubbleCannon.position;
                // The angle is in degrees, measured from +x, so a touch
                // straight above gives 90 and a z rotation of 0, which points up.
                var angle = UnityEngine.Mathf.Atan2(dir.y, dir.x) * UnityEngine.Mathf.Rad2Deg;
                if (angle >= 0f) {
                    // Example: a touch up-left at 135° gives z = 45, tilting the barrel up-left
                    // toward the touch.
                    if (angle > 15f && angle < 165f) {
                        targetRot = UnityEngine.Quaternion.Euler(0f, 0f, angle - 90f);
                        return true;
                    } else if (angle < 15f) {
                        angle = 15f;
                    } else {
                        angle = 165f;
                    }
                    mouseStartPos = mousePos;
                } else if (angle < 0f) {
                    // Touches below the cannon aim the opposite way. Example: a touch at -60°
                    // (down-right) gives z = 30, which points up-left.
                    if (angle < -15f && angle > -165f) {
                        targetRot = UnityEngine.Quaternion.Euler(0f, 0f, angle + 90f);
                        return true;
                    } else if (angle > -15f) {
                        angle = -15f;
                    } else {
                        angle = -165f;
                    }
                    mouseStartPos = mousePos;
                }
            }
            return false;
        } else {
            return false;
        }
    }
    /// <summary>
    /// Turns the cannon's z rotation into a unit direction (pomX = -sin, pomY = cos) and follows a
    /// 20-unit segment that reflects between the side walls until it meets a bubble or a fallback
    /// applies.
    /// </summary>
    private void Podesi() {
        int side = 1;
        pomY = UnityEngine.Mathf.Cos(BubbleCannon.rotation.eulerAngles.z * UnityEngine.Mathf.Deg2Rad);
        pomX = -UnityEngine.Mathf.Sin(BubbleCannon.rotation.eulerAngles.z * UnityEngine.Mathf.Deg2Rad);
        BDir = new UnityEngine.Vector3(20f * pomX, 20f * pomY, 0f);
        var rayStart = AimStart.position;
        var rayEnd = AimStart.position + BDir;
        // In this mode no trace runs and DistHLP is fixed at 14.
        if (Helpers.bActivatedFB) {
            DistHLP = 14f;
            return;
        }
        bEnd = false;
        ActivateLaserColliders();
        while (!bEnd) {
            // The segment ends between the walls, so one raycast, limited to 14 units against the
            // Bubbles layer, decides and the loop ends. On a miss, DistHLP keeps its previous
            // value.
            if (rayEnd.x > XLimitLeft && rayEnd.x < XLimitRight) {
                var hit = UnityEngine.Physics2D.Raycast(rayStart, rayEnd - rayStart, 14f, 1 << UnityEngine.LayerMask.NameToLayer("Bubbles"));
                if (hit.transform != null) {
                    DistHLP = hit.point.y;
                    DectivateLaserColliders(hit.transform.name);
                } else {
                    if (hit.transform == null) {
                        DectivateLaserColliders(string.Empty);
                    } else {
                        DectivateLaserColliders(hit.transform.name);
                    }
                    bEnd = true;
                }
                bEnd = true;
            } else {
                var dist = 0f;
                // The sign of the segment's end x picks the wall. Example: start x 0, pomX -0.5,
                // side 1 gives dist = (-4.6 - 0) / -0.5 = 9.2, so the segment is cut where it
                // meets x = -4.6 after rising 0.866 * 9.2 ≈ 7.97.
                if (rayEnd.x < 0f) {
                    dist = side * (XLimitLeft - rayStart.x) / pomX;
                } else {
                    dist = side * (XLimitRight - rayStart.x) / pomX;
                }
                rayEnd = rayStart + new UnityEngine.Vector3(pomX * dist * side, pomY * dist, 0f);
                var hit = UnityEngine.Physics2D.Raycast(rayStart, rayEnd - rayStart, 14f, 1 << UnityEngine.LayerMask.NameToLayer("Bubbles"));
                if (hit.transform != null) {
                    DistHLP = hit.point.y;
                    DectivateLaserColliders(hit.transform.name);
                    bEnd = true;
                } else if (!Game.bLaserAimHelper) {
                    if (hit.transform == null) {
                        DectivateLaserColliders(string.Empty);
                    } else {
                        DectivateLaserColliders(hit.transform.name);
                    }
                    DistHLP = 8f;
                    bEnd = true;
                    return;
                }
                rayStart = rayEnd;
                // Flipping side mirrors the x direction for the next segment, which makes the
                // reflection.
                side *= -1;
                // Stops once a wall hit lies above y = 21, with DistHLP set to 14.
                if (rayEnd.y > 21f) {
                    DistHLP = 14f;
                    bEnd = true;
                } else if (!bEnd) {
                    rayEnd = rayStart + new UnityEngine.Vector3(side * 20 * pomX, 20f * pomY, 0f);
                }
            }
        }
    }
    public static void ActivateLaserColliders() {
    }
    public static void DectivateLaserColliders(string except) {
    }
    /// <summary>
    /// Leaves laser mode, restores the coloured full-size dots and hides the helpers.
    /// </summary>
    public void IskljuciLaser() {
        if (Game.bLaserAimHelper) {
            Game.bLaserAimHelper = false;
            ZameniBojuNisana();
            AimHelper.bEnabled = false;
        }
    }
    private void RotateCannon() {
        BubbleCannon.rotation = targetRot;
    }
    private void ShootBubble() {
        // SendMessage reaches scripts on this GameObject. With the default options, Unity logs an
        // error if none has BC_ShootBubble.
        base.SendMessage("BC_ShootBubble");
    }
    private void ChangeBubble() {
        // The state is reset before the message so the next press starts unclassified.
        changeBubbleState = Cannon.ChangeBubbleState.test;
        base.SendMessage("BC_ChangeBubble");
    }
    public void ShootLeftBubbles() {
        // Only sets the target. The cannon turns upright when Update next calls RotateCannon.
        targetRot = UnityEngine.Quaternion.identity;
    }
}
