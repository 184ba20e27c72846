using UnityEngine;

/// <summary>
/// The bear. While it is out "bear" is 1: penguins flee and Spawner holds the penguin and bear
/// timers. Its touch knocks the player back, and a bottle thrown at it sends it off.
/// </summary>
public class BearAI : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		PlayerPrefs.SetInt ("bear", 1);
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "kuzma") {
			other.gameObject.GetComponent<player>().bearhit = true;
		}
	}
	
	// Tapped while the player aims a bottle ("vodkaready"), the bear takes the bottle and leaves.
	void OnMouseDown() {
		if (PlayerPrefs.GetInt ("vodkaready") == 1) {
			PlayerPrefs.SetInt ("vodka", PlayerPrefs.GetInt ("vodka") - 1);
			GameObject.FindGameObjectWithTag ("kuzma").GetComponent<player>().throwvodka = false;
			PlayerPrefs.SetInt ("bear", 0);
			Destroy (gameObject);
		}
	}
}
