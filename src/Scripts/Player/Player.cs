using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LanreVio.State;

namespace LanreVio
{
    /// <summary>
    /// Player entity.
    /// </summary>
    [RequireComponent(typeof(AudioSource), typeof(CapsuleCollider2D), typeof(LineRenderer))]
    public class Player : MonoBehaviour, IPauseable
    {
        #region Fields

        /// <summary>True if the player has input.</summary>
        private bool hasInput = true;

        /// <summary>True if this script is to do updates, false otherwise.</summary>
        private bool isPaused;

        /// <summary>
        /// The camera also uses distance, leading the view by a third of it toward the aim.
        /// </summary>
        [Header("Dash properties: ")]

        /// <summary>Distance agent will travel over it's predicted path.</summary>
        [SerializeField]
        private float distance = 2f;

        /// <summary>Angle of arc in a clockwise counter clockwise fashion during dash 'ReadyState'.</summary>
        [SerializeField]
        private float forgivenessAngle = 30f;

        /// <summary>Dash speed.</summary>
        [SerializeField]
        private float speed = 10f;

        /// <summary>Amount added to player position independent of speed.</summary>
        [SerializeField]
        private float deacceleration;

        /// <summary>Maximum distance perpendicular to dash from origin to wall to trigger early stop.</summary>
        [SerializeField]
        private float minWallCheckLength = 0.2f;

        /// <summary>Amount added to perpendicular 'wallCheckLength'.</summary>
        [SerializeField]
        private float wallCheckOffset = 0.05f;

        /// <summary>Masked layer of unit that will be dashed through.</summary>
        [SerializeField]
        private LayerMask dashThrougMask;

        /// <summary>Masked layer of unit that will stop the dash.</summary>
        [SerializeField]
        private LayerMask wallMask;

        /// <summary>Cardinal direction agent is headed.</summary>
        private Vector2 direction;

        /// <summary>Dash endpoint surface normal.</summary>
        private Vector2 hitNormal = Vector2.zero;

        /// <summary>Dash endpoint surface coordinates.</summary>
        private Vector2 hitPoint = Vector2.zero;

        [Header("Aiming line properties: ")]

        /// <summary>Aim line sprite renderer.</summary>
        [SerializeField]
        private SpriteRenderer aimLine;

        /// <summary>Aim line end sprite renderer.</summary>
        [SerializeField]
        private SpriteRenderer aimLineEnd;

        [Header("Hurt box properties: ")]

        /// <summary>Hurt box offset from player origin.</summary>
        [SerializeField, Tooltip("Offset from player origin")]
        private Vector2 offset;

        /// <summary>Hurt box plane.</summary>
        [SerializeField]
        private Vector2 size;

        /// <summary>Hurt box rotation.</summary>
        [SerializeField]
        private float angle;

        /// <summary>
        /// Audio source component.
        /// </summary>
        private AudioSource audioSource;

        /// <summary>
        /// Singleton reference.
        /// </summary>
        public static Player PlayerRef;

        [Header("References: ")]

        /// <summary>Animator component.</summary>
        [SerializeField]
        private Animator animator;

        /// <summary>Capsule collider component.</summary>
        [SerializeField]
        private CapsuleCollider2D coll;

        /// <summary>Alert meter.</summary>
        [SerializeField]
        private Image alertMeter;

        /// <summary>
        /// duration is the denominator of the alert meter fill.
        /// </summary>
        [Header("Grace Timer: ")]

        /// <summary>Amount of time player has to break line of sight from all enemies.</summary>
        [SerializeField]
        private float duration;

        /// <summary>List of enemies with line of sight on player.</summary>
        private List<Enemy> alertedEnemies;

        [Header("Controls: ")]

        [SerializeField]
        private Controls controls;

        [Header("Audio: ")]

        /// <summary>Audio played when dash is executed.</summary>
        [SerializeField]
        private AudioClip dashSound;

        /// <summary>Audio played when something kills the player.</summary>
        [SerializeField]
        private AudioClip deathSound;

        /// <summary>Audio played when something touches the player.</summary>
        [SerializeField]
        private AudioClip hitSound;

