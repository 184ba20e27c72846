using UnityEngine;

/// <summary>
/// A fish or a bottle in the water. The player's cast sets catched, and a caught one leaves the
/// water.
/// </summary>
public class fishAI : MonoBehaviour {
	public bool catched;
	
	// Update is called once per frame
	void Update () {
		if (catched) {
			Destroy (gameObject);
		}
	}
}
