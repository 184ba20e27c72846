/*
 * Drives one penguin. It gets a random size and mass, slides inward from its spawn side while
 * touching "spawnice", and lands on "mainice". From there it idles, walks to the player when
 * hungry, chases and eats a fish while the "fish" pref is 1, or runs toward "right_fall" while the
 * "bear" pref is 1. Collision and trigger callbacks set the grounded, spawn, attack and crowding
 * flags that Update and OnGUI read. While the player is inside its trigger with temperature above
 * zero, OnGUI shows a hit button; a press sets beat, and after a short delay the penguin is
 * knocked aside or drops through the ice.
 */
using UnityEngine;

public class PenguinAI : MonoBehaviour {
	/// <summary>
	/// Seconds between a hit press and the knock; OnGUI counts it down and resets it to 0.5 after
	/// each knock.
	/// </summary>
	private float knock_delay = 0.5f;
	public bool attack;
	private GameObject player;
	private Animator anim;
	private bool beat;
	public GameObject brizgi;
	private bool briz;
	private Collider player_collider;
	private Animator player_anim;
	private GameObject fish;
	private bool grounded;
	/// <summary>
	/// grounded stays true for groundedtime (0.3 s) after contact with "mainice" ends, so a brief
	/// bounce does not count as flying.
	/// </summary>
	private float groundedtime;
	private bool away;
	private float growth;
	private bool spawnleft;
	private float kick;
	private float run;
	private float kick_up;
	private bool spawn = true;
	public PhysicMaterial rubber;
	private float speed;
	private GameObject leftfall;
	private GameObject rightfall;
	/// <summary>
	/// Drops by one per second of unpaused time from 100. Below 40 the penguin slows the player on
	/// contact, and below 30 it walks to the player, so a fresh penguin turns hungry after 70 s.
	/// </summary>
	private float hunger = 100;
	private bool crowding;
	private GameObject ice;
	
	private float buttonw;
	private float buttonh;
	private float runaway;
	
	public bool jump;
	public Texture2D hitbutton;
	private Vector3 size;
	
	private float panic;
	private float panictimer;
	
	// Use this for initialization
	void Start () {
		briz = false;
		jump = false;
		
		// Integer overload, so 8 to 13: the distance from "right_fall" at which a fleeing penguin
		// stops and plays "afraid".
		runaway = Random.Range (8, 14);
		
		rightfall = GameObject.FindGameObjectWithTag ("right_fall");
		hunger = 100;
		
		
		run = Random.Range(0.7f, 2f);
		
		// Screen sizes are ints, so this is integer division: a width of 1280 gives 160.
		buttonw = Screen.width / 8;
		buttonh = Screen.height / 5;
				
		player = GameObject.FindGameObjectWithTag ("kuzma");
		player_anim = player.GetComponent<Animator> ();		
		anim = GetComponent<Animator> ();
		
		// Penguin and player never push each other; they meet only through the trigger callbacks
		// below.
		Physics.IgnoreCollision (collider, player.collider);
		
		// Integer roll of 1 to 5 for the size growth below.
		growth = Random.Range (1, 6);
		
		// Each axis gets its own integer divisor from 20 to 49. For example, growth 3 over 30 adds
		// 0.1 to x. size keeps the result, and a negative size.x is used to mirror the sprite.
		transform.localScale += new Vector3(growth/Random.Range (20, 50), growth/Random.Range (20, 50), 0);
		size = transform.localScale; 
		
		// Sets the direction of the spawn slide and of the impulse on leaving a "Finish" trigger.
		if (transform.position.x < 0) {
			spawnleft = true;
		}
		
		speed = 10;
		
		kick = GameObject.FindGameObjectWithTag ("GameController").GetComponent <Settings_GARROTO> ().penguin_hit_force * 3.8f;
		kick_up = GameObject.FindGameObjectWithTag ("GameController").GetComponent <Settings_GARROTO> ().penguin_force_up * 3.4f;
		
		
		
		// Integer overload, -2 to 1: an x offset from the player when a hungry penguin approaches,
		// so penguins do not stack on one spot.
		panic = Random.Range (-2, 2);
		panictimer = 1;
		
		rigidbody.mass = Random.Range (25, 35);
	}
	
