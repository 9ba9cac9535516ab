using UnityEngine;

/// <summary>
/// Dev helper that adds 3 stars per call.
/// </summary>
public class Cheats : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void GiveMoreStars(){
		StorageManager.AddCurrency (StorageManager.Currencies.Stars, 3);
	}
}
