using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Analytics events. The Flurry service is not on these machines: each event is written, with its
/// name and parameters, as one Debug.Log line. It is created on first access to Instance.
/// </summary>
public class LANRIDORFlurry
{
    private static LANRIDORFlurry instance = null;

    public static LANRIDORFlurry Instance
    {
        get
        {
            return instance ?? (instance = new LANRIDORFlurry());
        }
    }

    public void pSetEventStr(string name)
    {
        pSetEventNameParams(name, new Dictionary<string, string>());
    }

    public void pSetEventKeyVal(string name, string value)
    {
        pSetEventNameKeyVal(name, "value", value);
    }

    public void pSetEventNameKeyVal(string name, string key, string value)
    {
        pSetEventNameParams(name, new Dictionary<string, string> { { key, value } });
    }

    public void pSetEventNameParams(string name, Dictionary<string, string> parameters)
    {
        string line = "Flurry event: " + name;
        foreach (KeyValuePair<string, string> parameter in parameters)
        {
            line += " " + parameter.Key + "=" + parameter.Value;
        }
        Debug.Log(line);
    }
}
