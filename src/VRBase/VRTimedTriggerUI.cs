/*
 * Turns a pointer or gaze that stays on a UI element into timed events. Entering starts a
 * countdown of triggerTime, which a progress bar shows as it empties. At zero, the one-shot
 * UnityEvent and the matching VRTriggerManager event fire once, and the repeating ones fire every
 * repeatingTime until the pointer leaves. Leaving resets the state, and the next entry starts the
 * countdown again.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.Events;
using VRBase;

namespace VRBase {
    [RequireComponent(typeof(Button))]
    [RequireComponent (typeof(EventTrigger))]
    [RequireComponent (typeof(GraphicRaycaster))]
    public class VRTimedTriggerUI : MonoBehaviour {

        [SerializeField] private VRTriggerTypeOneShot oneShotTriggerType;
        [SerializeField] private VRTriggerTypeTimed timedTriggerType;
        /// <summary>
        /// Seconds the pointer must stay on before anything fires; the progress fill is divided by
        /// it, so it should not be zero.
        /// </summary>
        [SerializeField] private float triggerTime = 1.0f;
        [SerializeField] private Image progressBar;
        /// <summary>
        /// Interval between repeating fires once the countdown has finished; at zero the repeating
        /// events fire on every frame.
        /// </summary>
        [SerializeField] private float repeatingTime;
        [SerializeField] private UnityEvent triggerEventReapeting;
        [SerializeField] private UnityEvent triggerEventOneShot;

        bool isPointerOn = false;
        bool invoked = false;
        /// <summary>
        /// Seconds left in the countdown, starting at triggerTime on entry.
        /// </summary>
        float timeTotal = 0;
        /// <summary>
        /// Reset to 0 on entry, so the repeating events first fire on the same frame as the
        /// one-shot.
        /// </summary>
        float repeatingTimeTotal = 0;

        void Start() {
            if(progressBar != null) {
                progressBar.gameObject.SetActive(false);
            }
            //we now set the event trigger from script rather than from editor
            EventTrigger trigger = GetComponentInParent<EventTrigger>();
            // Clearing drops any entries set in the editor, so only the enter and exit handlers
            // below stay. RequireComponent puts an EventTrigger on this object, and that is the
            // one GetComponentInParent finds first.
            trigger.triggers.Clear();

            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerEnter;
            entry.callback.AddListener(OnPointerEnter);
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerExit;
            entry.callback.AddListener(OnPointerExit);
            trigger.triggers.Add(entry);
        }

        void OnPointerEnter(BaseEventData data) {

            isPointerOn = true;
            invoked = false;
            timeTotal = triggerTime;
            repeatingTimeTotal = 0;
            if(progressBar != null) {
                progressBar.gameObject.SetActive(true);
            }
        }

        void OnPointerExit(BaseEventData data) {
            isPointerOn = false;
            invoked = false;
            if(progressBar != null) {
                progressBar.gameObject.SetActive(false);
            }
        }
        float prevRealTime;
        float thisRealTime;
        public float deltaTime {
            get {
                // Gives unscaled seconds, so the countdown runs even when the game is slowed; e.g.
                // deltaTime 0.01 at timeScale 0.5 gives 0.02. At timeScale 0 it uses the real time
                // since the previous frame instead.
                return Time.timeScale > 0 ? Time.deltaTime / Time.timeScale : Time.realtimeSinceStartup - prevRealTime;
            }
        }

        void Update() {
            // These two lines must run before deltaTime is read below, so that prevRealTime holds
            // the previous frame's time.
            prevRealTime = thisRealTime;
            thisRealTime = Time.realtimeSinceStartup;
            if(!isPointerOn) {
                return;
            }
            if(timeTotal > 0) {
                timeTotal -= deltaTime;
                if(progressBar != null) {
                    // With triggerTime 1 and 0.25 s left, the fill is 0.25, so the bar empties as
                    // time runs out.
                    progressBar.fillAmount = timeTotal / triggerTime;
                }
            }
            else {
                if(progressBar != null && progressBar.gameObject.activeSelf) {
                    progressBar.gameObject.SetActive(false);
                }
                // invoked blocks repeat fires of the one-shot until the pointer leaves and enters
                // again.
                if(!invoked) {
                    if(triggerEventOneShot != null) {
                        triggerEventOneShot.Invoke();
                    }
                    if(oneShotTriggerType != VRTriggerTypeOneShot.None) {
                        VRTriggerManager.TriggerEvent(oneShotTriggerType);
                    }
                    invoked = true;
                }
                repeatingTimeTotal -= deltaTime;
                // The timer counts down, and once it drops below zero it reloads to repeatingTime
                // and fires the repeating events.
                if(repeatingTimeTotal < 0) {
                    repeatingTimeTotal = repeatingTime;
                    if(triggerEventReapeting != null) {
                        triggerEventReapeting.Invoke();
                    }
                    if(timedTriggerType != VRTriggerTypeTimed.None) {
                        VRTriggerManager.TriggerEvent(timedTriggerType);
                    }
                }
            }
        }
    }
}
