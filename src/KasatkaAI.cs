using UnityEngine;

/// <summary>
/// The orca. While it is out "kasatka" is 1: penguins in the water swim away from it and Spawner
/// holds the orca timer. It eats the first penguin that reaches it, then leaves.
/// </summary>
public class KasatkaAI : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		PlayerPrefs.SetInt ("kasatka", 1);
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "pin") {
			Destroy (other.gameObject);
			PlayerPrefs.SetInt ("kasatka", 0);
			Destroy (gameObject);
		}
	}
}
