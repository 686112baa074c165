using UnityEngine;
using LanreVio.State;

namespace LanreVio
{
    /// <summary>
    /// Enemy entity.
    /// </summary>
    [RequireComponent(typeof(AudioSource), typeof(CapsuleCollider2D))]
    public class Enemy : MonoBehaviour, IPauseable 
    {
        #region Configurable Fields

        /// <summary>Range of circle at which enemy will detect the player.</summary>
        [SerializeField]
        protected float detectionRange = 3f;

        /// <summary>Distance from target at which enemy can execute.</summary>
        [SerializeField]
        protected float killRange = 0.25f;

        /// <summary>Speed at which the target sprite will be to meet the enemy.</summary>
        [SerializeField]
        protected float killSpeed = 50f;

        /// <summary>Score awarded for this particular enemy.</summary>
        [SerializeField]
        protected int baseScoreReward = 1000;

        /// <summary>Speed at which the enemy will patrol it's set route.</summary>
        [SerializeField]
        protected float patrolSpeed = 1f;

        /// <summary>Time before enemy resumes patrol after death.</summary>
        [SerializeField]
        protected float pauseDuration = 1f;

        /// <summary>Masked layers the enemy will detect.</summary>
        [SerializeField]
        protected LayerMask detectionMask;

        /// <summary>
        /// Patrol settings are kept consistent by OnValidate: patrolling needs at least two nodes,
        /// and not patrolling needs none.
        /// </summary>
        [Header("Patrol: ")]

        /// <summary>True if the enemy will patrol, false otherwise.</summary>
        [SerializeField]
        protected bool isPatrolling;

        /// <summary>Positions that will be iterated through during patrol.</summary>
        [SerializeField]
        protected Vector2[] patrolNodes;

        [Header("Audio: ")]

        /// <summary>Audio played when enemy notices player.</summary>
        [SerializeField]
        protected AudioClip alertSound;

        /// <summary>Audio played when enemy kills the player.</summary>
        [SerializeField]
        protected AudioClip attackSound;

        /// <summary>Audio played when the enemy dies.</summary>
        [SerializeField]
        protected AudioClip deathSound;

        [Header("References: ")]

        /// <summary>Animator component.</summary>
        [SerializeField]
        protected Animator animator;

        /// <summary>Game object that renders the detection radius.</summary>
        [SerializeField]
        protected GameObject detectionRadiusObj;

        /// <summary>Game object with the alert animation.</summary>
        [SerializeField]
        protected GameObject alertMarkObj;

        /// <summary>Game object for slice particles.</summary>
        [SerializeField]
        protected GameObject sliceFXObj;

        /// <summary>Game object for gibs particles.</summary>
        [SerializeField]
        protected GameObject gibsGameObject;

        /// <summary>Sprite renderer component.</summary>
        [SerializeField]
        protected SpriteRenderer sprite;

        #endregion

        #region Concrete Fields

        /// <summary>True if enemy is to stop updates, false otherwsie.</summary>
        protected bool isPaused;

        /// <summary>
        /// Audio source component.
        /// </summary>
        protected AudioSource audioSource;

        /// <summary>
        /// Capsule collider that represents player detection range.
        /// </summary>
        protected CapsuleCollider2D detectionTrigger;
        
        /// <summary>
        /// Kill target component.
        /// </summary>
        protected KillTarget killTarget;

        /// <summary>
        /// State machine owned by enemy.
        /// </summary>
        protected StateMachine<Enemy> stateMachine;
        
        /// <summary>
        /// Enemy idle state.
        /// </summary>
        protected IdleState idle;

        /// <summary>
        /// Enemy alert state.
        /// </summary>
        protected AlertState alert;

        /// <summary>
        /// Enemy kill state.
        /// </summary>
        protected KillState kill;

        /// <summary>
        /// Enemy death state.
        /// </summary>
        protected EnemyDeathState death;

        /// <summary>
        /// Enemy patrol state.
        /// </summary>
        protected PatrolState patrol;

        #endregion

        #region Accessors

        public float DetectionRange
        {
            get 
            {
                return detectionRange;
            }
        }

        public float KillRange
        {
            get
            {
                return killRange;
            }
        }

        public float KillSpeed
        {
            get
            {
                return killSpeed;
            }
        }

        public int BaseScoreReward
        {
            get
            {
                return baseScoreReward;
            }
        }

        public float PatrolSpeed
        {
            get
            {
                return patrolSpeed;
            }
        }

        public float PauseDuration
        {
            get
            {
                return pauseDuration;
            }
        }

        /// <summary>
        /// Returns the array itself, so a caller that writes into it changes this enemy's route.
        /// </summary>
        public Vector2[] PatrolNodes
        {
            get
            {
                return patrolNodes;
            }
        }

		public LayerMask DetectionMask
		{
			get
			{
				return detectionMask;
			}
        }

        public AudioClip AlertSound
        {
            get
            {
                return alertSound;
            }
        }

        public AudioClip AttackSound
        {
            get
            {
                return attackSound;
            }
        }

        public AudioClip DeathSound
        {
            get
            {
                return deathSound;
            }
        }

        public Animator Animator
        {
            get
            {
                return animator;
            }
        }

        public GameObject DetectionRadiusObj
        {
            get
            {
                return detectionRadiusObj;
            }
        }

        public GameObject AlertMarkerObj
        {
            get
            {
                return alertMarkObj;
            }
        }

        public GameObject SliceFXObj
        {
            get
            {
                return sliceFXObj;
            }
        }

        public GameObject GibsGameObject
        {
            get
            {
                return gibsGameObject;
            }
        }

