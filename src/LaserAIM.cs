/*
 * Draws an aim line from AimStart in the direction of the cannon's z rotation, bouncing off
 * vertical walls at x ±4.6. The line ends at the first collider found on the "Bubbles" layer.
 * Podesi builds the line's vertices, and DectivateLaserColliders turns off colliders on every
 * bubble except the one hit, pets and the boss.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserAIM : MonoBehaviour {
    private LineRenderer LR;
    private Transform AimStart;
    private Transform BubbleCannon;
    private float XLimitLeft = -4.6f;
    private float XLimitRight = 4.6f;
    public float pomX;
    public float pomY;
    private Vector3 BDir;
    private Quaternion shootRot;
    private bool bEnd = false;
    private int frameCount = 0;
    private int skipFrames = 1;
    /// <summary>
    /// Name of the bubble hit last time; empty when nothing was hit.
    /// </summary>
    private string hitC = string.Empty;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    public static void ActivateLaserColliders() {
    }

    /// <summary>
    /// Disables the Collider2D on each entry in Game.raspored whose name differs from except and
    /// that is neither a pet nor the boss.
    /// </summary>
    public static void DectivateLaserColliders( string except ) {
        foreach ( KeyValuePair<string, Bubble2> item in Game.raspored ) {
            if ( item.Value.transform.name != except && !item.Value.bPet && !item.Value.bBOSS ) {
                item.Value.transform.GetComponent<Collider2D>().enabled = false;
            }
        }
    }

    /// <summary>
    /// The direction comes from the z angle: 0° gives (0, 20), straight up, and 30° gives (-10,
    /// 17.3), up and to the left. Vertex 0 is AimStart. Each end or wall contact is drawn as a pair
    /// of points a few hundredths apart vertically, and every bounce adds two vertices.
    /// </summary>
    private void Podesi() {
        int pointsCount = 3;
        LR.enabled = true;
        int direction = 1;

        shootRot = BubbleCannon.transform.rotation;
        pomY = Mathf.Cos( shootRot.eulerAngles.z * Mathf.Deg2Rad );
        pomX = -Mathf.Sin( shootRot.eulerAngles.z * Mathf.Deg2Rad );
        BDir = new Vector3( 20f * pomX, 20f * pomY, 0 );
        LR.SetVertexCount( pointsCount );
        LR.SetPosition( 0, AimStart.position );
        Vector3 StartPosition = AimStart.position;
        Vector3 EndPosition = AimStart.position + BDir;

        // With this flag set, a straight 20-unit line is drawn with no raycast or bounce.
        if ( Helpers.bActivatedFB ) {
            LR.SetPosition( pointsCount - 2, EndPosition - new Vector3( 0, 0.01f, 0 ) );
            LR.SetPosition( pointsCount - 1, EndPosition );
            return;
        }

        bEnd = false;
        frameCount++;
        ActivateLaserColliders();
        while ( !bEnd ) {
            // If the first segment ends between the walls, a single raycast of up to 14 units
            // decides the end point, and the loop stops after this pass.
            if ( EndPosition.x > XLimitLeft && EndPosition.x < XLimitRight ) {
                LR.SetPosition( pointsCount - 2, EndPosition - new Vector3( 0, 0.01f, 0 ) );
                LR.SetPosition( pointsCount - 1, EndPosition );

                RaycastHit2D hit = Physics2D.Raycast( StartPosition, EndPosition - StartPosition, 14f,
                   ( 1 << LayerMask.NameToLayer( "Bubbles" ) ) );
                if ( hit.transform != null ) {
                    LR.SetPosition( pointsCount - 2, new Vector3( hit.point.x, hit.point.y - 0.02f, 0 ) );
                    LR.SetPosition( pointsCount - 1, new Vector3( hit.point.x, hit.point.y + 0.02f, 0 ) );
                    DectivateLaserColliders( hit.transform.name );
                    hitC = hit.transform.name;
                }
                else {
                    ActivateLaserColliders();
                    bEnd = true;
                    // A miss right after a hit hides the line and clears hitC; the next call turns
                    // the line on again at its start.
                    if ( hitC != string.Empty ) {
                        LR.enabled = false;
                        hitC = string.Empty;
                    }
                }
                bEnd = true;
            }
            else {
                // h is the distance along the ray to the wall on EndPosition's side. For example,
                // start x 0, pomX -0.5 and pomY 0.866 give h = -4.6 / -0.5 = 9.2 and a contact at
                // (-4.6, 7.97).
                float h = 0f;
                if ( EndPosition.x < 0 ) {
                    h = ( ( XLimitLeft - StartPosition.x ) * ( direction ) ) / ( pomX );
                }
                else {
                    h = ( ( XLimitRight - StartPosition.x ) * ( direction ) ) / ( pomX );
                }
                EndPosition = StartPosition + new Vector3( pomX * h * ( direction ), pomY * h, 0 );

                RaycastHit2D hit = Physics2D.Raycast( StartPosition, EndPosition - StartPosition, 14f,
                  ( 1 << LayerMask.NameToLayer( "Bubbles" ) ) );
                if ( hit.transform != null ) {
                    LR.SetPosition( pointsCount - 2, new Vector3( hit.point.x, hit.point.y - 0.02f, 0 ) );
                    LR.SetPosition( pointsCount - 1, new Vector3( hit.point.x, hit.point.y + 0.02f, 0 ) );
                    DectivateLaserColliders( hit.transform.name );
                    bEnd = true;
                    hitC = hit.transform.name;
                }
                else {
                    ActivateLaserColliders();
                    LR.SetPosition( pointsCount - 2, EndPosition - new Vector3( 0, 0.02f, 0 ) );
                    LR.SetPosition( pointsCount - 1, EndPosition + new Vector3( 0, 0.02f, 0 ) );
                }

                StartPosition = EndPosition;
                // After a bounce the start moves to the wall and the x step flips sign, which
                // mirrors the next segment.
                direction *= -1;

                // The path stops once it rises above y 21.
                if ( EndPosition.y > 21f ) {
                    bEnd = true;
                    if ( hitC != string.Empty ) {
                        LR.enabled = false;
                        hitC = string.Empty;
                    }
                }
                else if ( !bEnd ) {
                    EndPosition = StartPosition + new Vector3( pomX * 20 * ( direction ), pomY * 20, 0 );
                    pointsCount += 2;
                    LR.SetVertexCount( pointsCount );
                }

                // Starting at 3 vertices and adding 2 per bounce, the cap at 30 stops the path
                // after 14 bounces.
                if ( pointsCount > 30 ) {
                    bEnd = true;
                }
            }
        }
    }
}
