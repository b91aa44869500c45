using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace VRBase {
    /// <summary>
    /// Runs in LateUpdate so the limit applies after other scripts have moved the head this frame.
    /// </summary>
    public class VRHeadRotationLimit : MonoBehaviour {
        [SerializeField] private float yConstraint = 45;	//<-- Limit for looking right and left
        [SerializeField] private float xConstraint = 45;	//<-- Limit for looking up and down

        //======================================
        // LateUpdate
        // - Runs every frame after Update
        //======================================
        void LateUpdate () 
        {
            // Capture the current angles 	
            float pitch = transform.eulerAngles.x;
            float yaw = transform.eulerAngles.y;

            // Clamp the angles 
            pitch = ClampAngle (pitch, -xConstraint, xConstraint);
            // Only pitch and yaw are limited; roll passes through unchanged.
            yaw = ClampAngle (yaw, -yConstraint, yConstraint);
         
            // Set the angles 
            transform.eulerAngles = new Vector3 (pitch, yaw, transform.eulerAngles.z);
        }

        //======================================
        // ClampAngle
        // - Clamps the angle within range.
        //
        // Parameters:
        // angle - The angle that has to be clamped
        // min - minimum limit
        // max - maximum limit
        //
        // Returns (float) - the clamped value
        //======================================
        private float ClampAngle(float angle, float min, float max)
        {
            // Euler angles read back in 0..360, so the negative lower limit is shifted into that
            // range; with 45 degrees, -45 becomes 315.
            if (min < 0) min += 360;
            // Angles above 180 are treated as negative turns and clamped to [min, 360]; 200 with
            // min 315 becomes 315.
            if (angle > 180)
            {
                return Mathf.Clamp(angle, min, 360);
            }
            // Angles of 180 or less are positive turns clamped to [0, max]; 60 with max 45 becomes
            // 45.
            return Mathf.Clamp(angle, 0, max);
        }
    } // class VRHeadRotationLimit
} // namespace VRBase
