/*
 * Swaps and spins two crosshair images in response to the static VRTimedTrigger messages. While a
 * trigger is active, the blue crosshair replaces the main one, progress turns both, and completion
 * restores the main one unrotated.
 */
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Toggles and rotates the crosshairs on timed trigger events.
    /// </summary>
    public class CameraEffects : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake: with several instances the last one to wake wins, and it is not cleared on
        /// destroy.
        /// </summary>
        public static CameraEffects instance;

        [SerializeField]
        private RectTransform mainCrosschair;

        [SerializeField]
        private RectTransform blueCrosschair;

        void Awake()
        {
            instance = this;
            VRBase.VRTimedTrigger.OnActivated += OnTriggerActivated;
            VRBase.VRTimedTrigger.OnProgress += OnTriggerProgress;
            VRBase.VRTimedTrigger.OnTrigger += OnTriggerComplete;

            // Starts hidden, so only the main crosshair shows until a trigger activates.
            blueCrosschair.gameObject.SetActive(false);
        }



        void OnDestroy()
        {
            VRBase.VRTimedTrigger.OnActivated -= OnTriggerActivated;
            VRBase.VRTimedTrigger.OnProgress -= OnTriggerProgress;
            VRBase.VRTimedTrigger.OnTrigger -= OnTriggerComplete;
        }

        void OnTriggerActivated(bool active)
        {
            mainCrosschair.gameObject.SetActive(!active);
            blueCrosschair.gameObject.SetActive(active);
            mainCrosschair.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            blueCrosschair.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }

        void OnTriggerProgress(float val)
        {
            // val is the remaining fraction of the wait and falls from 1 to 0, so the angle rises
            // from 0 to 360; e.g. val 0.75 gives 90 degrees. Lerp clamps, so a slightly negative
            // val still gives 360.
            mainCrosschair.localRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Lerp(0, 360, 1 - val)));
            blueCrosschair.localRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Lerp(0, 360, 1 - val)));
        }

        void OnTriggerComplete()
        {
            // Restores the main crosshair even while the pointer stays on the trigger.
            mainCrosschair.gameObject.SetActive(true);
            blueCrosschair.gameObject.SetActive(false);
            mainCrosschair.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            blueCrosschair.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }

    }
}
