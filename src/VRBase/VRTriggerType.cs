namespace VRBase
{
    /// <summary>
    /// Events that a trigger raises through VRTriggerManager once its countdown ends. None raises
    /// nothing.
    /// </summary>
    public enum VRTriggerTypeOneShot
    {
        None
    }

    /// <summary>
    /// Events that a trigger raises through VRTriggerManager while the pointer stays on it. None
    /// raises nothing.
    /// </summary>
    public enum VRTriggerTypeTimed
    {
        None
    }
}
