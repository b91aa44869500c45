using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BraroLia.Localization
{
  /// <summary>
  /// Shows on the Text beside it the text that Resources/localization.json gives for TextKey, or
  /// the key itself where the table has none. Setting the key works before this object's Start.
  /// </summary>
  [RequireComponent(typeof(Text))]
  public class LANRIDORTextLocalizator : MonoBehaviour
  {
    [Serializable]
    private class Entry
    {
      public string key;
      public string value;
    }

    [Serializable]
    private class Table
    {
      public List<Entry> texts = new List<Entry>();
    }

    private static Table table;

    private string textKey;

    public string TextKey
    {
      get { return textKey; }
      set
      {
        textKey = value;
        if (table == null)
        {
          table = JsonUtility.FromJson<Table>(Resources.Load<TextAsset>("localization").text);
        }
        Entry entry = table.texts.Find(e => e.key == value);
        GetComponent<Text>().text = entry != null ? entry.value : value;
      }
    }
  }
}
