/*
 * Drives the player's aiming between dashes through four sub-states checked each frame. NoPress
 * waits for a press and records where it began. Holding turns the drag, or for Tap the pointed-at
 * world position, into an aim vector, draws the aim line and on release moves to Release or
 * Cancel. Release calls ReleaseAim, which writes Owner.Direction and switches to DashState; Cancel
 * returns to NoPress. The wall normal from the last dash, in Owner.HitNormal, limits aim to
 * directions away from the wall, and a forgiveness band bends slightly wrong aims onto the wall
 * surface.
 */
using System.Linq;
using UnityEngine;

//Purpose: Behavior of Player in ReadyState state
//Notes:	-Player State to contain Holding Aim, Cancel Aim, and Release Aim, PreDash Animation

namespace LanreVio.State
{
    public class ReadyState : State<Player>
    {
        /// <summary>
        /// DashState also writes Holding and NoPress here, so a press made during a dash is picked
        /// up by this state.
        /// </summary>
        public enum AimSubStates
        {
            NoPress, Holding, Cancel, Release
        }

        /// <summary>
        /// Minimum drag length, in the screen pixels that touch and mouse positions use, before a
        /// drag counts as an aim.
        /// </summary>
        [SerializeField] float deadZone = 60f;
        /// <summary>
        /// Output of isWithinConstraint, reused by ReleaseAim; it is nonzero only in the
        /// forgiveness band.
        /// </summary>
        float overShootAngle;
        AimSubStates aimState;
        Vector2 aimVector;
        /// <summary>
        /// touchStart is where the press began and touchLast where the pointer is now, both in
        /// screen coordinates.
        /// </summary>
        Vector2 touchStart;
        Vector2 touchLast;

        public AimSubStates AimState { get => aimState; set => aimState = value; }
        public float DeadZone { get => deadZone; }
        public Vector2 AimVector { get => aimVector; }
        public Vector2 TouchStart { get => touchStart; set => touchStart = value; }

        #region Constructor
        public ReadyState(Player owner) : base(owner)
        {
            aimState = AimSubStates.NoPress;
            touchStart = Vector2.zero;
            aimVector = Vector2.zero;
            touchLast = Vector2.zero;
        }
        #endregion

        #region State Behavior Methods
        public override void EnterState()
        {
            // Read on every entry, so a changed setting applies at the next rest; a missing key
            // gives 0, the first Controls value.
            Owner.GetControls = (Controls)PlayerPrefs.GetInt("ControlScheme", 0);
        }

