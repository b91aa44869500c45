using UnityEngine;
using Utils;

namespace Utils {
    /// <summary>
    /// Keeps a single instance across scene loads; a copy created by a later scene destroys itself
    /// in Awake.
    /// </summary>
    public class StayAlive : MonoBehaviour {
        public static StayAlive instance;

        void Awake() {
            if (instance == null) {
                DontDestroyOnLoad(gameObject);
                instance = this;
            }
            else if (instance != this) {
                Destroy(gameObject);
            }
        }

        // Use this for initialization
        void Start () {
            string[] identifierParts = Application.identifier.Split('.');
            // Needs at least three dot-separated parts in the identifier, otherwise indexing
            // identifierParts[2] throws.
            LANRIDORFlurry.Instance.pSetEventStr("Init Flurry for " + identifierParts[2] + " ");
        }
    }
}
