/*
 * On load, sets the "fishCount" and "vodka" prefs to 3 plus "max", and lowers and shrinks the
 * korablik object by the "rescue" pref. Each frame, it turns its AudioSource on while A, D or the
 * mouse button is held and off once nothing is held.
 */
using UnityEngine;

public class Score : MonoBehaviour {
	public GameObject korablik;
	private Vector3 size;
	
	// Use this for initialization
	void Start () {
		PlayerPrefs.SetInt("fishCount", 3 + PlayerPrefs.GetInt("max"));
		PlayerPrefs.SetInt("vodka", 3 + PlayerPrefs.GetInt("max"));
		
		size = korablik.transform.localScale;
		
		if (PlayerPrefs.GetInt("rescue") >= 300) {
			// Both divisions are integer. Rescue 900 gives 900/300 = 3 and lowers the ship by 6/3
			// = 2. Any rescue of 2100 or more gives 0.
			korablik.transform.position = new Vector3(korablik.transform.position.x, korablik.transform.position.y - 6/(PlayerPrefs.GetInt("rescue")/300), korablik.transform.position.z);
		}
		// Rescue exactly 300 takes the branch above (a drop of 6/1 = 6) and keeps full scale
		// below.
		if (PlayerPrefs.GetInt("rescue") < 300) {
			korablik.transform.position = new Vector3(korablik.transform.position.x, korablik.transform.position.y - 6.8f, korablik.transform.position.z);
		}
		
		
		if (PlayerPrefs.GetInt("rescue") > 300) {
			// Integer divisor: rescue 600 halves every axis, while 301 to 599 divides by 1 and
			// leaves the scale unchanged.
			korablik.transform.localScale = new Vector3(size.x/(PlayerPrefs.GetInt("rescue")/300), size.y/(PlayerPrefs.GetInt("rescue")/300), size.z/(PlayerPrefs.GetInt("rescue")/300));
		} else {
			korablik.transform.localScale = size;
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		// Release is checked before hold, so a key still held re-enables the sound in the same
		// frame.
		if (Input.GetKeyUp (KeyCode.A) || Input.GetKeyUp (KeyCode.D) || Input.GetMouseButtonUp(0)) {
			if (!Input.anyKey) {
				gameObject.GetComponent<AudioSource>().enabled = false;
			}
		}
		
		if (Input.GetKey (KeyCode.A) || Input.GetMouseButton(0)) {
			gameObject.GetComponent<AudioSource>().enabled = true;
		}
		
		if (Input.GetKey (KeyCode.D) || Input.GetMouseButton(0)) {
			gameObject.GetComponent<AudioSource>().enabled = true;
		}
	}
	
	void OnGUI() {
	}
}
