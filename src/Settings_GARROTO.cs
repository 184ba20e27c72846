/*
 * Holds tuning values set in the inspector. PenguinAI reads the hit forces and Spawner reads
 * base_spawn_penguin from the instance tagged "GameController".
 */
using UnityEngine;

public class Settings_GARROTO : MonoBehaviour {
	public float kuzmitch_weight;
	public float ldina_weight;
	public float bear_weight;
	public float penguin_base_weight;
	public float temperature;
	
	public float base_spawn_penguin;
	public float base_spawn_bear;
	public float startfish; 
	public float kasatka; 
	public float startvodka; 
	
	public float penguin_hit_force;
	public float penguin_force_up;
	
	public float penguin_speed;
	public float kuzmich_speed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
