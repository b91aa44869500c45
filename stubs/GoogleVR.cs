// Stand-in for Google VR's GvrReticlePointer and GvrControllerInput: the device is not rebuilt. Plain
// components, so that the scripts that look them up find them.
using UnityEngine;

public class GvrReticlePointer : MonoBehaviour
{
}

public class GvrControllerInput : MonoBehaviour
{
}