        /// <summary>
        /// State machine owned by the player.
        /// </summary>
        private StateMachine<Player> stateMachine;

        /// <summary>
        /// Ready state, the agent is ready to dash.
        /// </summary>
        private ReadyState ready;

        /// <summary>
        /// Dash state, the agent is dashing.
        /// </summary>
        private DashState dash;

        /// <summary>
        /// Death state, the agent has died.
        /// </summary>
        private PlayerDeathState death;

        #endregion

        #region Accessors

        public bool HasInput
        {
            get
            {
                return hasInput;
            }
            set
            {
                hasInput = value;
            }
        }

        public float Distance
        {
            get
            {
                return distance;
            }
        }

        /// <summary>
        /// Gets forgiveness angle.
        /// </summary>
        public float ForgivenessAngle
        {
            get
            {
                return forgivenessAngle;
            }
        }

        /// <summary>
        /// Gets or sets agent speed.
        /// </summary>
        public float Speed
        {
            get
            {
                return speed;
            }
            set
            {
                speed = value;
            }
        }

        /// <summary>
        /// Gets or sets agent deacceleration.
        /// </summary>
        public float Deacceleration
        {
            get
            {
                return deacceleration;
            }
            set
            {
                deacceleration = value;
            }
        }

        public Vector2 Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
            }
        }

        /// <summary>
        /// Gets or sets the dash endpoint surface normal.
        /// </summary>
        public Vector2 HitNormal
        {
            get
            {
                return hitNormal;
            }
            set
            {
                hitNormal = value;
            }
        }

        /// <summary>
        /// Gets or sets the dash endpoint surface coordinates.
        /// </summary>
        public Vector2 HitPoint
        {
            get
            {
                return hitPoint;
            }
            set
            {
                hitPoint = value;
            }
        }

        /// <summary>
        /// Gets or sets aim line sprite renderer.
        /// </summary>
        public SpriteRenderer AimLine
        {
            get
            {
                return aimLine;
            }
            set
            {
                aimLine = value;
            }
        }

        /// <summary>
        /// Gets or sets aim line end sprite renderer.
        /// </summary>
        public SpriteRenderer AimLineEnd
        {
            get
            {
                return aimLineEnd;
            }
            set
            {
                aimLineEnd = value;
            }
        }

        /// <summary>
        /// Gets or sets hurt box offset from player origin.
        /// </summary>
        public Vector2 Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
            }
        }

        /// <summary>
        /// Gets or sets the hurt box plane.
        /// </summary>
        public Vector2 Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }

        /// <summary>
        /// Gets or sets the hurt box rotation.
        /// </summary>
        public float Angle
        {
            get
            {
                return angle;
            }
            set
            {
                angle = value;
            }
        }

        /// <summary>
        /// Gets or sets the mininum length in which the agent can check for a wall: Used for consistent dashing.
        /// </summary>
        public float MinWallCheckLength
        {
            get
            {
                return minWallCheckLength;
            }
            set
            {
                minWallCheckLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the amount added to 'wallCheckLength'.
        /// </summary>
        public float WallCheckOffset
        {
            get
            {
                return wallCheckOffset;
            }
            set
            {
                wallCheckOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets dash through layer mask.
        /// </summary>
        public LayerMask DashThroughMask
        {
            get
            {
                return dashThrougMask;
            }
            set
            {
                dashThrougMask = value;
            }
        }

        /// <summary>
        /// Gets or sets wall layer mask.
        /// </summary>
        public LayerMask WallMask
        {
            get
            {
                return wallMask;
            }
            set
            {
                wallMask = value;
            }
        }

        /// <summary>
        /// Gets animator component.
        /// </summary>
        public Animator Animator
        {
            get
            {
                return animator;
            }
        }

        /// <summary>
        /// Gets or sets capsule collider component.
        /// </summary>
        public CapsuleCollider2D Coll
        {
            get
            {
                return coll;
            }
            set
            {
                coll = value;
            }
        }

        /// <summary>
        /// Gets or sets agent grace timer duration.
        /// </summary>
        public float Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
            }
        }

        /// <summary>
        /// Gets list of enemies with line of sight on the agent.
        /// </summary>
        public List<Enemy> AlertedEnemies
        {
            get
            {
                return alertedEnemies;
            }
        }

        public StateMachine<Player> StateMachine
        {
            get
            {
                return stateMachine;
            }
        }

        public AudioClip DashSound
        {
            get
            {
                return dashSound;
            }
            set
            {
                dashSound = value;
            }
        }

        public AudioClip DeathSound
        {
            get
            {
                return deathSound;
            }
            set
            {
                deathSound = value;
            }
        }

        public AudioClip HitSound
        {
            get
            {
                return hitSound;
            }
            set
            {
                hitSound = value;
            }
        }

        /// <summary>
        /// Looked up lazily and cached. Returns null after logging if the component is missing.
        /// </summary>
        public AudioSource AudioSource
        {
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
                        Debug.LogError("Player DOES NOT contain an audio source!", gameObject);
                        return null;
                    }
                }
            }
        }

        public ReadyState Ready
        {
            get
            {
                return ready;
            }
        }

        public DashState Dash
        {
            get
            {
                return dash;
            }
        }

        public PlayerDeathState Death
        {
            get
            {
                return death;
            }
        }

        /// <summary>
        /// Settable, so the controls in use can be swapped at runtime.
        /// </summary>
        public Controls GetControls
        {
            get
            {
                return controls;
            }
            set
            {
                controls = value;
            }
        }

        #endregion

        #region MonoBehaviour Callbacks

        /// <summary>
        /// Set in Awake so other scripts can use PlayerRef in their Start and Update. A later
        /// Player does not replace it and is not destroyed.
        /// </summary>
        private void Awake()
        {
            // Initial setup.
            if (!PlayerRef)
                PlayerRef = this;
        }

        /// <summary>
        /// Start is called on the frame when a script is enabled just before
        /// any of the Update methods is called the first time.
        /// </summary>
        private void Start()
        {
            // Initialize state machine.
            stateMachine = new StateMachine<Player>(this);
            
            // Initialize states.
            ready = new ReadyState(this);
            // The state objects are created before ChangeState so Ready, Dash and Death are all
            // non-null when the first state starts.
            dash = new DashState(this);
            // This overwrites any collider assigned in the inspector with the first
            // CapsuleCollider2D found.
            death = new PlayerDeathState(this);
            
            // Initialize colliders.
            coll = GetComponent<CapsuleCollider2D>();

            // Set default state.
            stateMachine.ChangeState(ready);
            // Update reads this list every frame, so it must exist before the first Update.
            alertedEnemies = new List<Enemy>();

            // Initialize dash line renderers.
            aimLine.enabled = false;
            // The aim line stays hidden until something enables it.
            aimLineEnd.enabled = false;
        }

        /// <summary>
        /// Update is called every frame, if the MonoBehaviour is enabled.
        /// </summary>
        private void Update()
        {
            // Update states.
            if (!isPaused)
                stateMachine.Update();

            // Update alert meter.
            if (alertedEnemies.Count > 0)
            {
                alertMeter.gameObject.SetActive(true);
                // This reduces to EnemyGrace / duration, read from the first alerted enemy only. A
                // grace of 1.5 with a duration of 3 fills half the meter.
                alertMeter.fillAmount = 1.0f - (1.0f - alertedEnemies[0].Alert.EnemyGrace / duration);
            }
            else
            {
                alertMeter.gameObject.SetActive(false);
                // The meter is reset to full while hidden, so it shows full when it next appears.
                alertMeter.fillAmount = 1.0f;
            }
        }

        /// <summary>
        /// Forwarded even while paused.
        /// </summary>
        public void OnCollisionEnter2D(Collision2D collision)
        {
            stateMachine.OnCollisionEnter2D(collision);
        }

        public void OnCollisionStay2D(Collision2D collision)
        {
            stateMachine.OnCollisionStay2D(collision);
        }

        public void Pause()
        {
            isPaused = true;
        }

        public void Unpause()
        {
            isPaused = false;
        }

        #endregion
    }
}
