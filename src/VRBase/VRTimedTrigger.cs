using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace VRBase
{
    [RequireComponent(typeof(EventTrigger))]
    public class VRTimedTrigger : MonoBehaviour
    {
        /* Called when the pointer enters or leaves this trigger */
        public Action<bool> OnOver = (a) => { };

        /* Static message system for sharing message all around Unity Application -------------------*/
        public static Action<bool> OnActivated = (a) => { };
        /// <summary>
        /// These are static and shared by every trigger. The empty lambdas let them be invoked when
        /// nothing has subscribed.
        /// </summary>
        public static Action<float> OnProgress = (a) => { };
        public static Action OnTrigger = () => { };
        /* END Static message system ---------------------------------------------------------------*/

        #region Public Members
        /// <summary>
        /// Type to call trigger once
        /// </summary>
        [SerializeField]
        private VRTriggerTypeOneShot oneShotTriggerType;
        /// <summary>
        /// Type to call trigger reapeting
        /// </summary>
        [SerializeField]
        private VRTriggerTypeTimed timedTriggerType;

        /// <summary>
        /// Time to wait till call the trigger
        /// </summary>
        [SerializeField]
        private float triggerTime = 1;
        /// <summary>
        /// Circular progress bar to show wait time
        /// </summary>
        [SerializeField]
        private Image progressBar;
        /// <summary>
        /// Reapeting time to call trigger event
        /// </summary>
        [SerializeField]
        private float repeatingTime;

        /// <summary>
        /// reapeting Event to call triggers
        /// </summary>
        [SerializeField]
        private UnityEvent triggerEventReapeting;
        /// <summary>
        /// one shot event
        /// </summary>
        [SerializeField]
        private UnityEvent triggerEventOneShot;

        /// <summary>
        /// Send messagse about OnActivate OnProgress and OnTrigger events
        /// </summary>
        [SerializeField]
        private bool sentMessages = true;
        #endregion
        #region Private Members
        /// <summary>
        /// Flag if pointer is on collider
        /// </summary>
        private bool isPointerOn;

        /// <summary>
        /// Was method invoked
        /// </summary>
        private bool invoked;

        /// <summary>
        /// time variable
        /// </summary>
        private float timeTotal;

        /// <summary>
        /// rep time variable
        /// </summary>
        private float repeatingTimeTotal;

        /// <summary>
        /// prev time is used for delta time
        /// </summary>
        private float prevRealTime;

        /// <summary>
        /// current time
        /// </summary>
        private float thisRealTime;

        #endregion

        #region Unity Lifecycle
        /// <summary>
        /// Hides the progress bar and registers pointer events.
        /// </summary>
        void Start()
        {
            //hide progress bar
            if (progressBar != null)
                progressBar.gameObject.SetActive(false);

            // The required EventTrigger sits on this object, which GetComponentInParent checks
            // first. The entries are added in Start, so each instance adds them once.
            var eventTrigger = GetComponentInParent<EventTrigger>();
            var pointerEnterEntry = new EventTrigger.Entry();
            pointerEnterEntry.eventID = EventTriggerType.PointerEnter;
            pointerEnterEntry.callback.AddListener(OnPointerEnter);
            eventTrigger.triggers.Add(pointerEnterEntry);

            var pointerExitEntry = new EventTrigger.Entry();
            pointerExitEntry.eventID = EventTriggerType.PointerExit;
            pointerExitEntry.callback.AddListener(OnPointerExit);
            eventTrigger.triggers.Add(pointerExitEntry);
        }


        public void AddOneShotListener(UnityAction action)
        {
            triggerEventOneShot.AddListener(action);
        }

        /// <summary>
        /// On pointer enter event
        /// </summary>
        /// <param name="data"></param>
        void OnPointerEnter(BaseEventData data)
        {
            // Disabled triggers ignore enter, but exit still runs, so the state is always reset.
            if (!enabled) return;
            isPointerOn = true;
            invoked = false;
            // repeatingTimeTotal starts at 0, so the repeating event fires in the same frame as
            // the one-shot.
            timeTotal = triggerTime;
            repeatingTimeTotal = 0;
            if (progressBar != null)
                progressBar.gameObject.SetActive(true);
            if (sentMessages)
                OnActivated(true);
            OnOver(true);
        }
        void OnPointerExit(BaseEventData data)
        {
            isPointerOn = false;
            invoked = false;
            if (progressBar != null)
                progressBar.gameObject.SetActive(false);
            if (sentMessages)
                OnActivated(false);
            OnOver(false);
        }


        /// <summary>
        /// Delta time
        /// </summary>
        public float deltaTime
        {
            // This uses real time, so the countdown keeps running when Time.timeScale is 0.
            get { return Time.realtimeSinceStartup - prevRealTime; }
        }
        /// <summary>
        /// set Wait time
        /// </summary>
        /// <param name="time"></param>
        public void SetTime(float time)
        {
            // The countdown uses the new time only from the next pointer enter. Mid-hover it
            // changes just the progress ratio.
            triggerTime = time;
        }
        /// <summary>
        /// Add one shot listener
        /// </summary>
        /// <param name="action"></param>
        public void SetOneShotTrigger(UnityAction action)
        {
            triggerEventOneShot.AddListener(action);
        }
        /// <summary>
        /// Compute waiting time and call triggers
        /// </summary>
        void Update()
        {
            // Times advance every frame even while nothing is hovered. So the first countdown step
            // after an enter covers one frame, not the time since the last hover.
            prevRealTime = thisRealTime;
            thisRealTime = Time.realtimeSinceStartup;

            if (!isPointerOn)
                return;

            //Wait time
            if (timeTotal > 0)
            {
                // Progress falls from 1 to 0: with triggerTime 1 and 0.25 s elapsed it reads 0.75.
                // A triggerTime of 0 or less skips this branch, so the division never runs with
                // it.
                timeTotal -= deltaTime;
                if (progressBar != null)
                    progressBar.fillAmount = timeTotal / triggerTime;
                if (sentMessages)
                    OnProgress(timeTotal / triggerTime);
            }
            //call event
            else
            {
                if (progressBar != null)
                {
                    //hode progress
                    if (progressBar.gameObject.activeSelf)
                        progressBar.gameObject.SetActive(false);
                }
                // Simple One shot trigger, may setup UnityEvent with some methods on button
                if (!invoked)
                {
                    if (triggerEventOneShot != null)
                        triggerEventOneShot.Invoke();

                    // None means no VRTriggerManager event is raised.
                    if (oneShotTriggerType != VRTriggerTypeOneShot.None)
                        VRTriggerManager.TriggerEvent(oneShotTriggerType);
                    if (sentMessages)
                        OnTrigger();
                    // Blocks the one-shot until the pointer leaves or enters again.
                    invoked = true;
                }
                //reapeting trigger
                repeatingTimeTotal -= deltaTime;
                // Fires every repeatingTime seconds while the pointer stays on. A repeatingTime of
                // 0 fires it every frame.
                if (repeatingTimeTotal < 0)
                {
                    repeatingTimeTotal = repeatingTime;

                    if (triggerEventReapeting != null)
                        triggerEventReapeting.Invoke();
                    if (timedTriggerType != VRTriggerTypeTimed.None)
                        VRTriggerManager.TriggerEvent(timedTriggerType);
                }
            }
        }
        #endregion
    }

}