        public StateMachine<Enemy> StateMachine
        {
            get
            {
                return stateMachine;
            }
        }

        public SpriteRenderer Sprite
        {
            get
            {
                return sprite;
            }
        }

        /// <summary>
        /// Gets audio source component.
        /// </summary>
        public AudioSource AudioSource
        {
            // Looked up lazily and cached. Returns null after logging if the component is missing.
            get
            {
                if (audioSource)
                    return audioSource;
                else
                {
                    audioSource = GetComponent<AudioSource>();
                    if (audioSource)
                        return audioSource;
                    else
                    {
                        Debug.LogError("Enemy DOES NOT contain an audio source!", gameObject);
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets detection trigger component.
        /// </summary>
        public CapsuleCollider2D DetectionTrigger
        {
            // RequireComponent ensures a CapsuleCollider2D exists, but not that it is a trigger.
            // The first trigger capsule found is cached. Without one, this logs an error and
            // returns null.
            get
            {
                if (detectionTrigger)
                    return detectionTrigger;
                else
                {
                    // Save references.
                    var colliders = GetComponents<CapsuleCollider2D>();

                    // Use the first collider that is a trigger.
                    foreach (var c in colliders)
                        if (c.isTrigger)
                        {
                            detectionTrigger = c;
                            return detectionTrigger;
                        }

                    // No collider is a trigger.
                    Debug.LogError("Enemy DOES NOT contain a collider trigger!", gameObject);
                    return null;
                }
            }
        }

        public KillTarget KillTarget
        {
            get
            {
                return killTarget;
            }
        }

        public IdleState Idle
        {
            get
            {
                return idle;
            }
        }

        public AlertState Alert
        {
            get
            {
                return alert;
            }
        }

        public KillState Kill
        {
            get
            {
                return kill;
            }
        }

        public EnemyDeathState Death
        {
            get
            {
                return death;
            }
        }

        public PatrolState Patrol
        {
            get
            {
                return patrol;
            }
        }

        #endregion

        #region MonoBehaviour Callbacks

        /// <summary>
        /// The state machine must exist before any ChangeState call. All states are created before
        /// the first state is chosen, so any state can reach the others through the accessors.
        /// </summary>
        private void Start()
        {
            // Initialize references.
            detectionTrigger = DetectionTrigger;
            // Left null if the enemy has no KillTarget component.
            killTarget = GetComponent<KillTarget>();

            // Initialize state machine.
            stateMachine = new StateMachine<Enemy>(this);
            
            // Initialize states.
            idle = new IdleState(this);
            alert = new AlertState(this);
            kill = new KillState(this);
            death = new EnemyDeathState(this);
            patrol = new PatrolState(this);

            // Set default state.
            if (isPatrolling)
                stateMachine.ChangeState(patrol);
            else
                stateMachine.ChangeState(idle);
        }

        /// <summary>
        /// While paused the states do not tick, but the trigger callbacks below still forward to
        /// the state machine.
        /// </summary>
        private void Update()
        {
            // Update states.
            if (!isPaused)
                stateMachine.Update();
        }

        /// <summary>
        /// Forwarded even while paused.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            stateMachine.OnTriggerEnter2D(collision);
        }

        private void OnTriggerStay2D(Collider2D collision)
        {
            stateMachine.OnTriggerStay2D(collision);
        }

        /// <summary>
        /// Runs in the editor whenever a serialized value changes, so it keeps the collider and
        /// radius visual in step with detectionRange.
        /// </summary>
        private void OnValidate()
        {
            // Ensure detection trigger component.
            detectionTrigger = DetectionTrigger;
            // The capsule is twice as wide as it is tall. With detectionRange 3 it is 6 by 3.
            detectionTrigger.size = new Vector2(detectionRange * 2, detectionRange);

            // Ensure detection radius component.
            detectionRadiusObj.transform.localScale = new Vector3(detectionRange, detectionRange, 0);

            // Ensure if the enemy is to patrol it at least has two nodes to patrol.
            if (isPatrolling && patrolNodes.Length < 2)
                patrolNodes = new Vector2[2];

            // Ensure if the enemy is NOT to patrol it does not contain any patrol nodes.
            if (!isPatrolling && patrolNodes.Length != 0)
                patrolNodes = null;
        }

        /// <summary>
        /// Draws the route as a closed loop: each node links to the next and the last links back to
        /// node 0. Three nodes draw 0-1, 1-2 and 2-0.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            // Put gizmos if enemy is patrolling.
            if (isPatrolling)
            {
                // Draw Points.
                Gizmos.color = Color.cyan;
                for (int i = 0; i < patrolNodes.Length; ++i)
                {
                    Gizmos.DrawIcon(patrolNodes[i], "BuildSettings.Android.Small");

                    // If this is the middle or beginning, draw a line to the next.
                    if (i == 0 || i != patrolNodes.Length - 1)
                        Gizmos.DrawLine(patrolNodes[i], patrolNodes[i + 1]);
                    // Otherwise draw a line to the beginning.
                    else
                        Gizmos.DrawLine(patrolNodes[i], patrolNodes[0]);
                } 
            }
        }

        /// <summary>
        /// Also freezes the enemy and slice effect animators, so sliceFXObj must carry an Animator.
        /// </summary>
        public void Pause()
        {
            isPaused = true;

            animator.enabled = false;
            sliceFXObj.GetComponent<Animator>().enabled = false;
        }

        public void Unpause()
        {
            isPaused = false;

            animator.enabled = true;
            sliceFXObj.GetComponent<Animator>().enabled = true;
        }

        #endregion
    }
}
