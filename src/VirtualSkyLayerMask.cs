/*
 * Switches the main camera between rendering only layer 30 and the layers it showed before;
 * DemoAdCall uses this while an ad plays.
 */
using UnityEngine;

public class VirtualSkyLayerMask : MonoBehaviour
{

    public Camera m_MainCamera;
    LayerMask GameLayerMask = -1;
    AudioSource[] allAudioSource;
    AudioSource[] allPlayingAudio;

    void Awake()
    {
        GameLayerMask = m_MainCamera.cullingMask;
    }

    public bool MaskVirtualSkyLayer(bool state)
    {
        if (state)
        {
            if (m_MainCamera != null)
            {
                // Each true call saves whatever the camera shows at that moment, then limits it to
                // layer 30 through the bit mask 1 << 30.
                GameLayerMask = m_MainCamera.cullingMask;
                m_MainCamera.cullingMask = (1 << 30);
            }
            else
            {
                Debug.Log("VirtualSkyLayerMask Main camera null");
            }
            return true;
        }
        else
        {
            if (m_MainCamera != null)
                m_MainCamera.cullingMask = GameLayerMask;
            else
            {
                Debug.Log("VirtualSkyLayerMask Main camera null");
            }
            return true;
        }
    }
}
