using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanreVio
{
    /// <summary>
    /// Plays menu and level music, and persists across scene loads as a singleton.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class MusicManager : MonoBehaviour, IPauseable 
    {
        public static MusicManager Ref;

        /// <summary>True if music is muted, false otherwise.</summary>
        [SerializeField]
        private bool mute;

        private AudioSource audioSource;

        [Header("Music: ")]

        [SerializeField]
        private AudioClip mainMenuMusic;
        [SerializeField]
        private AudioClip levelMusic;

        [Header("Volumes: ")]

        /// <summary>Volume when the game is paused.</summary>
        [SerializeField, Range(0.0f, 1.0f)]
        private float pausedVolume = 0.3f;

        /// <summary>Volume when the game is not paused.</summary>
        [SerializeField, Range(0.0f, 1.0f)]
        private float unPausedVolume = 0.6f;

        /// <summary>
        /// The options object is read before the singleton check, so a duplicate also builds one
        /// before it is destroyed.
        /// </summary>
        private void Awake()
        {
            // Loading options.
            var options = new Options.LanreVioOptions();

            // Singleton.
            if (!Ref)
                Ref = this;
            else
                Destroy(gameObject);

            // Don't destory game object over scenes.
            DontDestroyOnLoad(gameObject);

            // Initialize audio source.
            audioSource = GetComponent<AudioSource>();
            // Keeps the music audible while AudioListener.pause is set.
            audioSource.ignoreListenerPause = true;
            audioSource.loop = true;

            // The stored Music option overrides the mute value set in the inspector.
            mute = !options.Music;

            // Build index 0 is treated as the main menu. Play is guarded by Ref == this, so a
            // duplicate being destroyed never starts a second track.
            if (SceneManager.GetActiveScene().buildIndex == 0)
            {
                // Initial clip.
                audioSource.clip = mainMenuMusic;
                audioSource.volume = unPausedVolume;
                if (!mute && Ref == this)
                    audioSource.Play();
            }  
        }

        /// <summary>
        /// The clip is swapped and restarted only when it differs. Moving between two level scenes
        /// therefore keeps the level track playing without a restart.
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            // Change audio source clip to this scenes music.
            if (level == 0 && audioSource.clip != mainMenuMusic)
            {
                audioSource.clip = mainMenuMusic;
                if (!mute)
                    audioSource.Play();
            }
            else if (level != 0 && audioSource.clip != levelMusic)
            {
                audioSource.clip = levelMusic;
                if (!mute)
                    audioSource.Play();
            }
        }

        /// <summary>
        /// Sets the audio source clip to paused.
        /// </summary>
        public void Pause() 
        {
            Debug.Log("Paused");
            // Pausing lowers the volume instead of stopping, so playback position is kept.
            audioSource.volume = pausedVolume;
        }

        /// <summary>
        /// Sets the audio source clip to unpaused.
        /// </summary>
        public void Unpause()
        {
            Debug.Log("Unpaused");
            audioSource.volume = unPausedVolume;
        }

        /// <summary>
        /// Stops the audio source from playing.
        /// </summary>
        public void Mute()
        {
            mute = true;
            audioSource.Stop();
        }

        /// <summary>
        /// Starts the audio source playing.
        /// </summary>
        public void Unmute()
        {
            // Play restarts the current clip from its beginning.
            mute = false;
            audioSource.Play();
        }
	}
}
