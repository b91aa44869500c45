/*
 * Keeps a world-space GUI floating in front of the player's head and turns collisions on this
 * object into static events that GameController subscribes to. It shows the timer, coins, speed,
 * armor icon and speed icon. It builds the game-over panel from a best score kept in PlayerPrefs
 * and a made-up five-row leaderboard. The restart and menu buttons store a flag in PlayerPrefs and
 * reload scene 0.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace VRParkour
{
    public class GameGUI : MonoBehaviour
    {
        /// <summary>
        /// Initialised to empty delegates so they can be invoked with no subscribers and without a
        /// null check.
        /// </summary>
        public static Action<Collider> OnTriggerCollEnter = delegate { };
        public static Action<Collision> OnCollisionCollEnter = delegate { };
        public static Action<bool> OnPaused = delegate { };
        /// <summary>
        /// Set in Awake; GameController calls through it every Update, so it relies on one GameGUI
        /// being in the scene.
        /// </summary>
        public static GameGUI instance;
        [SerializeField] private Transform gui;
        [SerializeField] private GameObject pausePanel;
        [SerializeField] private GameObject gameOverPanel;
        [SerializeField] private Text scoresText;
        [SerializeField] private Text leaderBoardText;
        [SerializeField] private GameObject pauseBtn;
        [SerializeField] private Text timerText;
        [SerializeField] private Text moneyText;

        [SerializeField]
        private GameObject iconArmor;

        [SerializeField]
        private GameObject iconSpeed;

        [SerializeField]
        private Text textSpeed;

        private Image speedIconBack;
        private Image speedIcon;

        /// <summary>
        /// Names for the made-up leaderboard rows; OnGameOver draws five without repetition from a
        /// copy of this list, so the list needs at least five entries.
        /// </summary>
        public static List<string> randomNames = new List<string>() { "Wolf", "asdf", "Ashaipey", "Vihianah", "Vinarnit", "Onaz", "Kevisam", "Burilerl", "Yldys", "Zis", "Shancral" };

        [Header("Rotation angle limits")]
        [SerializeField] private Vector3 minLimAngles = new Vector3(30f, 30f, 30f);
        [SerializeField] private Vector3 maxLimAngles = new Vector3(330f, 330f, 330f);
        [SerializeField] private float rotatingSpeed = 3f;

        private Transform head;
        private Vector3 offset;


        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            head = Camera.main.transform;

            transform.position = head.parent.position;
            // The offset is measured once here and reapplied each frame, so the panel keeps its
            // starting distance from this object.
            offset = gui.position - transform.position;

            speedIconBack = iconSpeed.GetComponent<Image>();
            speedIcon = iconSpeed.transform.GetChild(0).GetComponent<Image>();

            // The icons start faded out so that ShowSpeed's fade-in begins from zero alpha.
            speedIconBack.DOFade(0f, 0.1f);
            speedIcon.DOFade(0f, 0.1f);
            iconArmor.SetActive(false);
            iconSpeed.SetActive(false);
            SetMoney(0);
        }

        public void ShowArmor(bool show)
        {
            iconArmor.SetActive(show);
        }

        public void ShowSpeed()
        {
            iconSpeed.SetActive(true);
            // Each image fades in over 0.5 s and then out over 0.5 s; the icon object is
            // deactivated only after the inner icon's fade-out ends.
            speedIconBack.DOFade(1f, 0.5f).OnComplete(() => 
            { 
                speedIconBack.DOFade(0f, 0.5f); 
            });
            speedIcon.DOFade(1f, 0.5f).OnComplete(() =>
            {
                speedIcon.DOFade(0f, 0.5f).OnComplete(() => iconSpeed.SetActive(false));
            });

        }

        private void Update()
        {
            // Sets this object's rotation from head yaw and roll, with pitch left out.
            transform.rotation = Quaternion.Euler(new Vector3(0f, head.rotation.eulerAngles.y, head.rotation.eulerAngles.z));

            // Euler angles run from 0 to 360, so a value between 30 and 330 means the head has
            // turned more than 30 degrees either way from the panel on that axis; for example, yaw
            // 45 or 300 starts the panel turning, while 10 or 350 leaves it still.
            var headRelative = Quaternion.Inverse(gui.rotation) * head.transform.rotation;
            var angleX = headRelative.eulerAngles.x;
            var angleY = headRelative.eulerAngles.y;
            var angleZ = headRelative.eulerAngles.z;

            gui.position = transform.position + offset;
            
            if ((angleY > minLimAngles.y && angleY < maxLimAngles.y) ||
                (angleX > minLimAngles.x && angleX < maxLimAngles.x) ||
                (angleZ > minLimAngles.z && angleZ < maxLimAngles.z))
            {
                // The panel eases toward the head's yaw and roll, without pitch, by rotatingSpeed
                // times frame time each frame, about 0.05 at speed 3 and 60 fps.
                gui.rotation = Quaternion.Lerp(gui.rotation, Quaternion.Euler(new Vector3(0f, head.rotation.eulerAngles.y, head.rotation.eulerAngles.z)), rotatingSpeed * Time.deltaTime);
            }
        }

        public void OnPause(bool pause)
        {
            if (pause)
                GBNHZshow.Instance.Show("pause");
            // Raising OnPaused makes GameController skip its Update until the game is unpaused.
            OnPaused(pause);
            pausePanel.SetActive(pause);
            pauseBtn.SetActive(!pause);

        }

        public void OnRestart()
        {
            PlayerPrefs.SetInt("startImmidiatly", 1);
            SceneManager.LoadScene(0);
        }

        public void OnMainMenu(bool toShop)
        {
            PlayerPrefs.SetInt("toShop", toShop ? 1 : 0);
            SceneManager.LoadScene(0);
        }

        public void OnGameOver(int scores)
        {
            // Making this rigidbody kinematic stops physics from moving this object after the run
            // ends.
            GetComponent<Rigidbody>().isKinematic = true;
      		GBNHZshow.Instance.Show("lose");
            int bestScores = PlayerPrefs.GetInt("best_scores", 0);
            bool newBestScores = false;
            if (scores > bestScores)
            {
                PlayerPrefs.SetInt("best_scores", scores);
                bestScores = scores;
                newBestScores = true;
            }

            List<string> tempList = new List<string>(randomNames);
            // The player's rank is 1 on a new best score, otherwise 2 or 3 at random.
            int playerIndex = newBestScores ? 1 : UnityEngine.Random.value > 0.5f ? 2 : 3;
            string result = "<color=red>" + playerIndex.ToString() + ". You: " + scores.ToString() + "</color>\n\r";
            string list = string.Empty;
            for (int i = 1; i < 6; i++)
            {
                int resultDelta = scores - (i * 4);
                // Rows above the player get 25 more points per place; rows from the player down
                // get the score minus 4 times the row number, at least 1. With 50 points at rank 2
                // the list reads 75, You: 50, then 38, 34, 30.
                int otherScores = i >= playerIndex ? resultDelta <= 0 ? 1 : resultDelta : scores + (playerIndex - i) * 25;
                int randomIndex = UnityEngine.Random.Range(0, tempList.Count);
                string resultStr = i == playerIndex ? result : i.ToString() + ". " + tempList[randomIndex] + ": " + otherScores + "\n\r";
                list += resultStr;
                // The drawn name is removed even on the player's row, so names never repeat within
                // one list.
                tempList.RemoveAt(randomIndex);
            }
            gameOverPanel.SetActive(true);
            scoresText.text = "Your best result: " + bestScores.ToString();
            leaderBoardText.text = list;
        }

        public void SetTime(float time)
        {
            // The custom format rounds to whole seconds with at least two digits, so 7.6 shows as
            // 08.
            timerText.text = time.ToString("00");
        }

        public void SetMoney(int amount)
        {
            moneyText.text = amount.ToString();
        }

        public void SetSpeed(float amount)
        {
            textSpeed.text = amount.ToString();
        }

        /// <summary>
        /// Forwards this object's physics events to whatever handlers are subscribed to the static
        /// actions.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            OnTriggerCollEnter(other);
        }

        private void OnCollisionEnter(Collision other)
        {
            OnCollisionCollEnter(other);
        }
    }
}
