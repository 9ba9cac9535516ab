/*
 * Keeps its GameObject, and that object's children, alive across scene loads from its first Start
 * on.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

	void Start () {
        DontDestroyOnLoad (gameObject);
	}

	void Update () {
	
	}
}
