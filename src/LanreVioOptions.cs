/*
 * Keeps the game's settings in PlayerPrefs. Each property reads or writes its key directly, with
 * no cached copy, so every reader of those keys sees the same values. GetOptions copies the stored
 * values into the toggles, sliders and dropdown. SaveControls stores the dropdown choice and
 * resets the player if it is in its Ready state. UpdateSoundListener applies the sound setting to
 * the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanreVio.Options
{
    public class LanreVioOptions : MonoBehaviour
    {
        [Header("References: ")]
        [SerializeField]
        private Toggle soundToggle;
        [SerializeField]
        private Toggle musicToggle;
        [SerializeField]
        private Slider shakeSlider;
        [SerializeField]
        private Slider freezeSlider;
        [SerializeField]
        private Dropdown controlDropdown;

        public bool Sound
        {
            get
            {
                // A missing key reads as 1, so sound is on by default, and any non-zero value
                // counts as on.
                if (PlayerPrefs.GetInt("Sound", 1) == 0)
                {
                    return (false);
                }
                else
                {
                    return (true);
                }
            }

            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt("Sound", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("Sound", 0);
                }
            }
        }

        public bool Music
        {
            get
            {
                if (PlayerPrefs.GetInt("Music", 1) == 0)
                {
                    return (false);
                }
                else
                {
                    return (true);
                }
            }

            set
            {
                // Besides storing the choice, the setter mutes or unmutes the music manager at
                // once.
                if (value)
                {
                    PlayerPrefs.SetInt("Music", 1);
                    MusicManager.Ref.Unmute();
                }
                else
                {
                    PlayerPrefs.SetInt("Music", 0);
                    MusicManager.Ref.Mute();
                }
            }
        }

        public float ScreenShake
        {
            get
            {
                return (PlayerPrefs.GetFloat("ScreenShake", 1));
            }

            set
            {
                // Values are clamped to 0 to 1, so 1.5 is stored as 1 and -0.2 as 0, and an unset
                // key reads as 1.
                PlayerPrefs.SetFloat("ScreenShake", Mathf.Clamp(value, 0, 1));
            }
        }

        public float FreezeFrame
        {
            get
            {
                return (PlayerPrefs.GetFloat("FreezeFrame", 1));
            }

            set
            {
                PlayerPrefs.SetFloat("FreezeFrame", Mathf.Clamp(value, 0, 1));
            }
        }

        public int ControlScheme
        {
            get
            {
                // An unset key reads as scheme 0, and the setter stores any integer unchecked.
                return (PlayerPrefs.GetInt("ControlScheme", 0));
            }

            set
            {
                PlayerPrefs.SetInt("ControlScheme", value);
            }
        }

        public void SaveControls()
        {
            // Writes the same key as ControlScheme, taken straight from the dropdown.
            PlayerPrefs.SetInt("ControlScheme", controlDropdown.value);
            // PlayerRef is null when no player exists, as on a menu scene, and then only the
            // preference is saved.
            if(Player.PlayerRef != null)
            {
                // Only a player already in Ready is sent into Ready again, so that state can start
                // over with the new scheme, and other player states are left alone.
                if(Player.PlayerRef.StateMachine.CurrentState == Player.PlayerRef.Ready)
                {
                    Player.PlayerRef.StateMachine.ChangeState(Player.PlayerRef.Ready);
                }
            }
        }

        public void UpdateSoundListener()
        {
            if (Sound)
            {
                // Camera.main finds the camera tagged MainCamera, and this throws if there is none
                // or it lacks an AudioListener.
                Camera.main.GetComponent<AudioListener>().enabled = true;
            }
            else
            {
                Camera.main.GetComponent<AudioListener>().enabled = false;
            }
        }

        public void GetOptions()
        {
            // In Unity UI, setting isOn and value fires the widgets' change events just as a user
            // edit would.
            soundToggle.isOn = Sound;
            musicToggle.isOn = Music;
            shakeSlider.value = ScreenShake;
            freezeSlider.value = FreezeFrame;
            controlDropdown.value = ControlScheme;
        }
    }
}
