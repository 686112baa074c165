/*
 * Runs the game without a player window. Start names the layers, sets a 1080 by 1920 screen, loads
 * the level data from JSON, gives each scene index a builder, then loads scene 0 and runs one
 * frame. Run reads one line of the input language, turns it into mouse, touch, key or UI actions,
 * then steps frames. Status reads the scene, actors, camera, music and every enabled UI behaviour
 * back as text. Two static values tie the calls together: pointer, which release reuses, and Quit,
 * which the quitting handler sets and which stops Frames. Start has to run before Run or Status.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LanreVio.Example
{
    /// <summary>
    /// Does Unity's part for the game: starts it, turns the input language into input and frames, and reports what the game shows.
    /// </summary>
    public static class Game
    {
        #region Fields

        /// <summary>Where the mouse was last put, in screen pixels.</summary>
        private static Vector3 pointer;

        /// <summary>True once the game has asked to quit.</summary>
        public static bool Quit { get; private set; }

        #endregion

        #region Start

        /// <summary>
        /// Declares the layers, the screen and the scenes, as the project settings would, loads the level data and opens the main menu.
        /// </summary>
        public static void Start()
        {
            Engine.Reset();
            // A fixed seed makes every random number, and so every run, repeat.
            UnityEngine.Random.InitState(0);
            LayerMask.SetLayerNames("Default", "Wall", "Laser Wall", "Enemy", "Breakable", "Player");
            // A portrait screen, so the stub camera's aspect is 1080 / 1920 = 0.5625.
            Screen.width = 1080;
            Screen.height = 1920;

            Scenes.LevelData = ScriptableObject.CreateInstance<LevelData>();
            // The file is read from beside the built program, so the working directory does not
            // matter; File.ReadAllText throws if the file is missing.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Level Data Object.json")), Scenes.LevelData);

            SceneManager.RegisterBuilder(0, Scenes.MainMenuScene);
            for (int level = 1; level <= Scenes.LastLevel; level++)
            {
                // A C# for loop has one shared variable, so each lambda needs its own copy.
                // Without it, every builder would see LastLevel + 1 after the loop.
                int index = level;
                SceneManager.RegisterBuilder(index, () => Scenes.LevelScene(index));
            }

            Quit = false;
            // Removing the handler before adding it keeps one subscription when Start runs again.
            // Removing a handler that is not subscribed does nothing.
            Application.quitting -= OnQuit;
            Application.quitting += OnQuit;
            SceneManager.LoadScene(0);
            // One frame lets the menu scene start before the first Status.
            Frames(1);
        }

        private static void OnQuit()
        {
            Quit = true;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Runs one command of the input language, then its frames; returns what went wrong, or null.
        /// </summary>
        public static string Run(string line)
        {
            // Runs of spaces are dropped, so name is the rest of the line joined by single spaces:
            // "click  Play Button" gives "Play Button". An empty line gives no words, and words[0]
            // throws.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string name = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "scene":
                    SceneManager.LoadScene(int.Parse(words[1]));
                    break;
                case "press":
                case "move":
                    // Press and move both hold the button down at the new point, which is kept for
                    // release.
                    pointer = new Vector3(Number(words[1]), Number(words[2]), 0f);
                    Input.SetMouse(true, pointer);
                    break;
                case "release":
                    Input.SetMouse(false, pointer);
                    break;
                case "touch":
                    Input.SetTouch(true, new Vector2(Number(words[1]), Number(words[2])));
                    break;
                case "lift":
                    Input.SetTouch(false, Vector2.zero);
                    break;
                case "key":
                    Input.PressKey(name);
                    break;
                case "click":
                    // Names must match exactly. If more than one object has the name, the first
                    // found wins; if none does, Find gives null.
                    Button button = Find<Button>(name);
                    if (!button)
                        return "no active button " + name;
                    if (!button.interactable)
                        return name + " is not interactable";
                    button.onClick.Invoke();
                    break;
                case "set":
                    // The last word is the value and the words between are the control's name:
                    // "set Music Volume 0.5" gives control "Music Volume" and value "0.5".
                    string control = string.Join(" ", words.Skip(1).SkipLast(1)), value = words.Last();
                    // The control is tried as a Toggle, then a Slider, then a Dropdown. The
                    // assignment inside Invoke sets the control and hands listeners the same
                    // value.
                    if (Find<Toggle>(control) is Toggle toggle && toggle)
                        toggle.onValueChanged.Invoke(toggle.isOn = bool.Parse(value));
                    else if (Find<Slider>(control) is Slider slider && slider)
                        slider.onValueChanged.Invoke(slider.value = Number(value));
                    else if (Find<Dropdown>(control) is Dropdown dropdown && dropdown)
                        dropdown.onValueChanged.Invoke(dropdown.value = int.Parse(value));
                    else
                        return "no active control " + control;
                    break;
                case "wait":
                    // Seconds become frames at 60 a second, so "wait 1.5" runs 90 frames. It
                    // returns here, so the one extra frame below is not added.
                    Frames((int)Math.Round(Number(words[1]) * 60f));
                    return null;
                default:
                    return "unknown command " + words[0];
            }
            // Each other command gets one frame, so its effect shows in the next Status.
            Frames(1);
            return null;
        }

        /// <summary>Runs frames until they are done or the game quits.</summary>
        public static void Frames(int count)
        {
            // The loop ends early once the game quits, even in the middle of a long wait.
            for (int i = 0; i < count && !Quit; i++)
                Engine.Frame();
        }

        private static float Number(string word)
        {
            // Invariant culture parses "0.5" the same on every locale; a word that is not a number
            // throws FormatException.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        private static T Find<T>(string name) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
        }

        #endregion

        #region Status

        /// <summary>
        /// The scene; the player, enemies, glass, gibs, camera and music; each active UI object's text, sprite or value.
        /// </summary>
        public static string Status()
        {
            var status = new StringBuilder("scene " + SceneManager.GetActiveScene().buildIndex + "\n");
            Player player = Player.PlayerRef;
            // The player line is left out until the player has a state machine.
            if (player && player.StateMachine != null)
            {
                // The cast to Vector2 drops z, and the position is printed with Vector2's
                // ToString.
                status.Append("player " + (Vector2)player.transform.position + " " + player.StateMachine.CurrentState.GetType().Name + Clip(player.Animator));
                if (player.AimLine.enabled)
                    status.Append(" aim " + Format(player.AimLine.size.x) + " to " + (Vector2)player.AimLineEnd.transform.position);
                status.Append("\n");
            }
            foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType<Enemy>())
                status.Append("enemy " + enemy.name + " " + (Vector2)enemy.transform.position + " " + enemy.StateMachine.CurrentState.GetType().Name
                    + Clip(enemy.transform.Find("sEnemy").GetComponent<Animator>()) + "\n");
            foreach (Breakable breakable in UnityEngine.Object.FindObjectsOfType<Breakable>())
                status.Append("breakable " + breakable.name + (breakable.GetComponent<Collider2D>().enabled ? " whole" : " broken") + "\n");
            int gibs = UnityEngine.Object.FindObjectsOfType<Gib>().Length;
            if (gibs > 0)
                status.Append("gibs " + gibs + "\n");
            if (LanreVioCamera.CameraRef)
            {
                Color background = Camera.main.backgroundColor;
                status.Append("camera " + (Vector2)Camera.main.transform.position + " size " + Format(Camera.main.orthographicSize)
                    + " background " + Format(background.r) + " " + Format(background.g) + " " + Format(background.b) + "\n");
            }
            if (MusicManager.Ref)
            {
                AudioSource music = MusicManager.Ref.GetComponent<AudioSource>();
                // With no clip, the null name adds nothing to the string. Sound on or off is read
                // from the main camera's AudioListener.
                status.Append("music " + music.clip?.name + (music.isPlaying ? " playing" : " stopped") + " volume " + Format(music.volume)
                    + (Camera.main.GetComponent<AudioListener>().enabled ? ", sound on" : ", sound off") + "\n");
            }
            foreach (Behaviour ui in UnityEngine.Object.FindObjectsOfType<Behaviour>().Where(b => b.enabled))
            {
                // Newlines in a text become spaces, so each entry stays on one line. An image's
                // fill is shown only below 1, and a dropdown's value is shown as its Controls
                // name. Any other behaviour gives null and is skipped.
                string shown = ui switch
                {
                    Text text => "\"" + text.text.Replace("\n", " ").Trim() + "\"",
                    Image image => "[" + image.sprite?.name + "]" + (image.fillAmount < 1f ? " " + Format(image.fillAmount) : ""),
                    Toggle toggle => toggle.isOn ? "on" : "off",
                    Slider slider => Format(slider.value),
                    Dropdown dropdown => ((Controls)dropdown.value).ToString(),
                    Button button => button.interactable ? "button" : "button, not interactable",
                    _ => null
                };
                if (shown != null)
                    status.Append("  " + ui.name + ": " + shown + "\n");
            }
            return status.ToString();
        }

        /// <summary>The animation an animator plays, if any.</summary>
        private static string Clip(Animator animator)
        {
            // Only layer 0 is read; with no clip the animation adds nothing.
            AnimatorClipInfo[] clips = animator.GetCurrentAnimatorClipInfo(0);
            return clips.Length > 0 ? " " + clips[0].clip.name : "";
        }

        private static string Format(float value)
        {
            // Two decimals in invariant culture: 0.5 prints as "0.50".
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
