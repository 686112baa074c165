/*
 * Dashes the player in a straight line along Owner.Direction, stopping at the first wall or after
 * Owner.Distance. EnterState does the casting up front: a ray picks the end point and wall normal,
 * and a box sweep lists enemies and breakables on the path with their distance from the start.
 * UpdateState steps the player each frame, kills or breaks listed items as the traveled distance
 * passes them, and returns to Ready on arrival. A press made mid-dash is written into ReadyState
 * so that it carries over. ExitState resets the fields and adjusts the level combo.
 */
using System.Collections.Generic;
using UnityEngine;

//Purpose: Behavior of Player in Dash state

namespace LanreVio.State
{
    public class DashState : State<Player>
    {
        /// <summary>
        /// Used to hold information about a specific dashable.
        /// </summary>
        private struct Dashable
        {
            /// <summary>
            /// Distance from dashStartPos to where the swept box met this item; UpdateState
            /// compares it with distanceTraveled.
            /// </summary>
            public float distance;
            /// <summary>
            /// Either may be null, since both come from GetComponent on the hit collider;
            /// UpdateState checks the enemy first.
            /// </summary>
            public Enemy e;
            public Breakable b;

            public Dashable(float d, Enemy e, Breakable b)
            {
                this.distance = d;
                this.e = e;
                this.b = b;
            }
        }

        /// <summary>
        /// Set only when a touch is seen during the dash, so lifting a finger can be told apart
        /// from never touching.
        /// </summary>
        bool touching = false;
        /// <summary>
        /// Counted per dash and read by ExitState to decide the combo penalty.
        /// </summary>
        int enemiesKilled = 0;
        Vector2 playerEndPos = Vector2.zero;
        Vector2 aimVector;
        Vector2 dashStartPos;
        /// <summary>
        /// Sum of the actual per-frame movement, measured against each Dashable.distance.
        /// </summary>
        float distanceTraveled = 0f;
        /// <summary>
        /// Set when the short forward ray sees a wall; it ends the dash even before PlayerEndPos is
        /// reached.
        /// </summary>
        bool endWallfound = false;
        /// <summary>
        /// Filter for that forward ray, restricted by EnterState to the Wall and Laser Wall layers.
        /// </summary>
        ContactFilter2D cf;
        /// <summary>
        /// Filled in EnterState in cast order; UpdateState only handles entry 0, so at most one
        /// item is hit per frame.
        /// </summary>
        List<Dashable> itemsAlongTravel = new List<Dashable>();

        public Vector2 PlayerEndPos { get => playerEndPos; set => playerEndPos = value; }
        public Vector2 DashStartPos { get => dashStartPos; set => dashStartPos = value; }
        public Vector2 AimVector { get => aimVector; set => aimVector = value; }
        /// <summary>
        /// World center of the player's collider: transform position plus collider offset.
        /// </summary>
        public Vector2 CapsulePosition { get => (Vector2)Owner.transform.position + Owner.Coll.offset; }
        /// <summary>
        /// Starts WallCheckOffset ahead along the aim and 0.1 out along Owner.HitNormal, which
        /// EnterState sets to the target wall's normal or to zero.
        /// </summary>
        public Vector2 ForwardRayStart { get => (Vector2)Owner.transform.position + aimVector.normalized * Owner.WallCheckOffset + (Owner.HitNormal.normalized * 0.1f); }

        #region Constructor
        public DashState(Player owner) : base(owner)
        {

        }
        #endregion