	// Update is called once per frame
	void Update () {
		
		// Everything up to the bear block is skipped while the game is paused, hunger included.
		if (Time.timeScale == 1) {
			hunger -= Time.deltaTime;
			
			// && binds tighter than ||, so this reads z > -1.1 or (z < -0.9 and grounded).
			if (transform.position.z > -1.1 || transform.position.z < -0.9 && grounded) {
				transform.position = new Vector3 (transform.position.x, transform.position.y, -1);
			}
			
			
			// Both water branches zero velocity and gravity every frame, so only Translate moves
			// the penguin, at 10 units/s. With "kasatka" 0 the split point is x = 0; the branch
			// below splits at the "kasatka" object's x. briz lets the splash spawn only once.
			if (transform.position.y < -14 && PlayerPrefs.GetInt("kasatka") == 0) {
				if (!briz) {
					Instantiate (brizgi, transform.position, Quaternion.identity);
					briz = true;
				}
				rigidbody.velocity = new Vector3(0, 0, 0);
				rigidbody.useGravity = false;

				if (transform.position.x < 0) {
					anim.ResetTrigger ("fallfront");
					anim.SetTrigger ("drleft");
					
					transform.Translate(Vector3.left * Time.deltaTime * 10);
				} else {
					transform.localScale = new Vector3(size.x*-1, size.y, size.z);
					anim.ResetTrigger ("fallfront");
					anim.SetTrigger ("drleft");
					
					transform.Translate(Vector3.right * Time.deltaTime * 10);
				}
				
				// Dropping the ice collision keeps the penguin from landing on the ice again.
				Physics.IgnoreCollision (collider, GameObject.FindGameObjectWithTag("mainice").collider);
			}
			
			
			if (transform.position.y < -14 && PlayerPrefs.GetInt("kasatka") == 1) {
				if (!briz) {
					Instantiate (brizgi, transform.position, Quaternion.identity);
					briz = true;
				}
				rigidbody.velocity = new Vector3(0, 0, 0);
				rigidbody.useGravity = false;

				if (transform.position.x < GameObject.FindGameObjectWithTag ("kasatka").transform.position.x) {
					anim.ResetTrigger ("fallfront");
					anim.SetTrigger ("drleft");
					
					transform.Translate(Vector3.left * Time.deltaTime * 10);
				} else {
					transform.localScale = new Vector3(size.x*-1, size.y, size.z);
					anim.ResetTrigger ("fallfront");
					anim.SetTrigger ("drleft");
					
					transform.Translate(Vector3.right * Time.deltaTime * 10);
				}
				
				Physics.IgnoreCollision (collider, GameObject.FindGameObjectWithTag("mainice").collider);
			}
			
			if (away) {
				groundedtime -= Time.deltaTime;
				if (groundedtime <= 0) {
					grounded = false;
				}
			}
			
			if (transform.position.x < -90 || transform.position.x > 90) {
				Destroy (gameObject);
			}
			
			// Pushes toward the middle while on the spawn ice; spawn is set and cleared by the
			// "spawnice" collision callbacks.
			if (spawn && spawnleft) {
				rigidbody.AddForce(Vector3.right * Time.deltaTime * 130);
				anim.SetTrigger ("sitleft");
			}
			if (spawn && !spawnleft) {
				rigidbody.AddForce(Vector3.left * Time.deltaTime * 130);
				anim.SetTrigger ("sitleft");
			}
			
			if (!spawn && !grounded) {
				anim.ResetTrigger ("sitleft");
				anim.ResetTrigger ("goleft");
				anim.SetTrigger("flyleft");
			}
			
			
			
			if (transform.position.y < -25) {
				Destroy (gameObject);
			}
			
			if (grounded) {
				collider.sharedMaterial = rubber;
				
				anim.ResetTrigger ("flyleft");
				
			}
			
			// jump is public and is not set in this class.
			if (jump && grounded) {
				anim.ResetTrigger ("goleft");
                anim.SetTrigger("jumpfish");
				
				if (transform.localScale.x < 0) {
					transform.localScale = new Vector3(size.x*-1, size.y, size.z);
				}
				
				Physics.IgnoreCollision (collider, GameObject.FindGameObjectWithTag ("mainice").collider);
			}
			
			if (PlayerPrefs.GetInt("bear") == 0)
        	{
				if (PlayerPrefs.GetInt("fish") == 0 && grounded && hunger > 30) {
					anim.SetTrigger ("idle");
				}
				
				// Moves only along x at half speed (5 units/s) and stops while a hit is pending
				// (beat). The same "goleft" trigger plays in both directions; only the sign of
				// localScale.x changes.
				if (hunger < 30 && grounded && !beat) {
					transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x+panic, transform.position.y, transform.position.z), Time.deltaTime  * speed/2);
					
					if (player.transform.position.x < transform.position.x) {
						transform.localScale = size;
						
						anim.SetTrigger ("goleft");
					} else if (player.transform.position.x > transform.position.x) {
						transform.localScale = new Vector3(size.x*-1, size.y, size.z);
						
						anim.SetTrigger ("goleft");
					} else {
						anim.ResetTrigger("goleft");
					}
				}
				
				// The fish is looked up every frame while the pref is 1; if no object has the tag,
				// reading .collider throws and the catch logs it.
				if (PlayerPrefs.GetInt ("fish") == 1) {
					try {
						fish = GameObject.FindGameObjectWithTag ("fishey");
						Physics.IgnoreCollision(collider, fish.collider);
					} catch {
						Debug.Log ("error");
					}
				}
				
				
				
				if (PlayerPrefs.GetInt ("fish") == 1 && grounded && !jump) {
					anim.ResetTrigger ("idle");
					anim.ResetTrigger ("flyleft");
					
					// Chases at full speed (10 units/s) only when the fish is no more than 5 units
					// above the penguin and over 2.1 units away.
					if (Vector3.Distance (transform.position, fish.transform.position) > 2.1f) {
						if (fish.transform.position.y - transform.position.y < 5) {
							transform.position = Vector3.MoveTowards(transform.position, fish.transform.position, Time.deltaTime  * speed);
						}
					}
					
					if (fish.transform.position.x < transform.position.x && Vector3.Distance (transform.position, fish.transform.position) > 3 && grounded) {
						if (fish.transform.position.y - transform.position.y < 5) {
							transform.localScale = size;
							
							anim.SetTrigger ("goleft");
						}
					}
					
					if (fish.transform.position.x > transform.position.x && Vector3.Distance (transform.position, fish.transform.position) > 3 && grounded) {
						if (fish.transform.position.y - transform.position.y < 5) {
							transform.localScale = new Vector3(size.x*-1, size.y, size.z);
							
							anim.SetTrigger ("goleft");
						}
					}
					
					// Eating clears the "fish" pref, so every other penguin stops chasing.
					if (Vector3.Distance (transform.position, fish.transform.position) <= 3 && grounded) {
						anim.ResetTrigger ("goleft");
						anim.ResetTrigger ("goright");
						anim.SetTrigger ("eat");
						
						hunger = 100;
						
						Destroy (fish);
						PlayerPrefs.SetInt ("fish", 0);
						
						anim.SetTrigger ("idle");
					}
				}
			}
		}
		// Runs even while paused. run is re-rolled every frame while x < 0, so its countdown only
		// progresses on the right half.
		if (PlayerPrefs.GetInt ("bear") == 1 && grounded && !jump) {
			if (transform.position.x < 0) {
				run = Random.Range(0.5f, 2f);
			}
			
			run -= Time.deltaTime;
			
			if (transform.position.x < rightfall.transform.position.x) {
				
				// For example, with "right_fall" at x 40 and runaway 10, the penguin runs until x
				// reaches 30, or until run expires, then plays "afraid".
				if (Mathf.Abs(rightfall.transform.position.x - transform.position.x) > runaway && run > 0) {
					transform.localScale = new Vector3(size.x*-1, size.y, size.z);
					
					transform.position = Vector3.MoveTowards(transform.position, rightfall.transform.position, Time.deltaTime  * speed);
					
					anim.SetTrigger ("goleft");
				} else {
					transform.localScale = new Vector3(size.x*-1, size.y, size.z);
	
					anim.SetTrigger ("afraid");
				}
			} else {
				transform.localScale = new Vector3(size.x*-1, size.y, size.z);
	
				anim.SetTrigger ("afraid");
			}
		}
	}
	
	void OnGUI() {
		if (attack && Time.timeScale == 1) {
			// Placed 2.4 button widths from the right edge: at 1280 wide, buttonw is 160 and the
			// button starts at x 896.
			if (GUI.Button (new Rect (Screen.width - buttonw*1.2f*2, Screen.height - buttonh, buttonw, buttonh), hitbutton)) {
				GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLACEHOLDER", 1, (bool success) => {
				});
				
				// Refills run, the time left for the bear-block run toward "right_fall".
				run = 1.5f;
			
				audio.Play ();
				
				// Beyond 3 units the player swings sideways toward the penguin; within 3 units it
				// swings to the front.
				if (player_collider.transform.position.x < transform.position.x) {
					if (Mathf.Abs(player_collider.transform.position.x - transform.position.x) > 3) {
						player_anim.SetTrigger ("hitright");
					} else {
						player_anim.SetTrigger ("hitfront");
					}
				} else if (player_collider.transform.position.x > transform.position.x) {
					if (Mathf.Abs(player_collider.transform.position.x - transform.position.x) > 3) {
						player_anim.SetTrigger ("hitleft");
					} else {
						player_anim.SetTrigger ("hitfront");
					}
				} else {
					player_anim.SetTrigger ("hitfront");
				}
				
				// beat also stops the hungry walk toward the player until the knock lands.
				beat = true;
					
				//ставим бул тру этим бул начинаются таймеры
			}
			
			// The knock is applied once knock_delay counts down from 0.5 after the press. OnGUI
			// runs more than once a frame, so only the repaint pass counts the time.
			if (beat && Event.current.type == EventType.Repaint) {
				knock_delay -= Time.deltaTime;
				
				if (knock_delay < 0) {
					
					// The side is checked when the delay expires, not at the press. Beyond 3 units
					// the force pushes the penguin away from the player; within 3 units it falls
					// through the ice instead.
					if (player_collider.transform.position.x < transform.position.x) {
						if (Mathf.Abs(player_collider.transform.position.x - transform.position.x) > 3) {
							rigidbody.AddForce (new Vector2 (kick, kick_up));
						} else {
							Physics.IgnoreCollision (collider, GameObject.FindGameObjectWithTag ("mainice").collider);
		
							anim.SetTrigger ("fallfront");
						}
					} else if (player_collider.transform.position.x > transform.position.x) {
						if (Mathf.Abs(player_collider.transform.position.x - transform.position.x) > 3) {
							rigidbody.AddForce (new Vector2 (-kick, kick_up));
						} else {
							Physics.IgnoreCollision (collider, GameObject.FindGameObjectWithTag ("mainice").collider);
		
							anim.SetTrigger ("fallfront");
						}
					} else {
						Physics.IgnoreCollision (collider, GameObject.FindGameObjectWithTag ("mainice").collider);
		
						anim.SetTrigger ("fallfront");
					}
					
					// Clears the swing triggers so the player's hit animation does not play again.
					player_anim.ResetTrigger ("hitleft");
					player_anim.ResetTrigger ("hitright");
					player_anim.ResetTrigger ("hitfront");
					
					knock_delay = 0.5f;
					
					beat = false;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider other) {
		// A player at zero or lower temperature cannot attack; OnTriggerStay keeps this up to date
		// while the player stays inside.
		if (other.tag == "kuzma" && other.gameObject.GetComponent<player>().temperature > 0) {
			player_collider = other;
			
			attack = true;
		}
		
		
		// The 0.1 slowdown is applied once per entry, and crowding records it for the exit
		// handler.
		if (other.tag == "kuzma" && hunger < 40) {
			other.gameObject.GetComponent<player>().interference -= 0.1f;
			crowding = true;
		}
		
		if (other.tag == "fishey") {
			hunger = 100;
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.tag == "kuzma") {
			attack = false;
		}
		
		// Only a penguin that slowed the player on entering gives the 0.1 back.
		if (other.tag == "kuzma" && crowding) {
			other.gameObject.GetComponent<player>().interference += 0.1f;
			crowding = false;
		}
		
		// When a flying penguin leaves "Finish", it is thrown up and back toward its spawn side.
		if (other.tag == "Finish" && spawnleft && !grounded) {
			rigidbody.AddForce(Vector3.up * 100, ForceMode.Impulse);
			rigidbody.AddForce(Vector3.left * 40, ForceMode.Impulse);
		}
		
		if (other.tag == "Finish" && !spawnleft && !grounded) {
			rigidbody.AddForce(Vector3.up * 100, ForceMode.Impulse);
			rigidbody.AddForce(Vector3.right * 40, ForceMode.Impulse);
		}
	}
	
	void OnCollisionEnter(Collision other) {
		if (other.gameObject.tag == "mainice") {
			grounded = true;
			// Landing cancels the 0.3 s countdown to ungrounded.
			away = false;
		}
		
		if (other.gameObject.tag == "pin") {
			Physics.IgnoreCollision (collider, other.gameObject.collider);
		}
		
		if (other.gameObject.tag == "spawnice") {
			spawn = true;
		}
	}
	
	void OnCollisionExit(Collision other) {
		if (other.gameObject.tag == "mainice") {
			away = true;
			
			// Starts the grace period checked in Update.
			groundedtime = 0.3f;
		}
		
		if (other.gameObject.tag == "spawnice") {
			spawn = false;
		}
	}
	
	/// <summary>
	/// Re-checks temperature every physics step, so attack turns off as soon as the player's
	/// temperature falls to zero while still inside.
	/// </summary>
	void OnTriggerStay(Collider other) {
		if (other.tag == "kuzma" && other.gameObject.GetComponent<player>().temperature > 0) {
			player_collider = other;
			
			attack = true;
		}
		
		if (other.tag == "kuzma" && other.gameObject.GetComponent<player>().temperature <= 0) {
			player_collider = other;
			
			attack = false;
		}
	}
}
