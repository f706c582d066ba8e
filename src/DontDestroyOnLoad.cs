/*
 * Keeps the attached game object alive when another scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
    private void Awake() {
        DontDestroyOnLoad(gameObject);
    }
}
