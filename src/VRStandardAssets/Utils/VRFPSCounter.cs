using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    // Show FPS in the scene to aid building performant apps
    // and experiences.
    public class VRFPSCounter : MonoBehaviour
    {
        /// <summary>
        /// Exponentially smoothed frame time; each frame moves it one tenth of the way toward the
        /// latest delta.
        /// </summary>
        private float m_DeltaTime;                      // The current delta time.
        private Text m_Text;                            // Displays the current framerate and toggles on / off.

        /// <summary>
        /// Smaller values smooth more but react slower; at 0.1 a sudden change takes about 22
        /// frames to close 90 percent of the gap.
        /// </summary>
        private const float k_SmoothingCoef = 0.1f;     // Coefficient used to create a smoothing affect on the framerate.

        private void Start ()
        {
            // Cache the Text component, we'll be using it every from every frame to update the displayed framerate.
            m_Text = GetComponent<Text> ();
        }

        private void Update ()
        {
            // Update m_DeltaTime every frame and smooth out the actual value using the innate smoothing coefficient.
            m_DeltaTime += (Time.deltaTime - m_DeltaTime) * k_SmoothingCoef;

            // Calculate the inverse of m_DeltaTime.
            float fps = 1.0f / m_DeltaTime;
            
            // Round it down to a whole number and display it in the UI.
            m_Text.text = Mathf.FloorToInt(fps) + " fps";

            // If "f" on the keyboard is pressed, toggle the visibility of the UI.
            if (Input.GetKeyDown (KeyCode.F))
            {
                // Disabling the Text only hides it; the value is still computed every frame.
                m_Text.enabled = !m_Text.enabled;
            }
        }
    }
}
