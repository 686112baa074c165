using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanreVio
{
    /// <summary>
    /// Camera.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class LanreVioCamera : MonoBehaviour, IPauseable
    {
        #region Fields

        /// <summary>Seconds to reach target position.</summary>
        [SerializeField]
        private float targetReachtime = 0.2f;

        /// <summary>True if camera is currently updating, false otherwise.</summary>
        private bool isPaused;

        /// <summary>Singleton reference.</summary>
        public static LanreVioCamera CameraRef;

        /// <summary>Amount of screen shake on a scale of 0 to 1.</summary>
        private float shakeAmount;

        /// <summary>Duration of screen shake.</summary>
        private float shakeDuration;

        /// <summary>Duration of punch.</summary>
        private float punchDuration;

        /// <summary>Flash interpolant value.</summary>
        private float flashLerp = 0.5f;

        /// <summary>Punch target direction.</summary>
        private Vector3 punchTargetDirection = Vector3.zero;

        /// <summary>Target cameras position.</summary>
        private Vector3 targetPos = new Vector3(0f, 0f, -10f);

        /// <summary>referenced variable.</summary>
        private Vector3 velocity = Vector3.zero;

        /// <summary>Intial camera view size.</summary>
        private float setSize;

        #endregion

        #region External Resource Accessing

        /// <summary>
        /// Runs once per camera. A second camera instance destroys its own game object, but the
        /// rest of this method still runs for that frame.
        /// </summary>
        private void Start()
        {
            // The "Sound" preference defaults to 1, so the listener is disabled only when the
            // setting has been stored as 0.
            if (PlayerPrefs.GetInt("Sound", 1) == 0)
                GetComponent<AudioListener>().enabled = false;

            // Singleton.
            if (!CameraRef)
                CameraRef = this;
            else
                Destroy(gameObject);

            // Set size.
            setSize = Camera.main.orthographicSize;
        }

        /// <summary>
        /// Only movement and effects stop while paused. The orthographic size below is still
        /// corrected every frame.
        /// </summary>
        private void Update()
        {
            // The target is rebuilt from the player position each frame, so the punch and aim
            // offsets added below last one frame and never pile up.
            if (!isPaused)
            {
                // Update target position.
                targetPos = Player.PlayerRef.transform.position + new Vector3(0f, 0f, -10f);

                // Apply shake.
                if (shakeDuration > 0f)
                {
                    // Apply shake.
                    transform.position += (Vector3)(Random.insideUnitCircle * shakeAmount);

                    // Remove shake duration.
                    shakeDuration -= Time.deltaTime;
                }
                else
                    shakeAmount = 0.0f;

                // Apply punch.
                if (punchDuration > 0.0f)
                {
                    // This is added to the freshly rebuilt target, so a punch holds a constant
                    // offset for its whole duration instead of drifting further.
                    targetPos += punchTargetDirection;
                    punchDuration -= Time.deltaTime;
                }

                // Flash.
                if (Camera.main.backgroundColor != Color.black)
                    Camera.main.backgroundColor = Color.Lerp(Camera.main.backgroundColor, Color.black, flashLerp);

                // Direction influence.
                if(Player.PlayerRef.StateMachine.CurrentState == Player.PlayerRef.Ready)
                    if (Player.PlayerRef.Ready.AimVector.magnitude > Player.PlayerRef.Ready.DeadZone)
                        targetPos += (Vector3)Player.PlayerRef.Ready.AimVector.normalized * Player.PlayerRef.Distance * 0.333f;
                    
                // Move camera towards position.
                transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, targetReachtime);
            }

            // In portrait the size is divided by the aspect so the visible width matches the
            // landscape view. With setSize 5 and aspect 0.5 the size becomes 10, giving a width of
            // 2 * 10 * 0.5 = 10 units.
            if (Screen.width > Screen.height)
                Camera.main.orthographicSize = setSize;
            else
                Camera.main.orthographicSize = (setSize / Camera.main.aspect);
        }

        #endregion

        #region External Method Accesssing

        /// <summary>
        /// Flashes the screen to transparent on pan buildup.
        /// </summary>
        /// <param name="color">Color to flash on pan buildup.</param>
        /// <param name="fadeLerpAmount">Background color pan buildup value.</param>
        public void Flash(Color color, float fadeLerpAmount)
        {
            // The color is set at once and faded back to black in Update by flashLerp per frame.
            // With 0.5, a red channel of 1 goes 0.5, 0.25, and so on, so the fade speed depends on
            // the frame rate.
            Camera.main.backgroundColor = color;
            // This lerp amount stays in use for every later fade until the next Flash call.
            flashLerp = fadeLerpAmount;
        }

        /// <summary>
        /// Freezes the frame during dash.
        /// </summary>
        /// <param name="time">Seconds to freeze frame.</param>
        public void Freeze(float time)
        {
            // The "FreezeFrame" preference scales the time and defaults to 1. For example, 0.1
            // seconds with a setting of 0.5 freezes for 0.05 seconds. The coroutine runs on this
            // camera, so it stops if the camera is destroyed or deactivated.
            StartCoroutine(LevelManager.Ref.FreezeForSeconds(time * PlayerPrefs.GetFloat("FreezeFrame", 1)));
        }

        /// <summary>
        /// Pans the camera to quickly and gently back to normal.
        /// </summary>
        /// <param name="direction">Direction of the pan.</param>
        /// <param name="amount">Amount to punch.</param>
        /// <param name="duration">Time to punch.</param>
        public void Punch(Vector2 direction, float amount, float duration)
        {
            // A new punch replaces any running punch instead of adding to it. The direction is
            // normalized, so only amount and the "ScreenShake" preference set its length.
            punchTargetDirection = direction.normalized * amount * PlayerPrefs.GetFloat("ScreenShake", 1);
            punchDuration = duration;
        }

        /// <summary>
        /// Shakes the camera with the specified amount.
        /// </summary>
        /// <param name="amount">Amount to shake by.</param>
        /// <param name="duration">Time to shake.</param>
        public void Shake(float amount, float duration)
        {
            // Overlapping shakes add their amounts together, but the duration is replaced by the
            // latest call. The amount returns to 0 only when the shake runs out.
            shakeAmount += amount * PlayerPrefs.GetFloat("ScreenShake", 1);
            shakeDuration = duration;
        }

        /// <summary>
        /// Pauses the camera update.
        /// </summary>
        public void Pause()
        {
            isPaused = true;
        }

        /// <summary>
        /// Unpauses the camera update.
        /// </summary>
        public void Unpause()
        {
            isPaused = false;
        }

        #endregion
    }
}