        public override void UpdateState()
        {
            // Only layer 0 is read; the later clipInfo.First() calls depend on the empty check
            // below.
            AnimatorClipInfo[] clipInfo = Owner.Animator.GetCurrentAnimatorClipInfo(0);

            // With no input allowed or no clip playing, nothing advances, not even a pending
            // Release.
            if (!Owner.HasInput || clipInfo.Length == 0)
            {
                return;
            }

            switch (aimState)
            {
                #region No Press
                case AimSubStates.NoPress:
                    {
                        string[] aimStates = new string[]
                        {
                            //States that don't overwrite idle animation
                            "aIdle",
                            "aDashHitRight",
                            "aDashHitLeft",
                            "aDashAfterHitRight",
                            "aDashAfterHitLeft",
                            "aWallRight",
                            "aWallLeft",
                            "aWallUp",
                            "aWallDown"
                        };

                        //Play idle unless in states not meant to be overwritten
                        if (!aimStates.Contains(clipInfo.First().clip.name))
                        {
                            Owner.Animator.Play("aIdle", -1);
                        }

                        // Touch is checked before the mouse, so when both start in one frame the
                        // mouse position wins.
                        if (Input.touchCount > 0)
                        {
                            aimState = AimSubStates.Holding;
                            touchStart = Input.GetTouch(0).position;
                        }

                        if (Input.GetMouseButtonDown(0))
                        {
                            aimState = AimSubStates.Holding;
                            touchStart = Input.mousePosition;
                        }

                        break;
                    }
                #endregion
                #region  Holding
                case AimSubStates.Holding:
                    {
                        // Shorter than the NoPress list: dash hit clips are replaced by idle while
                        // holding inside the deadzone.
                        string[] aimStates = new string[]
                            {
                                //States that don't overwrite idle animation
                                "aIdle",
                                "aWallRight",
                                "aWallLeft",
                                "aWallUp",
                                "aWallDown"
                            };

                        // While pressed, the aim is recomputed from the current pointer every
                        // frame; the mouse takes priority over touch.
                        if (Input.touchCount > 0 || Input.GetMouseButton(0))
                        {
                            //Find last position of player input
                            if (Input.GetMouseButton(0))
                            {
                                touchLast = Input.mousePosition;
                            }
                            else
                            {
                                touchLast = Input.GetTouch(0).position;
                            }

                            //Calculate Aim Vector based on control scheme
                            if (Owner.GetControls == Controls.InverseFlick)
                            {
                                // Flick aims opposite the drag: dragging from (500,300) to
                                // (400,300) gives (100,0), to the right, and InverseFlick gives
                                // (-100,0).
                                aimVector = (touchLast - touchStart);
                            }
                            else
                            {
                                aimVector = -(touchLast - touchStart);
                            }

                            // Tap replaces the drag aim with the world offset from player to
                            // pointer and dashes at once if the constraint allows, or else stays
                            // Holding. The break leaves the switch, so the deadzone and aim line
                            // code below doesn't run.
                            if (Owner.GetControls == Controls.Tap)
                            {
                                //Calculate Aim Vector 
                                aimVector = (Vector2)Camera.main.ScreenToWorldPoint(touchLast) - (Vector2)Owner.transform.position;

                                // aimState is set before ReleaseAim; the ChangeState inside it
                                // runs ExitState, which puts aimState back to NoPress.
                                if (isWithinConstraint(Owner.HitNormal, aimVector, out overShootAngle))
                                {
                                    aimState = AimSubStates.Release;
                                    ReleaseAim();
                                }
                                break;
                            }

                            //Escape with player input is withing deadzone
                            if (aimVector.magnitude > deadZone || Owner.GetControls == Controls.Tap)
                            {
                                //Play Player Aim Right animation when aiming right
                                if (clipInfo.First().clip.name != "aAimRight" && aimVector.x > 0)
                                {
                                    // Runs only when the aim's x is positive; at x exactly 0
                                    // neither aim clip is started.
                                    Owner.Animator.Play("aAimRight", -1);
                                }

                                //Play Player Aim Left animation when aiming left
                                if (clipInfo.First().clip.name != "aAimLeft" && aimVector.x < 0)
                                {
                                    Owner.Animator.Play("aAimLeft", -1);
                                }

                                //Play Surface Normal while holding
                                if (isWithinConstraint(Owner.HitNormal, aimVector, out overShootAngle))
                                {
                                    // The line follows the corrected direction, the aim rotated by
                                    // -overShootAngle, which is the direction ReleaseAim will dash
                                    // along.
                                    Owner.AimLine.enabled = true;
                                    Owner.AimLineEnd.enabled = true;

                                    // This ray has no layer mask, so only the Wall check below
                                    // filters it; hits on other layers don't shorten the line.
                                    RaycastHit2D[] wallRay = Physics2D.RaycastAll(Owner.transform.position, RotateVector(aimVector, -overShootAngle).normalized, Owner.Distance);

                                    Vector3 endPosition = RotateVector(aimVector, -overShootAngle).normalized * Owner.Distance;
                                    foreach (RaycastHit2D hit in wallRay)
                                    {
                                        // Keeps the nearest wall in range: with Distance 10 and
                                        // walls at 7 and 4, endPosition ends 4 long.
                                        if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Wall") && hit.distance < Owner.Distance && hit.distance < endPosition.magnitude)
                                        {
                                            endPosition = RotateVector(aimVector.normalized, -overShootAngle) * hit.distance;
                                        }
                                    }

                                    // Width becomes the line length. Rotation is the signed angle
                                    // from up plus 90, so an aim of (1,0) gives -90 + 90 = 0 and
                                    // the sprite's x axis lies along the aim.
                                    Owner.AimLine.size = new Vector2(endPosition.magnitude, Owner.AimLine.size.y);
                                    Owner.AimLine.transform.rotation = Quaternion.Euler(0, 0, Vector3.SignedAngle(Vector3.up, endPosition, Vector3.forward) + 90);
                                    Owner.AimLineEnd.transform.position = Owner.transform.position + endPosition;
                                }
                                else
                                {
                                    // The aim points into the wall beyond the forgiveness band:
                                    // the line is hidden, while its transform still turns toward
                                    // the aim.
                                    Owner.AimLine.enabled = false;
                                    Owner.AimLineEnd.enabled = false;

                                    Vector3 lookPos = Owner.transform.position + (Vector3)(aimVector.normalized) * Owner.Distance;
                                    Owner.AimLine.transform.LookAt(lookPos);
                                }

                            }
                            //Play Idle Animation when within deadzone
                            else
                            {
                                // Inside the deadzone, the line is hidden only while an idle-safe
                                // clip plays; a frame that switches to idle leaves it as it was.
                                if (!aimStates.Contains(clipInfo.First().clip.name))
                                {
                                    Owner.Animator.Play("aIdle", -1);
                                }
                                else
                                {
                                    Owner.AimLine.enabled = false;
                                    Owner.AimLineEnd.enabled = false;
                                }
                            }
                        }
                        //Player is not touching
                        else
                        {
                            //Check to see if aim is valid for a dash
                            if (aimVector.magnitude > deadZone && isWithinConstraint(Owner.HitNormal, aimVector, out overShootAngle))
                            {
                                // Release is handled on the next update by the Release case, using
                                // the aimVector kept from the last held frame.
                                Owner.AimLine.enabled = false;
                                Owner.AimLineEnd.enabled = false;

                                //Release State
                                aimState = AimSubStates.Release;
                            }
                            else
                            {
                                // A drag too short, or one aimed too far into the wall, cancels
                                // without dashing.
                                Owner.AimLine.enabled = false;
                                Owner.AimLineEnd.enabled = false;

                                //Go to Cancel State
                                aimState = AimSubStates.Cancel;
                            }
                        }
                        break;
                    }
                #endregion
                #region Cacnel
                case AimSubStates.Cancel:
                    {
                        // Cancel lasts one frame: idle is forced and the next update is back in
                        // NoPress.
                        if (clipInfo.First().clip.name != "aIdle")
                        {
                            Owner.Animator.Play("aIdle", -1);
                        }

                        aimState = AimSubStates.NoPress;

                        break;
                    }
                #endregion
                #region Release
                case AimSubStates.Release:
                    {
                        ReleaseAim();

                        break;
                    }
                    #endregion
            }
        }

