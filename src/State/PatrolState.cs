/*
 * Walks an enemy through its PatrolNodes in a loop, pausing PauseDuration at each node and picking
 * walk or idle clips by direction. The trigger callbacks cast a ray toward the player and set
 * playerSpotted on a clear line of sight. UpdateState then switches to the Alert state, but only
 * while the player is in its Ready state. ExitState turns off the detection radius object.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

//Purpose: Behavior of enemy in Patrol state

namespace LanreVio.State
{
    public class PatrolState : State<Enemy>
    {
        /// <summary>
        /// isWaiting and waitTime make up the pause at a node; targetNode indexes PatrolNodes.
        /// </summary>
        bool isWaiting;
        bool playerSpotted;
        float waitTime;
        int targetNode;

        #region consturctor
        public PatrolState(Enemy owner) : base(owner)
        {

        }
        #endregion


        #region State Behavior Methods
        public override void EnterState()
        {
            // Patrol starts toward node 1, so PatrolNodes needs at least two entries.
            targetNode = 1;

            if (Owner.PatrolNodes[1].x > Owner.transform.position.x)
            {
                // The clip starts at a random point of its normalized time, between 0 and 1.
                Owner.Animator.Play("WalkRight", -1, Random.Range(0f, 1f));
            }
            else
            {
                Owner.Animator.Play("WalkLeft", -1, Random.Range(0f, 1f));
            }
        }

        public override void UpdateState()
        {
            Vector2 currentPos = Owner.transform.position;

            // Spotting alone isn't enough: the switch waits until the player is in Ready, so it
            // doesn't happen while the player is dashing.
            if (playerSpotted && Player.PlayerRef.StateMachine.CurrentState == Player.PlayerRef.Ready)
            {
                Owner.StateMachine.ChangeState(Owner.Alert);
                return;
            }

            if (isWaiting)
            {
                if (waitTime <= 0)
                {
                    isWaiting = false;

                    // Wraps past the last node: with three nodes the order is 0, 1, 2, 0.
                    if (targetNode == Owner.PatrolNodes.Length - 1)
                    {
                        targetNode = 0;
                    }
                    else
                    {
                        targetNode++;
                    }
                    
                    if (Owner.PatrolNodes[targetNode].x > Owner.transform.position.x)
                    {
                        Owner.Animator.Play("WalkRight", -1, Random.Range(0f, 1f));
                    }
                    else
                    {
                        Owner.Animator.Play("WalkLeft", -1, Random.Range(0f, 1f));
                    }
                }
                else
                {
                    waitTime -= Time.deltaTime;
                }
            }
            else
            {
                // MoveTowards lands exactly on the node, so this equality ends the walk and starts
                // the pause.
                if (Owner.PatrolNodes[targetNode] != currentPos)
                {
                    Owner.transform.position = Vector2.MoveTowards(currentPos, Owner.PatrolNodes[targetNode], Owner.PatrolSpeed * Time.deltaTime);
                }
                else
                {
                    isWaiting = true;
                    waitTime = Owner.PauseDuration;
                    Owner.Animator.Play("Idle", -1, Random.Range(0f, 1f));
                }
            }
        }

        public override void ExitState()
        {
            Owner.DetectionRadiusObj.SetActive(false);
        }
        #endregion

        #region State Collision Checks
        public override void OnCollisionEnter2D(Collision2D collision)
        {
        }

        public override void OnTriggerEnter2D(Collider2D collision)
        {
            // Sight test: the ray runs up to DetectionRange against DetectionMask and counts only
            // when its first hit is tagged Player, so anything in the mask in between blocks it.
            if (collision.gameObject == Player.PlayerRef.gameObject)
            {
                RaycastHit2D hit = Physics2D.Raycast(Owner.transform.position, collision.gameObject.transform.position - Owner.transform.position, Owner.DetectionRange, Owner.DetectionMask);

                // Editor-only drawing of the full-length ray.
                Debug.DrawLine(Owner.transform.position, Owner.transform.position + (collision.gameObject.transform.position - Owner.transform.position).normalized * Owner.DetectionRange);

                if (hit)
                {
                    if (hit.collider.tag == "Player")
                    {
                        playerSpotted = true;
                    }
                }
            }
        }

        public override void OnTriggerStay2D(Collider2D collision)
        {

            // Same test as on entry, repeated each physics step while the player stays in the
            // trigger.
            if (collision.gameObject == Player.PlayerRef.gameObject)
            {
                RaycastHit2D hit = Physics2D.Raycast(Owner.transform.position, collision.gameObject.transform.position - Owner.transform.position, Owner.DetectionRange, Owner.DetectionMask);

                Debug.DrawLine(Owner.transform.position, Owner.transform.position + (collision.gameObject.transform.position - Owner.transform.position).normalized * Owner.DetectionRange);

                if (hit)
                {
                    if (hit.collider.tag == "Player")
                    {
                        playerSpotted = true;
                    }
                }
            }
        }

        public override void OnCollisionStay2D(Collision2D collision)
        {
        }
        #endregion
    }
}
