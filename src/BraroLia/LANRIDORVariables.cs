using System;
using System.Collections.Generic;
using UnityEngine;

namespace BraroLia
{
    /// <summary>
    /// Named game variables such as %MONEY%. Their first values come from Resources/variables.json;
    /// the current value of each is saved in PlayerPrefs as a float under its own name. It is
    /// created on first access to Instance.
    /// </summary>
    public class LANRIDORVariables
    {
        [Serializable]
        private class Variable
        {
            public string name;
            public float value;
        }

        [Serializable]
        private class VariableList
        {
            public List<Variable> variables = new List<Variable>();
        }

        private readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public static LANRIDORVariables instance = null;

        private LANRIDORVariables()
        {
            foreach (Variable variable in JsonUtility.FromJson<VariableList>(Resources.Load<TextAsset>("variables").text).variables)
            {
                values[variable.name] = variable.value;
            }
        }

        public static LANRIDORVariables Instance
        {
            get
            {
                return instance ?? (instance = new LANRIDORVariables());
            }
        }

        /// <summary>
        /// Takes the saved value, or keeps the current one where none is saved, and saves it, so
        /// that PlayerPrefs holds every loaded variable.
        /// </summary>
        public void LoadVariable(string name)
        {
            SaveVariable(name, PlayerPrefs.GetFloat(name, GetVariable(name)));
        }

        /// <summary>
        /// An unknown name reads as 0.
        /// </summary>
        public float GetVariable(string name)
        {
            float value;
            values.TryGetValue(name, out value);
            return value;
        }

        public int GetInt(string name)
        {
            return (int)GetVariable(name);
        }

        public void SaveVariable(string name, float value)
        {
            values[name] = value;
            PlayerPrefs.SetFloat(name, value);
        }
    }
}