        public override void ExitState()
        {
            // Clears the aim so the next entry starts fresh. HitNormal and HitPoint are zeroed
            // here; when the next state is DashState, its EnterState then sets them for the new
            // dash.
            aimState = AimSubStates.NoPress;
            aimVector = Vector2.zero;
            touchStart = Vector2.zero;
            touchLast = Vector2.zero;
            Owner.HitNormal = Vector2.zero;
            Owner.HitPoint = Vector2.zero;
        }
        #endregion

        #region Helper Methods
        private void ReleaseAim()
        {
            // Direction is written before ChangeState so that DashState.EnterState reads the
            // corrected aim; e.g. overShootAngle -10 turns the aim 10° counterclockwise.
            if (overShootAngle != 0)
            {
                Owner.Direction = RotateVector(aimVector, -overShootAngle);
            }
            else
            {
                Owner.Direction = aimVector;
            }

            // The pre-dash clip faces by the uncorrected aim's x.
            if (aimVector.x > 0)
            {
                Owner.Animator.Play("aDashPreHitRight", -1);
            }
            else
            {
                Owner.Animator.Play("aDashPreHitLeft", -1);
            }

            Owner.StateMachine.ChangeState(Owner.Dash);
        }

        private bool isWithinConstraint(Vector2 hitNormal, Vector2 aimvector, out float overShoot)
        {
            // A zero normal means no wall contact is stored, e.g. after ExitState or a dash that
            // hit no wall, so any aim is allowed.
            overShoot = 0f;
            if (hitNormal == Vector2.zero)
            {
                return true;
            }

            bool withinConstraint = false;

            hitNormal.Normalize();
            aimvector.Normalize();

            // Signed angle in degrees, -180 to 180, from the wall normal to the aim; below 90 in
            // size, the aim leaves the wall.
            float angle = Vector2.SignedAngle(hitNormal, aimvector);

            if (Mathf.Abs(angle) < 90)
            {
                withinConstraint = true;
            }
            else if (Mathf.Abs(angle) < 90 + Owner.ForgivenessAngle)
            {
                // Forgiveness band: with ForgivenessAngle 15, an angle of -100 gives overShoot -10
                // and 100 gives 10, and rotating by -overShoot brings both to ±90, along the wall.
                // Exactly ±90 lands here with overShoot 0.
                withinConstraint = true;

                if (angle < 0)
                {
                    overShoot = 90 + angle;
                }
                else if (angle > 0)
                {
                    overShoot = angle - 90;
                }
            }

            // Anything at or past 90 + ForgivenessAngle is rejected, with overShoot left at 0.
            return withinConstraint;
        }
        #endregion

        #region State Collision Checks
        public override void OnCollisionEnter2D(Collision2D collision)
        {

        }

        public override void OnTriggerEnter2D(Collider2D collision)
        {

        }

        public override void OnTriggerStay2D(Collider2D collision)
        {
            
        }

        public override void OnCollisionStay2D(Collision2D collision)
        {
        }
        #endregion

        /// <summary>
        /// Rotates counterclockwise by adjust degrees and keeps the length: (2,0) with 90 gives
        /// about (0,2), and a zero vector stays zero.
        /// </summary>
        private Vector2 RotateVector(Vector2 vector, float adjust)
        {
            float magnitude = vector.magnitude;
            float x1 = vector.normalized.x;
            float y1 = vector.normalized.y;

            float radAngle = adjust * Mathf.Deg2Rad;

            float cos = Mathf.Cos(radAngle);
            float sin = Mathf.Sin(radAngle);

            float x2 = x1 * cos - y1 * sin;
            float y2 = x1 * sin + y1 * cos;

            return new Vector2(x2, y2) * magnitude;
        }
    }
}
