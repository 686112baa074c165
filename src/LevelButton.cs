/*
 * Drives one level select button. levelIndex is the level's number from 1, and it indexes
 * levelInfos at levelIndex minus 1 and names its PlayerPrefs keys. On Start the button is locked
 * when the player's TotalAwards fall short of the level's requirement, and otherwise it shows a
 * badge for how many of its three awards are earned. Clicking it loads the level's best results
 * and par values into the main menu, marks each earned award, then opens the info view. The stored
 * Awards value is a bit mask: 4 is time, 2 is kill score and 1 is overall score.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LanreVio.UI;

namespace LanreVio.UI
{
    public class LevelButton : MonoBehaviour
    {
        [SerializeField]
        private int levelIndex;


        [Header("References")]
        [SerializeField]
        private Text buttonText;
        [SerializeField]
        private MainMenu mainMenu;
        [SerializeField]
        private GameObject levelInfoView;
        [SerializeField]
        private GameObject timeParImage;
        [SerializeField]
        private GameObject killParImage;
        [SerializeField]
        private GameObject overallParImage;
        [SerializeField]
        private LevelData levelData;

        [SerializeField]
        private Image awardImage;
        [SerializeField]
        private Image awardImage2;
        [SerializeField]
        private Sprite awardSprite1;
        [SerializeField]
        private Sprite awardSprite2;

        /// <summary>
        /// Indexed by the number of awards earned, from 0 to 3.
        /// </summary>
        [SerializeField]
        Sprite[] awards = new Sprite[4];


        private void Start()
        {
            // levelIndex must be at least 1. For example, with 4 total awards and 6 required the
            // button is disabled and reads Req, then 6.
            if (PlayerPrefs.GetInt("TotalAwards", 0) < levelData.levelInfos[levelIndex -1].AwardsRequired)
            {
                gameObject.GetComponent<Button>().interactable = false;
                awardImage.enabled = false;
                awardImage2.enabled = true;
                buttonText.fontSize = 24;
                buttonText.text = "Req" + "\n" + levelData.levelInfos[levelIndex -1].AwardsRequired + "\n";
            }
            else
            {
                // Maps the mask to its count of set bits, so 5 (time and overall) picks awards[2],
                // and any value outside 1 to 7 shows awards[0].
                switch (PlayerPrefs.GetInt("Awards_" + levelIndex, 0))
                {
                    case 7:
                        awardImage.sprite = awards[3];
                        break;
                    case 6:
                    case 5:
                    case 3:
                        awardImage.sprite = awards[2];
                        break;
                    case 4:
                    case 2:
                    case 1:
                        awardImage.sprite = awards[1];
                        break;
                    default:
                        awardImage.sprite = awards[0];
                        break;
                }
            }


        }

        /// <summary>
        /// This function is called by unity's button to select a level and show its info view.
        /// </summary>
        public void ButtonSelectLevel()
        {
            // The level number is used directly as the scene's build index to load, and it is also
            // shown as the title.
            mainMenu.TitleToDisplay = mainMenu.SceneToLoad = levelIndex;
            // Unplayed levels read 0, and the time is in milliseconds, as TimeToDisplay formats
            // it.
            mainMenu.TimeToDisplay = PlayerPrefs.GetInt("BestTime_" + levelIndex, 0);
            mainMenu.KillScoreToDisplay = PlayerPrefs.GetInt("BestKillScore_" + levelIndex, 0);
            mainMenu.OverallScoreToDisplay = PlayerPrefs.GetInt("BestOverallScore_" + levelIndex, 0);
            mainMenu.TimeParToDisplay = levelData.levelInfos[levelIndex - 1].ParTime;
            mainMenu.KillScoreParToDisplay = levelData.levelInfos[levelIndex - 1].ParKillScore;
            mainMenu.OverallScoreParToDisplay = levelData.levelInfos[levelIndex - 1].ParOverallScore;

            // awardSprite2 marks an earned award, so case 6 (time 4 plus kill 2) marks time and
            // kill and leaves overall unearned.
            switch (PlayerPrefs.GetInt("Awards_" + levelIndex, 0))
            {
                case 7:
                    timeParImage.GetComponent<Image>().sprite = awardSprite2;
                    killParImage.GetComponent<Image>().sprite = awardSprite2;
                    overallParImage.GetComponent<Image>().sprite = awardSprite2;
                    break;
                case 6:
                    timeParImage.GetComponent<Image>().sprite = awardSprite2;
                    killParImage.GetComponent<Image>().sprite = awardSprite2;
                    overallParImage.GetComponent<Image>().sprite = awardSprite1;
                    break;
                case 5:
                    timeParImage.GetComponent<Image>().sprite = awardSprite2;
                    killParImage.GetComponent<Image>().sprite = awardSprite1;
                    overallParImage.GetComponent<Image>().sprite = awardSprite2;
                    break;
                case 3:
                    timeParImage.GetComponent<Image>().sprite = awardSprite1;
                    killParImage.GetComponent<Image>().sprite = awardSprite2;
                    overallParImage.GetComponent<Image>().sprite = awardSprite2;
                    break;
                case 4:
                    timeParImage.GetComponent<Image>().sprite = awardSprite2;
                    killParImage.GetComponent<Image>().sprite = awardSprite1;
                    overallParImage.GetComponent<Image>().sprite = awardSprite1;
                    break;
                case 2:
                    timeParImage.GetComponent<Image>().sprite = awardSprite1;
                    killParImage.GetComponent<Image>().sprite = awardSprite2;
                    overallParImage.GetComponent<Image>().sprite = awardSprite1;
                    break;
                case 1:
                    timeParImage.GetComponent<Image>().sprite = awardSprite1;
                    killParImage.GetComponent<Image>().sprite = awardSprite1;
                    overallParImage.GetComponent<Image>().sprite = awardSprite2;
                    break;
                default:
                    timeParImage.GetComponent<Image>().sprite = awardSprite1;
                    killParImage.GetComponent<Image>().sprite = awardSprite1;
                    overallParImage.GetComponent<Image>().sprite = awardSprite1;
                    break;
            }     

            // Navigation comes last so the info view is already filled when it appears, and the
            // menu records the current view for ButtonReturn.
            mainMenu.ButtonNavigate(levelInfoView);
        }
    }
}
