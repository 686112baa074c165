/*
 * Runs the menu inside a level. Escape activates the pause button or quits, depending on which
 * view is current. UpdateScores fills the title, best results and pars for the active scene from
 * PlayerPrefs and LevelData, and swaps in the award icon for each result that meets its par. The
 * load methods load a given scene, reload the current one, or play the transition and then load
 * the next build index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace LanreVio.UI
{
    public class PauseMenu : MenuBase
    {
        [Header("References")]
        [SerializeField]
        private LevelData levelData;
        [SerializeField]
        private Text totalAwardsComponent;
        [SerializeField]
        private Sprite awardIcon;
        [SerializeField]
        private GameObject timeIconObject;
        [SerializeField]
        private GameObject killIconObject;
        [SerializeField]
        private GameObject overallIconObject;

        private void Update()
        {
            if (Input.GetKeyDown("escape"))
            {
                // Dispatches on the GameObject name of the current view, so Escape does nothing in
                // any other view.
                switch (currentView.name)
                {
                    case "Pause Button":
                        // Invoke runs the button's onClick listeners as if it were clicked.
                        currentView.GetComponent<Button>().onClick.Invoke();
                        break;
                    case "Menu View":
                        Application.Quit();
                        break;
                }
               
            }
        }

        public void UpdateScores()
        {
            // The build index is the level number, so levelInfos is read at index minus 1 and
            // scene 0 cannot be a level.
            int activeSceneIndex = SceneManager.GetActiveScene().buildIndex;
            TitleToDisplay = activeSceneIndex;

            levelTitleComponent.text = titleToDisplay;

            TimeToDisplay = PlayerPrefs.GetInt("BestTime_" + activeSceneIndex, 0);
            TimeParToDisplay = levelData.levelInfos[activeSceneIndex - 1].ParTime;

            timeComponent.text = timeToDisplay;
            timeParComponent.text = timeParToDisplay;

            // Time award: 0 means no record, and lower is better, so a best of 45000 ms against a
            // par of 50000 earns it.
            if (PlayerPrefs.GetInt("BestTime_" + activeSceneIndex, 0) != 0 && PlayerPrefs.GetInt("BestTime_" + activeSceneIndex, 0) <= levelData.levelInfos[activeSceneIndex - 1].ParTime)
            {
                // Icons are only ever set to the award icon here, so an icon set earlier stays for
                // the life of this object.
                timeIconObject.GetComponent<Image>().sprite = awardIcon;
            }

            KillScoreToDisplay = PlayerPrefs.GetInt("BestKillScore_" + activeSceneIndex, 0);
            KillScoreParToDisplay = levelData.levelInfos[activeSceneIndex - 1].ParKillScore;

            killScoreComponent.text = killScoreToDisplay;
            killScoreParComponent.text = killScoreParToDisplay;

            // Kill and overall scores award at or above par, and a missing record reads as 0.
            if (PlayerPrefs.GetInt("BestKillScore_" + activeSceneIndex, 0) >= levelData.levelInfos[activeSceneIndex - 1].ParKillScore)
            {
                killIconObject.GetComponent<Image>().sprite = awardIcon;
            }

            OverallScoreToDisplay = PlayerPrefs.GetInt("BestOverallScore_" + activeSceneIndex, 0);
            OverallScoreParToDisplay = levelData.levelInfos[activeSceneIndex - 1].ParOverallScore;

            overallScoreComponent.text = overallScoreToDisplay;
            overallScoreParComponent.text = overallScoreParToDisplay;

            if (PlayerPrefs.GetInt("BestOverallScore_" + activeSceneIndex, 0) >= levelData.levelInfos[activeSceneIndex - 1].ParOverallScore)
            {
                overallIconObject.GetComponent<Image>().sprite = awardIcon;
            }

            totalAwardsComponent.text = "" + PlayerPrefs.GetInt("TotalAwards", 0);
        }

        public void ButtonLoadLevel(int sceneToLoad)
        {
            StartCoroutine(ChangeLevelAsync(sceneToLoad));
        }

        public void ButtonReloadLevel()
        {
            StartCoroutine(ChangeLevelAsync(SceneManager.GetActiveScene().buildIndex));
        }

        public void ButtonLoadNextLevel()
        {
            // Both next level methods start the same transition and load.
            StartCoroutine(LoadingTransition());
        }


        public void ButtonLoadLevel()
        {
            StartCoroutine(LoadingTransition());
        }

        private IEnumerator LoadingTransition()
        {
            Animator animator = GameObject.Find("Transition View").GetComponent<Animator>();
            animator.Play("aTransitionIn", -1);
            float animationWaitTime = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;

            yield return new WaitForSeconds(animationWaitTime);

            // Loads whatever scene follows the current one in build order.
            StartCoroutine(ChangeLevelAsync(SceneManager.GetActiveScene().buildIndex + 1));

        }
    }
}