        #region State Behavior Methods
        public override void EnterState()
        {
            // Every dash turns the level timer on.
            LevelManager.Ref.TimerEnabled = true;
            cf.layerMask = LayerMask.GetMask("Wall", "Laser Wall");
            cf.useLayerMask = true;
   
            dashStartPos = Owner.transform.position;

            // Owner.Direction is written by ReadyState.ReleaseAim before this state is entered.
            aimVector = Owner.Direction;
            aimVector.Normalize();

            // Ray from 0.3 beyond the collider center along the aim, limited to the dash length
            // and WallMask; its hits decide where the dash ends.
            RaycastHit2D[] wallRay = Physics2D.RaycastAll(CapsulePosition + (aimVector.normalized * 0.3f), aimVector.normalized, Owner.Distance, Owner.WallMask);

            // Sweeps a player-sized box over the full dash length whatever the walls; items past
            // the wall are never reached and are dropped by ExitState.
            RaycastHit2D[] itemsAlong = Physics2D.BoxCastAll(Owner.transform.position, Owner.Size, Owner.Angle, aimVector, Owner.Distance, Owner.DashThroughMask);

            // No hit at all: clear the stored wall hit and end at full length, e.g. Distance 5
            // aiming right from (0,0) ends at (5,0).
            if (wallRay.Length == 0)
            {
                Owner.HitPoint = Vector2.zero;
                Owner.HitNormal = Vector2.zero;
                PlayerEndPos = (Vector2)Owner.transform.position + aimVector.normalized * Owner.Distance;
            }

            // The first hit on Wall or Laser Wall sets the end to its centroid and stores the
            // normal used later; earlier non-wall hits only set the full-length end, which that
            // wall hit replaces.
            foreach (RaycastHit2D item in wallRay)
            {
                if (item.collider.gameObject.layer == LayerMask.NameToLayer("Wall") || item.collider.gameObject.layer == LayerMask.NameToLayer("Laser Wall"))
                {
                    Owner.HitPoint = item.point;
                    Owner.HitNormal = item.normal;

                    PlayerEndPos = item.centroid;
                    break;
                }
                else
                {
                    PlayerEndPos = (Vector2)Owner.transform.position + aimVector.normalized * Owner.Distance;
                }
            }

            foreach (RaycastHit2D item in itemsAlong)
            {
                // && binds tighter than ||, so each layer test is paired with its own non-trigger
                // check.
                if (item.collider.gameObject.layer == LayerMask.NameToLayer("Enemy") && !item.collider.isTrigger || 
                    item.collider.gameObject.layer == LayerMask.NameToLayer("Breakable") && !item.collider.isTrigger)
                {
                    itemsAlongTravel.Add(new Dashable((item.centroid - dashStartPos).magnitude, item.collider.GetComponent<Enemy>(), item.collider.GetComponent<Breakable>()));
                }
            }

            Owner.AudioSource.PlayOneShot(Owner.DashSound);
        }

