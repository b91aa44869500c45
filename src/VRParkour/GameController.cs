/*
 * Runs an endless forward run. Each frame it moves the player's rigidbody forward at a slowly
 * growing speed and counts down a timer. It keeps a chain of TownPart sections around the player
 * by destroying a section that falls too far behind or ahead and spawning a new one at the other
 * end. Triggers and collisions arrive through GameGUI's static events and change score, speed or
 * time, or end the game. The game ends when the timer runs out or on a hole or heavy obstacle, and
 * GameGUI.OnGameOver receives coins plus whole seconds survived.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace VRParkour
{
    public class GameController : MonoBehaviour
    {
        [SerializeField] private Rigidbody playerHead;
        private Transform gvrController;
        [SerializeField] private GameObject finalPointPrefab;
        [SerializeField] private List<GameObject> townPartPrefabs = new List<GameObject>();
        /// <summary>
        /// Sorted by end z after the first spawn, so index 0 is the rearmost section and the last
        /// index is the frontmost.
        /// </summary>
        private List<TownPart> townParts = new List<TownPart>();

        /// <summary>
        /// Seconds of armor left; Update switches obstacle colliders back on when it reaches zero.
        /// </summary>
        private float immortalCurrentTime;

        [Header("Geometry")]
        [SerializeField] private float cameraOffset = 2f;
        [SerializeField] private int partsCountInDirection = 5;
        [SerializeField] private float partLenght = 16f;
        [Header("Game params")]
        [SerializeField] private float initSpeed = 1f;
        [SerializeField] private float acceleration = 0.005f;
        [SerializeField] private float dizzyAmount = 0.25f;

        [SerializeField] private float initTime = 30f;
        [SerializeField] private float minBonusTime = 5f;
        [SerializeField] private float maxBonusTime = 10f;
        [SerializeField] private float immortalTime = 2f;

        [Header("Effects")]

        [SerializeField] private GameObject dieEffect;
        [SerializeField] private GameObject dizzyEffect;

        [Header("Sounds")]
        [SerializeField]
        private AudioSource source;

        [SerializeField]
        private AudioClip boosterClip;

        [SerializeField]
        private AudioClip jumpClip;

        [SerializeField]
        private AudioClip dizzyClip;

        [SerializeField]
        private AudioClip dieClip;

        [SerializeField]
        private AudioClip timeOverClip;

        [Header("Other")]
        [SerializeField] private Transform top;
        [SerializeField] private Transform bottom;
        private float currTime;
        private float totalTime;
        private float currentSpeed;
        private bool partsSorted;
        private bool isGameOver;
        private bool isPaused;
        private int scores;

        public List<ButtonYouTube> btnsTube = new List<ButtonYouTube>();
        public List<BtnUrl> btnsRate = new List<BtnUrl>();
        CoolTool coolTool;

        private void Awake()
        {
            // Assumes a GvrControllerInput exists in the scene; its transform is moved each frame
            // to sit cameraOffset above the player.
            gvrController = FindObjectOfType<GvrControllerInput>().transform;

            currentSpeed = initSpeed;
            currTime = initTime;
            Generate();

            // GameGUI's actions are static and outlive the scene, so OnDestroy removes these
            // handlers to keep a reloaded scene from calling into this destroyed controller.
            GameGUI.OnTriggerCollEnter += OnTriggerCollEnter;
            GameGUI.OnCollisionCollEnter += OnCollisionCollEnter;
            GameGUI.OnPaused += OnPaused;
        }

        private void Start()
        {
            coolTool = FindObjectOfType<CoolTool>();
            // Registers the extra buttons with the CoolTool found in the scene, if any, before
            // asking it to activate its objects; OnDestroy clears those lists again.
            if (coolTool != null)
            {
                foreach (ButtonYouTube item in btnsTube)
                    coolTool.additionalTube.Add(item.gameObject);
                foreach (BtnUrl item in btnsRate)
                    coolTool.additionalMore.Add(item.gameObject);
                coolTool.ActivateObjects();
            }
        }

        private void OnDestroy()
        {
            if (coolTool != null)
            {
                coolTool.additionalTube.Clear();
                coolTool.additionalMore.Clear();
            }
            GameGUI.OnTriggerCollEnter -= OnTriggerCollEnter;
            GameGUI.OnCollisionCollEnter -= OnCollisionCollEnter;
            GameGUI.OnPaused -= OnPaused;
        }

        private void Generate()
        {
            // The starting section uses prefab 0 at the origin and stays empty. With
            // partsCountInDirection 5 this adds five sections ahead and five behind, and the first
            // two in each direction also skip Generate, so the player starts in an obstacle-free
            // stretch five sections long.
            SpawnTownPart(true, true, 0);
            for (int i = 0; i < partsCountInDirection; i++)
            {
                 SpawnTownPart(true, i < 2, -1); 
            }
            for (int i = 0; i < partsCountInDirection; i++)
            {
                SpawnTownPart(false, i < 2, i == 0 ? 0 : -1); 
            }
        }

        private void Update()
        {
            if (isGameOver || isPaused)
                return;

            // currTime is the countdown shown to the player; totalTime is the survival time used
            // for the final score and analytics.
            currTime -= Time.deltaTime;
            totalTime += Time.deltaTime;

            GameGUI.instance.SetTime(currTime);
            GameGUI.instance.SetSpeed(currentSpeed);

            if (immortalCurrentTime > 0f)
            {
                immortalCurrentTime -= Time.deltaTime;

                // When armor runs out, obstacle colliders are switched back on in every current
                // section and the armor icon is hidden.
                if (immortalCurrentTime <= 0f)
                {
                    foreach (var item in townParts)
                    {
                        item.EnableObstacles(true);
                    }
                    GameGUI.instance.ShowArmor(false);
                }
            }

            if (currTime <= 0f)
            {
                LANRIDORFlurry.Instance.pSetEventNameParams("Lose", new Dictionary<string, string> { { "Cause", "Time" }, { "Time", totalTime.ToString() } });
                source.PlayOneShot(timeOverClip);
                // The final score is coins plus whole seconds survived: 12 coins after 45.7 s
                // gives 12 + 45 = 57.
                GameGUI.instance.OnGameOver(scores + (int)totalTime);
                isGameOver = true;
            }

            // The step is speed times frame time along the head's forward direction; for example,
            // speed 2 at 0.02 s moves 0.04 units.
            playerHead.MovePosition(playerHead.transform.position + playerHead.transform.forward * currentSpeed * Time.deltaTime);
            gvrController.position = playerHead.transform.position + Vector3.up * cameraOffset;
            // Speed grows linearly: at 0.005 per second it rises by 0.3 each minute.
            currentSpeed += acceleration * Time.deltaTime;

            top.position = new Vector3(top.position.x, top.position.y, playerHead.transform.position.z);
            bottom.position = new Vector3(bottom.position.x, bottom.position.y, playerHead.transform.position.z);

            if (partsSorted)
            {
                // Distances are measured to each section's origin. With partLenght 16 and 5
                // sections per direction, the rearmost is dropped beyond 96 units and replaced
                // ahead, and the frontmost is dropped beyond 112 units and replaced behind.
                // Because of the else, at most one section is swapped per frame.
                if (Vector3.Distance(playerHead.transform.position, townParts[0].transform.position) > partLenght * (partsCountInDirection + 1))
                {
                    Destroy(townParts[0].gameObject);
                    townParts.RemoveAt(0);
                    SpawnTownPart(true);
                }
                else if (Vector3.Distance(playerHead.transform.position, townParts[townParts.Count - 1].transform.position) > partLenght * (partsCountInDirection + 2))
                {
                    Destroy(townParts[townParts.Count - 1].gameObject);
                    townParts.RemoveAt(townParts.Count - 1);
                    SpawnTownPart(false);
                }
            }
        }

        /// <summary>
        /// Instantiates a section from the given prefab index, or from a random prefab when index
        /// is negative, and attaches it to the front or back of the chain. A section with nonInited
        /// true gets no obstacles or bonuses.
        /// </summary>
        private void SpawnTownPart(bool forward, bool nonInited = false, int index = -1)
        {
            GameObject newPart = Instantiate(townPartPrefabs[index < 0 ? Random.Range(0, townPartPrefabs.Count) : index]);
            if (townParts.Count > 0)
            {
                // Sorting by end z before placement makes index 0 the rearmost section and the
                // last index the frontmost; both placement branches and Update's recycling rely on
                // this order.
                townParts.Sort((TownPart x, TownPart y) => { return x.GetEndPosition().z.CompareTo(y.GetEndPosition().z); });
                partsSorted = true;
            }

            TownPart p = newPart.GetComponent<TownPart>();

            if (forward)
            {
                newPart.transform.position = townParts.Count > 0 ? townParts[townParts.Count - 1].GetEndPosition() : Vector3.zero;
                townParts.Add(p);
                // The final point is parented to the section so it is destroyed with it, and it
                // sits at the section's end.
                var finalPoint = Instantiate(finalPointPrefab);
                finalPoint.transform.SetParent(newPart.transform);
                finalPoint.transform.position = p.GetEndPosition();
            }
            else
            {
                // The offset is taken while the new section is still at its instantiated position,
                // so it is the vector from its end point back to its origin; adding it to the
                // rearmost section's origin puts the new section's end exactly there.
                var offset = newPart.transform.position - p.GetEndPosition();
                newPart.transform.position = townParts.Count > 0 ? townParts[0].transform.position + offset : Vector3.zero;
                townParts.Insert(0, p);
            }

            if (!nonInited)
                p.Generate();
        }

        private void OnTriggerCollEnter(Collider other)
        {
            if (isGameOver)
                return;

            if (other.CompareTag("bonus1"))
            {
                Destroy(other.gameObject);
                scores++;
                GameGUI.instance.SetMoney(scores);
                source.PlayOneShot(boosterClip);
                //flurry
                LANRIDORFlurry.Instance.pSetEventStr("Get coin");


            }
            else if (other.CompareTag("bonus2"))
            {
                Destroy(other.gameObject);
                GameGUI.instance.ShowSpeed();
                // A speed boost adds 5% of the starting speed, so +0.05 with initSpeed 1, whatever
                // the current speed is.
                currentSpeed += 0.05f * initSpeed;
                source.PlayOneShot(boosterClip);
                //flurry
                //Get speed boost
                LANRIDORFlurry.Instance.pSetEventStr("Get acceleration");
            }
            else if (other.CompareTag("bonus3"))
            {
                Destroy(other.gameObject);
                GameGUI.instance.ShowArmor(true);
                // Armor time stacks: a second shield picked up with 1.5 s left gives 3.5 s when
                // immortalTime is 2.
                immortalCurrentTime += immortalTime;
                foreach (var item in townParts)
                {
                    item.EnableObstacles(false);
                }
                source.PlayOneShot(boosterClip);
                //flurry
                //Get armor boost
                LANRIDORFlurry.Instance.pSetEventStr("Get shield");
            }
            else if (other.CompareTag("jumper"))
            {
                source.PlayOneShot(jumpClip);
                playerHead.AddForce(Vector3.up * 300f + playerHead.transform.forward * 150f);
            }
            else if (other.CompareTag("door"))
            {
                other.transform.DOLocalRotate(Vector3.up * 120f, 0.2f);
            }
            else if (other.CompareTag("checkpoint"))
            {
                // Adds a random float between minBonusTime and maxBonusTime, 5 to 10 s by default.
                currTime += Random.Range(minBonusTime, maxBonusTime);
                source.PlayOneShot(boosterClip);
                Destroy(other.gameObject);
                //flurry
                //Get additional time
                LANRIDORFlurry.Instance.pSetEventStr("Get additional time");
            }
            else if (other.CompareTag("midObstacle"))
            {
                dizzyEffect.SetActive(true);
                source.PlayOneShot(dizzyClip);
                // HideDizzy is invoked by name, so renaming that method stops the effect from
                // hiding.
                Invoke("HideDizzy", 0.3f);
                LANRIDORFlurry.Instance.pSetEventNameKeyVal("Get stunning", "Cause", "Bonus");
                // A mid obstacle only removes speed gained during the run: any speed above
                // initSpeed drops back to it, and a lower speed is kept.
                if (currentSpeed > initSpeed)
                {
                    currentSpeed = initSpeed;
                }
            }
        }

        private void OnCollisionCollEnter(Collision other)
        {
            if (isGameOver)
                return;

            // Holes and heavy obstacles end the run at once; the analytics cause is Collision for
            // a heavy obstacle and Fall for a hole.
            if (other.collider.CompareTag("hole") || other.collider.CompareTag("heavyObstacle"))
            {
                isGameOver = true;
                dieEffect.SetActive(true);
                source.PlayOneShot(dieClip);
                //flurry
                //Lose reason: collision or trip
                LANRIDORFlurry.Instance.pSetEventNameParams(
                    "Lose", new Dictionary<string, string>
                    {
                        {"Cause", other.collider.CompareTag("heavyObstacle") ? "Collision" : "Fall"},
                        {"Time", totalTime.ToString()}
                    }
                );
                


                 GameGUI.instance.OnGameOver(scores + (int)totalTime);
            }
            else if (other.collider.CompareTag("wall") || other.collider.CompareTag("obstacle"))
            {
                // Walls and obstacles cut speed by the dizzyAmount fraction, so 0.25 turns speed 2
                // into 1.5. The clamp below keeps speed at zero or above if dizzyAmount is over 1.
                dizzyEffect.SetActive(true);
                source.PlayOneShot(dizzyClip);
                Invoke("HideDizzy", 0.3f);
                LANRIDORFlurry.Instance.pSetEventNameKeyVal("Get stunning", "Cause", "Middle");
                //flurry
                //Get stunning
                currentSpeed -= currentSpeed * dizzyAmount;
                if (currentSpeed < 0f)
                {
                    currentSpeed = 0f;
                }
            }


        }

        private void OnPaused(bool pause)
        {
            // While paused, Update returns early, so the timer, movement and section recycling all
            // stop.
            isPaused = pause;
        }

        private void HideDizzy()
        {
            dizzyEffect.SetActive(false);
        }
    }
}
