using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LanreVio.UI;

namespace LanreVio
{
    /// <summary>
    /// Level controller: keeps the level's time and score, pauses the level and ends it.
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        #region Fields

        /// <summary>Singleton reference.</summary>
        public static LevelManager Ref;

        [Header("References: ")]

        /// <summary>Par settings of every level.</summary>
        [SerializeField]
        private LevelData levelData;

        /// <summary>Pause menu that holds the level's views and shows its scores.</summary>
        [SerializeField]
        private PauseMenu pauseMenu;

        /// <summary>Text that shows the combo multiplier.</summary>
        [SerializeField]
        private Text comboText;

        /// <summary>View shown when the level is complete.</summary>
        [SerializeField]
        private GameObject completeView;

        /// <summary>View shown when the level is failed.</summary>
        [SerializeField]
        private GameObject failView;

        /// <summary>True once the player has dashed: the level's time runs.</summary>
        private bool timerEnabled;

        /// <summary>True while the level is paused.</summary>
        private bool isPaused;

        /// <summary>True once the level is complete or failed.</summary>
        private bool isOver;

        /// <summary>Level time in milliseconds.</summary>
        private float time;

        /// <summary>Score of the level's kills.</summary>
        private int killScore;

        /// <summary>Multiplier of the next kill's reward.</summary>
        private double comboMultiplier = 1;

        /// <summary>True if the next dash that kills nothing lowers the combo.</summary>
        private bool decrementCombo;

        /// <summary>Kill targets not neutralized yet.</summary>
        private List<KillTarget> targets;

        #endregion

        #region Accessors

        public bool TimerEnabled
        {
            get
            {
                return timerEnabled;
            }
            set
            {
                timerEnabled = value;
            }
        }

        public double ComboMultiplier
        {
            get
            {
                return comboMultiplier;
            }
            set
            {
                comboMultiplier = value;
            }
        }

        public bool DecrementCombo
        {
            get
            {
                return decrementCombo;
            }
            set
            {
                decrementCombo = value;
            }
        }

        #endregion

        #region MonoBehaviour Callbacks

        private void Awake()
        {
            // Singleton.
            if (!Ref)
                Ref = this;
        }

        private void Start()
        {
            targets = FindObjectsOfType<KillTarget>().ToList();
            UpdateComboText();
        }

        private void Update()
        {
            // The last target's kill is scored after it is neutralized, so the level completes on the next update.
            if (!isOver && targets.Count == 0)
                CompleteLevel();

            if (timerEnabled && !isPaused && !isOver)
                time += Time.deltaTime * 1000f;
        }

        #endregion

        #region Score

        /// <summary>
        /// Adds a kill's reward at the current multiplier and raises the combo.
        /// </summary>
        /// <param name="reward">Base score of the kill.</param>
        public void AddScore(int reward)
        {
            killScore += (int)(reward * comboMultiplier);
            comboMultiplier += .5;
            decrementCombo = false;
            UpdateComboText();
        }

        /// <summary>
        /// Shows the combo multiplier.
        /// </summary>
        public void UpdateComboText()
        {
            comboText.text = "x" + comboMultiplier;
        }

        #endregion

        #region Level End

        /// <summary>
        /// Marks a kill target as neutralized.
        /// </summary>
        public void NeutralizeTarget(KillTarget target)
        {
            targets.Remove(target);
        }

        /// <summary>
        /// Stops the level's time, saves its records and awards and shows the complete view.
        /// </summary>
        private void CompleteLevel()
        {
            isOver = true;

            int level = SceneManager.GetActiveScene().buildIndex;
            int levelTime = (int)time;

            // Overall score: the kill score plus one point for each millisecond under a minute.
            int overallScore = killScore + Mathf.Max(0, 60000 - levelTime);

            if (PlayerPrefs.GetInt("BestTime_" + level, 0) == 0 || levelTime < PlayerPrefs.GetInt("BestTime_" + level, 0))
                PlayerPrefs.SetInt("BestTime_" + level, levelTime);
            if (killScore > PlayerPrefs.GetInt("BestKillScore_" + level, 0))
                PlayerPrefs.SetInt("BestKillScore_" + level, killScore);
            if (overallScore > PlayerPrefs.GetInt("BestOverallScore_" + level, 0))
                PlayerPrefs.SetInt("BestOverallScore_" + level, overallScore);

            // Awards against the pars, as the pause menu shows them: time = 4, kill = 2, overall = 1.
            LevelInfo info = levelData.levelInfos[level - 1];
            int oldAwards = PlayerPrefs.GetInt("Awards_" + level, 0);
            int awards = oldAwards;
            if (PlayerPrefs.GetInt("BestTime_" + level, 0) != 0 && PlayerPrefs.GetInt("BestTime_" + level, 0) <= info.ParTime)
                awards |= 4;
            if (PlayerPrefs.GetInt("BestKillScore_" + level, 0) >= info.ParKillScore)
                awards |= 2;
            if (PlayerPrefs.GetInt("BestOverallScore_" + level, 0) >= info.ParOverallScore)
                awards |= 1;
            PlayerPrefs.SetInt("Awards_" + level, awards);

            for (int award = 1; award <= 4; award <<= 1)
                if ((awards & award) != 0 && (oldAwards & award) == 0)
                    PlayerPrefs.SetInt("TotalAwards", PlayerPrefs.GetInt("TotalAwards", 0) + 1);

            pauseMenu.UpdateScores();
            pauseMenu.ButtonNavigate(completeView);
        }

        /// <summary>
        /// Stops the level's time and the player's input and shows the fail view, once.
        /// </summary>
        public void FailGame()
        {
            if (isOver)
                return;

            isOver = true;
            Player.PlayerRef.HasInput = false;
            pauseMenu.ButtonNavigate(failView);
        }

        #endregion

        #region Pause

        /// <summary>
        /// The game stands still for real seconds, then goes on.
        /// </summary>
        /// <param name="seconds">Real seconds to stand still.</param>
        public IEnumerator FreezeForSeconds(float seconds)
        {
            Time.timeScale = 0f;
            yield return new WaitForSecondsRealtime(seconds);
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Pauses every pauseable object and holds the level's time.
        /// </summary>
        public void PauseGame()
        {
            isPaused = true;
            foreach (IPauseable pauseable in FindObjectsOfType<MonoBehaviour>().OfType<IPauseable>())
                pauseable.Pause();
        }

        /// <summary>
        /// Unpauses every pauseable object and lets the level's time run.
        /// </summary>
        public void ResumeGame()
        {
            isPaused = false;
            foreach (IPauseable pauseable in FindObjectsOfType<MonoBehaviour>().OfType<IPauseable>())
                pauseable.Unpause();
        }

        #endregion
    }
}