        public override void UpdateState()
        {
            // The move step below is Speed times deltaTime but never less than MinWallCheckLength;
            // MoveTowards still stops exactly at PlayerEndPos, which the arrival check relies on.
            Vector2 currentPos = Owner.transform.position;

            //Player Transform translates towards the dash end position with Speed
            Owner.transform.position = Vector2.MoveTowards(Owner.transform.position, PlayerEndPos, Mathf.Clamp(Owner.Speed * Time.deltaTime, Owner.MinWallCheckLength, Mathf.Infinity));
        
            // Measured from the real movement, so the last short step to PlayerEndPos counts only
            // what was moved.
            distanceTraveled += ((Vector2)Owner.transform.position - currentPos).magnitude;

            // Only slot 0 is read; a RaycastHit2D converts to true when it has a collider. The ray
            // covers one frame of travel, so a wall that close ends the dash now.
            RaycastHit2D[] hit = new RaycastHit2D[100];

            Physics2D.Raycast(ForwardRayStart, aimVector, cf, hit, (aimVector * Owner.Speed * Time.deltaTime).magnitude);

            if (hit[0] == true)
            {
                endWallfound = true;
            }

            // Entry 0 is hit once the total passes its recorded distance, e.g. an enemy at 2.0 is
            // hit on the first frame the total exceeds 2.0.
            if (itemsAlongTravel.Count > 0 && distanceTraveled > itemsAlongTravel[0].distance)
            {
                // Faces by the sign of the aim's x; a purely vertical dash uses the left clip.
                if (aimVector.x > 0)
                {
                    Owner.Animator.Play("aDashHitRight", -1);
                }
                else
                {
                    Owner.Animator.Play("aDashHitLeft", -1);
                }

                Owner.AudioSource.PlayOneShot(Owner.HitSound);

                // An enemy takes precedence over a breakable on the same collider; its KillTarget,
                // if any, is neutralized before it enters its Death state.
                if (itemsAlongTravel[0].e != null)
                {
                    if (itemsAlongTravel[0].e.KillTarget != null)
                    {
                        itemsAlongTravel[0].e.KillTarget.Neutralize();
                    }

                    itemsAlongTravel[0].e.StateMachine.ChangeState(itemsAlongTravel[0].e.Death);
                    enemiesKilled++;
                }
                else if (itemsAlongTravel[0].b != null)
                {
                    itemsAlongTravel[0].b.Break();
                }

                // Removing the handled entry makes the next one the one checked.
                itemsAlongTravel.RemoveAt(0);
            }

            //If player taps while dashing, it transfers the state to aim and initialize aim 
            if (Input.GetMouseButtonDown(0))
            {
                // Owner.Ready keeps these values, so a press begun mid-dash continues as Holding
                // once Ready is entered.
                Owner.Ready.AimState = ReadyState.AimSubStates.Holding;
                Owner.Ready.TouchStart = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp(0))
            {
                // A release during the dash only cancels a hold that was begun.
                if (Owner.Ready.AimState == ReadyState.AimSubStates.Holding)
                {
                    Owner.Ready.AimState = ReadyState.AimSubStates.NoPress;
                    Owner.Ready.TouchStart = Vector2.zero;
                }
            }

            if (Input.touchCount > 0)
            {
                // Each frame with a touch resets TouchStart to the current finger position, so the
                // drag is measured from where the finger is when the dash ends.
                touching = true;
                Owner.Ready.AimState = ReadyState.AimSubStates.Holding;
                Owner.Ready.TouchStart = Input.GetTouch(0).position;
            }

            // touching limits this reset to touches seen during this dash.
            if (touching && Input.touchCount == 0 && Owner.Ready.AimState == ReadyState.AimSubStates.Holding)
            {
                touching = false;
                Owner.Ready.AimState = ReadyState.AimSubStates.NoPress;
                Owner.Ready.TouchStart = Vector2.zero;
            }
           
            // Exact equality works because MoveTowards lands on the target.
            if (endWallfound || (Vector2)Owner.transform.position == PlayerEndPos)
            {
                // 0.707 is about cos 45°, so each branch covers normals within roughly 45° of one
                // axis; a normal pointing right means a wall on the player's left. A zero normal
                // matches none, and only the state change runs.
                if (Owner.HitNormal.normalized.x > .707f && Owner.HitNormal.normalized.y <.707f)
                {
                    Owner.Animator.Play("aWallLeft", -1);
                    LanreVioCamera.CameraRef.Punch(Vector2.left, 2f, 0.1f);
                }
                else if (Owner.HitNormal.normalized.x < -.707f && Owner.HitNormal.normalized.y < .707f)
                {
                    Owner.Animator.Play("aWallRight", -1);
                    LanreVioCamera.CameraRef.Punch(Vector2.right, 2f, 0.1f);
                }
                else if (Owner.HitNormal.normalized.x < .707f && Owner.HitNormal.normalized.y > .707f)
                {
                    Owner.Animator.Play("aWallDown", -1);
                    LanreVioCamera.CameraRef.Punch(Vector2.down, 2f, 0.1f);

                }
                else if (Owner.HitNormal.normalized.x < .707f && Owner.HitNormal.normalized.y <- .707f)
                {
                    Owner.Animator.Play("aWallUp", -1);
                    LanreVioCamera.CameraRef.Punch(Vector2.up, 2f, 0.1f);
                }

                Owner.StateMachine.ChangeState(Owner.Ready);
            }
        }

        public override void ExitState()
        {
            // EnterState appends to the list and UpdateState adds to distanceTraveled, so both
            // must start empty for the next dash.
            touching = false;
            distanceTraveled = 0f;
            playerEndPos = Vector2.zero;
            aimVector = Vector2.zero;
            itemsAlongTravel.Clear();

            // No kills: with DecrementCombo false, the dash only sets it; with it true, a
            // multiplier of 2.0 drops to 1.5, while a multiplier of 0.3 is left alone.
            if (enemiesKilled == 0)
            {
                if (LevelManager.Ref.DecrementCombo && LevelManager.Ref.ComboMultiplier >= .5)
                {
                    LevelManager.Ref.ComboMultiplier -= .5;
                    LevelManager.Ref.UpdateComboText();
                }
                else if(!LevelManager.Ref.DecrementCombo && enemiesKilled == 0)
                {
                    LevelManager.Ref.DecrementCombo = true;
                }
            }

            enemiesKilled = 0;
            itemsAlongTravel.Clear();
            // Cleared so the next dash doesn't end on its first frame.
            endWallfound = false;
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
    }
}
