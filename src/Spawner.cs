/*
 * Spawns penguins, fish, vodka, "kasatka" and a bear on countdown timers. After each spawn, a
 * timer is reset to a random delay between a two-element {min, max} pair. The pairs tighten in
 * four stages, at 90, 240, 360 and 480 seconds of game time. The "bear" pref freezes the penguin
 * and bear timers, and "kasatka" freezes its own timer, while set to 1; Start clears both prefs.
 * It also pauses all audio while the "sound" pref is 0.
 */
using UnityEngine;

public class Spawner:MonoBehaviour
{
    public Transform[] penguinSpawnPoints;
    public GameObject penguinPrefab;

    /// <summary>
    /// The first penguin appears after 5 s.
    /// </summary>
    float penguinTimer;

    public GameObject fishPrefab;
    public Transform[] fishSpawnPoints;

    /// <summary>
    /// Fish and vodka start from their inspector values, so the first of each can appear on the
    /// first frame.
    /// </summary>
    public float fishTimer;

    public GameObject vodkaPrefab;
    public float vodkaTimer;
	
	public GameObject kasatka;
	
	public GameObject bearprefab;
	private float bear_timer;
	
	private float pin;
	private float bear;
	private float vodka;
	private float fish;
	private float kasatka_time;
	
	private float[] penguinstime;
	private float[] beartimes;
	private float[] kasatkatimes;
	private float[] vodkatimes;
	private float[] fishtimes;
	
	/// <summary>
	/// Seconds since Start, in scaled time, so pausing with timeScale 0 stops the stages.
	/// </summary>
	private float gametimer;
	
	/// <summary>
	/// Each stage needs the previous stage's flag, so stages apply once and in order.
	/// </summary>
	private bool step1;
	private bool step2;
	private bool step3;
	private bool step4;
	
	void Start()
	{
		step2 = step3 = step4 = false;
		
		
		
		step1 = true;
		
		penguinstime = new float[]{5, 20};
		
		beartimes = new float[]{40, 80};
		
		kasatkatimes = new float[]{50, 110};
		
		vodkatimes = new float[]{15, 40};
		
		fishtimes = new float[]{10, 30};
		
		PlayerPrefs.SetInt ("kasatka", 0);
		
		PlayerPrefs.SetInt ("bear", 0);
		
		pin = GameObject.FindGameObjectWithTag ("GameController").GetComponent<Settings_GARROTO> ().base_spawn_penguin;
		bear_timer = 30;
		vodka = 20;
		fish = 5;
		kasatka_time = 80;
		
		penguinTimer = 5;
		
		
		gametimer = 0;
	}
	
	void Update()
	{
		gametimer += Time.deltaTime;
		
		if (PlayerPrefs.GetInt ("sound") == 0) {
			AudioListener.pause = true;
		} else {
			AudioListener.pause = false;
		}
		
		if (gametimer > 90 && gametimer < 240 && step1) {
			step1 = false;
			step2 = true;
			
			penguinstime = new float[]{5, 15};
		
			beartimes = new float[]{30, 60};
		
			kasatkatimes = new float[]{30, 100};
		
			vodkatimes = new float[]{15, 30};
		
			fishtimes = new float[]{10, 40};
		}
		
		if (gametimer > 240 && gametimer < 360 && step2) {
			step2 = false;
			step3 = true;
			
			penguinstime = new float[]{5, 10};
		
			beartimes = new float[]{20, 50};
		
			kasatkatimes = new float[]{30, 80};
		
			vodkatimes = new float[]{20, 30};
		
			fishtimes = new float[]{30, 40};
		}
		
		if (gametimer > 360 && gametimer < 480 && step3) {
			step3 = false;
			
			penguinstime = new float[]{3, 10};
		
			beartimes = new float[]{15, 45};
		
			kasatkatimes = new float[]{30, 60};
		
			vodkatimes = new float[]{20, 35};
		
			fishtimes = new float[]{15, 40};
			
			step4 = true;
		}
		
		if (gametimer > 480 && step4) {
			step4 = false;
			
			penguinstime = new float[]{3, 8};
		
			beartimes = new float[]{10, 30};
		
			kasatkatimes = new float[]{20, 50};
		
			vodkatimes = new float[]{20, 40};
		
			fishtimes = new float[]{15, 40};
		}
		
		if (PlayerPrefs.GetInt("bear") == 0)
        {
			penguinTimer -= Time.deltaTime;
			
	        if (penguinTimer <= 0)
	        {
	            // Int overload with an exclusive max, so any spawn point can be picked.
	            Instantiate(penguinPrefab, penguinSpawnPoints[Random.Range(0, penguinSpawnPoints.Length)].position, Quaternion.identity);
	
	            penguinTimer = Random.Range(penguinstime[0], penguinstime[1]);
	        }
		}
        
        	fishTimer -= Time.deltaTime;
		
	        if (fishTimer <= 0)
	        {
	            // Only indexes 0 and 1, so fish and vodka use the first two spawn points.
	            Instantiate(fishPrefab, fishSpawnPoints[Random.Range(0, 2)].position, Quaternion.identity);
	
	            fishTimer = Random.Range(fishtimes[0], fishtimes[1]);
	        }
        
		
        vodkaTimer -= Time.deltaTime;

        if (vodkaTimer <= 0)
        {
            Instantiate(vodkaPrefab, fishSpawnPoints[Random.Range(0, 2)].position, Quaternion.identity);

            vodkaTimer = Random.Range(vodkatimes[0], vodkatimes[1]);
        }
		
		if (PlayerPrefs.GetInt("kasatka") == 0)
        {
			kasatka_time -= Time.deltaTime;
	        if (kasatka_time <= 0)
	        {
	            // Placed 0.5 units below and 2 units behind fish spawn point 1.
	            Instantiate(kasatka, new Vector3(fishSpawnPoints[1].position.x, fishSpawnPoints[1].position.y-0.5f, fishSpawnPoints[1].position.z+2), Quaternion.identity);
	
	            kasatka_time = Random.Range(kasatkatimes[0], kasatkatimes[1]);
	        }
		}
		
		if (PlayerPrefs.GetInt("bear") == 0)
        {
			bear_timer -= Time.deltaTime;
		}

        // The spawn check sits outside the "bear" gate, but while frozen the timer stays at its
        // last positive reset.
        if (bear_timer <= 0)
        {
            // The bear drops in 4 units above fish spawn point 0, 2 units back in z.
            Instantiate(bearprefab, new Vector3(fishSpawnPoints[0].position.x, fishSpawnPoints[0].position.y+4, fishSpawnPoints[0].position.z+2), Quaternion.identity);

            bear_timer = Random.Range(beartimes[0], beartimes[1]);
        }
    }
}
