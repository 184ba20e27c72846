/*
 * Runs the player on a drifting ice floe. Update cools the player, counts down the rescue time
 * kept in PlayerPrefs, and ends the run on a fall or when the rescue time runs out. FixedUpdate
 * sets the velocity from the floe's tilt and moves the player by key or by touch at the screen
 * edges. OnGUI draws the HUD, the pause, help and options screens and the end screen. Trigger
 * callbacks set the fish and drink flags that the catch button reads, and the throw and drink
 * modes that OnGUI starts are finished in Update and OnMouseDown.
 */
using UnityEngine;

public class player : MonoBehaviour {
	private float throw_timer=1.3f;
	private float fishingTime=5;


	/// <summary>
	/// Start sets these to an eighth of the screen width and a fifth of its height. They size the
	/// HUD buttons and also mark the edge strips where touch moves the player.
	/// </summary>
	private float buttonw;
	private float buttonh;
	/// <summary>
	/// Seconds left in the current cast. Update counts it down from 2.3 and ends fishing at zero.
	/// </summary>
	private float catch_timer;


	private bool attack;
	private bool idle;
	/// <summary>
	/// These are true while a trigger tagged "vodka" or "fish" overlaps the player. They are
	/// cleared on exit or when a cast ends, and the catch button reads them to pick its outcome.
	/// </summary>
	private bool success_vodka;
	private bool success_fish;
	/// <summary>
	/// Set by a fall trigger. While it is true, FixedUpdate pushes the player down every step and
	/// all movement input is ignored.
	/// </summary>
	private bool fall;
	private bool throwfish;
	private bool throw_ready;
	private bool paused;
	/// <summary>
	/// While any of fishing, throwvodka or throwfish is set, walking is blocked and the catch and
	/// item buttons ignore presses.
	/// </summary>
	public bool fishing;
	public bool throwvodka;
	/// <summary>
	/// While true, FixedUpdate stops overriding the velocity and Update slides the player to the
	/// right until bearhitime runs out.
	/// </summary>
	public bool bearhit;

	private Animator anim;


	public GameObject glow;
	/// <summary>
	/// Holds the object last entered with tag "vodka", or with tag "fish" if no drink was
	/// overlapping. A successful catch sets catched on its fishAI.
	/// </summary>
	private GameObject active_catch;
	public GameObject fishy;
	public GUISkin style;
	public GameObject poplavok;
	public GameObject gmov;
	public GameObject gluck;
	public Texture2D hit;public Texture2D pin2;
	public Texture2D clock;
	public Texture2D button;
	public Texture2D catchbutton;
	public Texture2D vodka_num;
	public Texture2D fish_num;
	public Texture2D pause;
	public Texture2D pausegr;
	public Texture2D background;
	public Texture2D backgroundgr;
	public Texture2D foreground;
	public Texture2D fishgreen;
	public Texture2D catchgreen;
	public Texture2D drinkgreen;
	public Texture2D kollabel;
	public Texture2D cancel;
	public Texture2D monetki;
	public Texture2D eng;public Texture2D rus;public Texture2D sound;public Texture2D nosound;public Texture2D penguin;public Texture2D kasatka;public Texture2D vodka;public Texture2D bear;
	private Transform ice;
	private Vector3 tap_point;
	/// <summary>
	/// Warmth from 0 to 100. It starts at 100, drains in Update and returns to 100 after a drink.
	/// At zero or below the player is frozen and the HUD is no longer drawn.
	/// </summary>
	public float temperature;
	private Vector3 speed;
	private float scrwidth;
	private float scrheight;
	public AudioClip[] sounds;
	/// <summary>
	/// Drives the bear slide. The slide speed is 30 times this value, so it slows from 30 units/s
	/// to zero over one second.
	/// </summary>
	private float bearhitime;

	/// <summary>
	/// OnGUI picks entries by position: 0 new game, 1 help, 2 options, 3 main menu, 5 rescue
	/// prefix, 7 new-record prefix. Both language arrays must keep the same order.
	/// </summary>
	private string[] english={"NEW GAME","HOW TO PLAY","OPTIONS","MAIN MENU","HI-SCORE: ", "RESCUE IN: ","GAME OVER","NEW HI-SCORE: "};
	private string[] russian={"НОВАЯ ИГРА", "КАК ИГРАТЬ", "ОПЦИИ", "ГЛАВНОЕ МЕНЮ","ЛУЧШИЙ СЧЕТ: ","ДО СПАСЕНИЯ: ","ИГРА ОКОНЧЕНА","НОВЫЙ РЕКОРД: "};
	private string[] current;
	/// <summary>
	/// Help texts in row order penguin, whale, bear and drink. They match the pictures drawn in the
	/// four rows of the help screen.
	/// </summary>
	private string[] desceng={"Jumps from iceberg daring to eat fish. You can dispose of them with a few kicks.","Whale can smell penguins and will go circles around, trying to get some. Feed the whale, or you will be in danger!","After living with russian arctic scientists, bear floats around and suffers from hangover...","Helps to warm up and get rid of the bear."};
	private string[] descrus={"Пингвины спрыгивают с айсбергов в надежде получить рыбу, но от  их назойливости можно избавиться, приложив небольшое физическое воздействие","Касатка, зачуяв поблизости пингвинов, будет кружить вокруг льдины, пока не получит желаемого. Накормите её и избежите крупной опасности.","В результате проживания с полярниками медведь плавает в окресных водах и мучается от похмелья…   ","Поможет вам согреться и избавиться от медведя."};
	private bool options;
	private bool helps;
	/// <summary>
	/// Most drinks or fish the player can carry: 4 plus the saved "max" value. For example, with
	/// max=2 the cap is 6, and the HUD count turns red at the cap.
	/// </summary>
	private int maxitem;
	/// <summary>
	/// Coins. Update adds one per second of unfrozen time and each successful catch adds one. The
	/// whole part is added to "totalgold" when the player falls.
	/// </summary>
	public float earned;
	private bool caution;
	private int minutes;
	private float seconds;
	/// <summary>
	/// Total seconds survived. It is compared with the saved "record" and unlocks the miracle
	/// achievements at 300, 600 and 900 seconds.
	/// </summary>
	public float overalltimer;
	private string[] currentdesc;
	/// <summary>
	/// Below 20 degrees, the temperature bar blinks by flipping hide each time timerhide runs past
	/// zero and then resetting timerhide to 0.3.
	/// </summary>
	private bool hide;
	private float timerhide=0.3f;



	/// <summary>
	/// Extra sideways speed added to moves to the right and to the left. Each is divided by
	/// 1+drag/3.
	/// </summary>
	public float windr;
	public float windl;
	public bool gameover;
	/// <summary>
	/// Collects fractional seconds so that the saved "rescue" countdown loses exactly one per whole
	/// second.
	/// </summary>
	private float rescue;
	private bool win;

	/// <summary>
	/// These flags make each achievement report at most once per scene load.
	/// </summary>
	private bool achivmentOnceF=true;
	private bool achivmentOnceS=true;
	private bool achivmentOnceT=true;
	private bool achivmentOnceFrozen=true;
	private bool achivmentOnceDie=true;
	private bool AchivmentFallOnce=true;
	/// <summary>
	/// Multiplier on walking speed. Update clamps it to the range 0.5 to 1 every frame.
	/// </summary>
	public float interference=1f;
	private bool achivmentOnceCold=true;
	private bool achivmentOnceHeat=true;
	private bool achivmentOnceWarm=true;

	void Awake(){
		Application.targetFrameRate=60;
		rescue=0;
	}
	// Use this for initialization
	void Start () {
		// Resets the state for each run. It also clears the PlayerPrefs keys "bear", "fish" and
		// "vodkaready" so that values left over from an earlier run don't carry over.
		win=false;
		windr=0;
		windl=0;
		// The cap is read once here, so a change to "max" takes effect only on the next scene
		// load.
		maxitem=4+PlayerPrefs.GetInt ("max");
		helps=false;
		options=false;
		gameover=false;
		// Sets up the layout grid used by the menus: a quarter of the screen width by a tenth of
		// its height.
		scrwidth=Screen.width/4;
		scrheight=Screen.height/10;
		bearhitime=1;
		bearhit=false;
		PlayerPrefs.SetInt("bear",0);
		paused=false;
		buttonw=Screen.width/8;
		buttonh=Screen.height/5;
		anim=gameObject.GetComponent<Animator> ();
		catch_timer=2.3f;
		fishing=false;
		fall=false;
		temperature=100;
		throwvodka=false;
		PlayerPrefs.SetInt ("fish",0);
		// The floe is found by the tag "mainice". Its rotation drives the velocity in FixedUpdate
		// and the player's alignment after walking.
		ice=GameObject.FindGameObjectWithTag("mainice").transform;
		PlayerPrefs.SetInt ("vodkaready",0);
		speed=new Vector3(7f,0,0);
		Time.timeScale=1;
		// Places the floe's centre of mass six units below its origin.
		ice.rigidbody.centerOfMass=new Vector3(0,-6,0);
	}

	void OnGUI(){

		// The language is reapplied on every GUI call from the "language" preference (0 English, 1
		// Russian), so a change in options shows at once.
		if(PlayerPrefs.GetInt("language")==0)
		{
			current=english;
			currentdesc=desceng;
		}
		if(PlayerPrefs.GetInt("language")==1)
		{
			current=russian;
			currentdesc=descrus;
		}

		GUI.skin.button = style.button;
		GUI.skin.label = style.label;
		if (!gameover) {
			// Pausing sets timeScale to 0, which freezes every timer driven by deltaTime. Resuming
			// also closes the sub-screens and restores the camera clip distance that the help
			// screen shrinks.
			if(GUI.Button (new Rect (scrwidth*0.05f,scrheight*0.2f,buttonw,buttonh),pause))
			{
				if(!paused)
				{
					paused=true;
					Time.timeScale=0;
				}
				else{
					paused=false;
					options=false;
					helps=false;
					Time.timeScale=1;
					GameObject.FindGameObjectWithTag("MainCamera").camera.farClipPlane=1000f;
				}
			}
		
		
		
			if(paused)
			{
			
				// Draws the pressed pause texture over the button while paused.
				GUI.Label (new Rect (scrwidth*0.05f,scrheight*0.2f,buttonw,buttonh),pausegr);
			
				GUI.skin.label.fontSize=(int)(scrheight*0.7f);
				if(!options&&!helps)
				{
					// The four menu buttons sit in a column at grid rows 1, 3, 5 and 7. The
					// buttons carry only a texture, and the labels drawn at the same rects below
					// supply the text.
					if(GUI.Button (new Rect(scrwidth,scrheight,scrwidth*2,scrheight*2),button))
					{
						Application.LoadLevel(1);
					}
			
					if(GUI.Button (new Rect(scrwidth,scrheight*3,scrwidth*2,scrheight*2),button))
					{
						helps=true;
					}
			
					if(GUI.Button (new Rect(scrwidth,scrheight*5,scrwidth*2,scrheight*2),button))
					{
						options=true;
					}
			
					if(GUI.Button (new Rect(scrwidth,scrheight*7,scrwidth*2,scrheight*2),button))
					{
						Application.LoadLevel(0);
					}				
					GUI.Label (new Rect(Screen.width-scrwidth,scrheight*0.2f,scrwidth,scrheight*2),monetki);
					GUI.Label (new Rect(Screen.width-scrwidth*1.1f,scrheight*0.2f,scrwidth,scrheight*2),System.Convert.ToInt32(earned).ToString());
			
					GUI.Label (new Rect(scrwidth,scrheight,scrwidth*2,scrheight*2),current[0]);
					GUI.Label (new Rect(scrwidth,scrheight*3,scrwidth*2,scrheight*2),current[1]);
					GUI.Label (new Rect(scrwidth,scrheight*5,scrwidth*2,scrheight*2),current[2]);
					GUI.Label (new Rect(scrwidth,scrheight*7,scrwidth*2,scrheight*2),current[3]);
				}
				if(helps)
				{
					// Cutting the far clip plane to 1 hides nearly all of the scene behind the
					// help pictures. Cancel and unpause set it back to 1000.
					GameObject.FindGameObjectWithTag("MainCamera").camera.farClipPlane=1f;
					if(GUI.Button (new Rect(scrheight*0.3f,Screen.height-scrwidth/2f,scrwidth/2f,scrwidth/2f),cancel))
					{
						helps=false;
						GameObject.FindGameObjectWithTag("MainCamera").camera.farClipPlane=1000f;
					}
				
					GUI.skin.label.fontSize=(int)(scrheight*0.4f);
					GUI.Label (new Rect(scrwidth*0.5f,scrheight*1.8f,scrwidth*0.4f,scrheight*1.3f),fish_num);
					GUI.Label (new Rect(scrwidth*1.2f,scrheight*1.8f,scrwidth*0.4f,scrheight*1.3f),hit);
				
					GUI.Label (new Rect(scrwidth*0.2f,scrheight*0.5f,scrwidth*1.7f,scrheight*2.6f),penguin);
				
					GUI.Label (new Rect(scrwidth*0.5f,scrheight*3.4f,scrwidth*0.4f,scrheight*1f),pin2);
					GUI.Label (new Rect(scrwidth*0.1f,scrheight*2.9f,scrwidth*2f,scrheight*3f),kasatka);
				
					GUI.Label (new Rect(scrwidth*1.2f,scrheight*6.4f,scrwidth*0.4f,scrheight*1.3f),vodka_num);
					GUI.Label (new Rect(scrwidth*0.2f,scrheight*5.4f,scrwidth*1.7f,scrheight*3.4f),bear);
				
					GUI.Label (new Rect(scrwidth*1.2f,scrheight*8.4f,scrwidth*0.4f,scrheight*1.3f),catchbutton);
					GUI.Label (new Rect(scrwidth*0.2f,scrheight*7.4f,scrwidth*1.7f,scrheight*2.2f),vodka);
				
					GUI.Label (new Rect(scrwidth*1.6f,scrheight*0.4f,scrwidth*2f,scrheight*3f),currentdesc[0]);
					GUI.Label (new Rect(scrwidth*1.6f,scrheight*2.9f,scrwidth*2f,scrheight*3f),currentdesc[1]);
					GUI.Label (new Rect(scrwidth*1.6f,scrheight*5.2f,scrwidth*2f,scrheight*3f),currentdesc[2]);
					GUI.Label (new Rect(scrwidth*1.6f,scrheight*7.2f,scrwidth*2f,scrheight*3f),currentdesc[3]);
				}
				if(options)
				{
					// The button shows the current language's picture, and pressing it switches
					// the preference. The sound toggle below works the same way for "sound" (0
					// off, 1 on), and Update applies it to the AudioListener.
					if(PlayerPrefs.GetInt("language")==0)
					{
						current=english;
						if(GUI.Button (new Rect(scrwidth*0.7f,scrheight*2f,scrwidth,scrwidth),eng))
						{					
							PlayerPrefs.SetInt("language",1);
						}
					}
				
					if(PlayerPrefs.GetInt("language")==1)
					{
						if(GUI.Button (new Rect(scrwidth*0.7f,scrheight*2f,scrwidth,scrwidth),rus))
						{
							PlayerPrefs.SetInt("language",0);
						}
						current=russian;
					}
				
					if(PlayerPrefs.GetInt("sound")==0){
						if(GUI.Button (new Rect(scrwidth*2.3f,scrheight*2f,scrwidth,scrwidth),nosound))
						{
							PlayerPrefs.SetInt("sound",1);
						}
					}
					if(PlayerPrefs.GetInt("sound")==1){
						if(GUI.Button (new Rect(scrwidth*2.3f,scrheight*2f,scrwidth,scrwidth),sound))
						{
							PlayerPrefs.SetInt("sound",0);
						}
					}
				
				
					if(GUI.Button (new Rect(scrwidth*1.5f,scrheight*6f,scrwidth,scrwidth),cancel))
					{
						options=false;
					}
				}
			}
			// The HUD, item buttons and catch button exist only while unpaused and warm, so a
			// frozen player can't act through the GUI.
			if(!paused&&temperature>0)
			{
				if(!hide)
				{
					GUI.DrawTexture(new Rect(buttonw*1.7f,buttonh/3f,buttonw*2f,buttonh/3f),background);
					GUI.DrawTexture(new Rect(buttonw*1.7f,buttonh/3f,buttonw*2f,buttonh/3f),backgroundgr);
					// The fill width scales with temperature. For example, at 50 the fill is
					// 1.5*buttonw*0.5 = 0.75*buttonw wide.
					GUI.DrawTexture(new Rect(buttonw*2f,buttonh/2.47f,buttonw*1.5f*(temperature/100f),buttonh/6f),foreground);
				}
				if(temperature<20)
				{
					// This countdown runs once per OnGUI call, using Time.deltaTime.
					timerhide-=Time.deltaTime;
					if(timerhide<0&&hide)
					{
						hide=false;
						timerhide=0.3f;
					}
					if(timerhide<0&&!hide)
					{
						hide=true;
						timerhide=0.3f;
					}
				}
				GUI.Label (new Rect(Screen.width-scrwidth,scrheight*0.2f,scrwidth,scrheight*2),monetki);
				GUI.Label (new Rect(Screen.width-scrwidth*1.1f,scrheight*0.2f,scrwidth,scrheight*2),System.Convert.ToInt32(earned).ToString());
			
				GUI.skin.label.fontSize=(int)(scrheight*0.7f);
				GUI.Label (new Rect(Screen.width-scrwidth*2,scrheight*0.2f,scrwidth,scrheight*2),clock);
				GUI.Label (new Rect(Screen.width-scrwidth*2.1f,scrheight*0.2f,scrwidth,scrheight*2),minutes.ToString()+" : "+((int)seconds).ToString());
				// Plays the warning and the freezing animation once when the temperature first
				// falls below 30. Drinking clears caution, so the warning can play again.
				if(temperature<30&&!caution)
				{
					audio.PlayOneShot(sounds[1]);
					caution=true;
					anim.SetTrigger ("zamerz");
				}
			
			
				// Pressing the drink button enters drink mode and lights the glow. Drinking itself
				// happens in OnMouseDown when the player is tapped, and the cancel button leaves
				// drink mode.
				if(PlayerPrefs.GetInt ("vodka")!=0){
					if(GUI.Button(new Rect(buttonw*0.2f,Screen.height-buttonh,buttonw,buttonh),vodka_num)&&!fishing&&!throwvodka&&!throwfish&&PlayerPrefs.GetInt ("vodka")>0&&temperature>0)
					{
						glow.SetActive(true);
						anim.SetTrigger("return");
						throwvodka=true;
					}
					if(throwvodka)
					{
						PlayerPrefs.SetInt ("vodkaready",1);
						GUI.Label (new Rect(buttonw*0.2f,Screen.height-buttonh,buttonw,buttonh),drinkgreen);
						if(GUI.Button(new Rect(buttonw*2.6f,Screen.height-buttonh,buttonw,buttonh),cancel))
						{
							throwvodka=false;
							PlayerPrefs.SetInt ("vodkaready",0);
						}
					}
					GUI.Label (new Rect(buttonw*0.8f,Screen.height-buttonh,buttonw/2,buttonh/2),kollabel);
					if(PlayerPrefs.GetInt("vodka")==maxitem)
					{
						GUI.contentColor=Color.red;
					}
					GUI.Label (new Rect(buttonw*0.785f,Screen.height-buttonh,buttonw/2,buttonh/2),PlayerPrefs.GetInt("vodka").ToString());
					GUI.contentColor=Color.white;
				}
				if(PlayerPrefs.GetInt ("fishCount")!=0){
					// Pressing the fish button only arms throw mode. Update places the fish at the
					// next screen press.
					if(GUI.Button (new Rect(buttonw*1.4f,Screen.height-buttonh,buttonw,buttonh),fish_num)&&!fishing&&!throwvodka&&!throwfish&&PlayerPrefs.GetInt ("fishCount")>0)
					{
						anim.SetTrigger("return");
						throwfish=true;
					}
					if(throwfish)
					{
						GUI.Label (new Rect(buttonw*1.4f,Screen.height-buttonh,buttonw,buttonh),fishgreen);
						if(GUI.Button(new Rect(buttonw*2.6f,Screen.height-buttonh,buttonw,buttonh),cancel))
						{
							throwfish=false;
						}
					}
					GUI.Label (new Rect(buttonw*2f,Screen.height-buttonh,buttonw/2,buttonh/2),kollabel);
					if(PlayerPrefs.GetInt("fishCount")==maxitem)
					{
						GUI.contentColor=Color.red;
					}
					GUI.Label (new Rect(buttonw*1.9785f,Screen.height-buttonh,buttonw/2,buttonh/2),PlayerPrefs.GetInt("fishCount").ToString());
					GUI.contentColor=Color.white;
				}
				// A cast needs no mode active. A cast always starts the fishing timer, and the
				// float is spawned lower (y -16 instead of -14) when something is caught.
				if(GUI.Button(new Rect(Screen.width-buttonw*1.3f,Screen.height-buttonh,buttonw,buttonh),catchbutton)&&!fishing&&!throwvodka&&!throwfish)
				{
				
					try{
						// Both bounds are int, so this is the integer Range: from -3+success
						// inclusive up to 8 exclusive. With "success" 0 there are 11 outcomes, and
						// the 3 negative ones force a miss even when something is under the
						// player.
						float chance=Random.Range(-3+PlayerPrefs.GetInt("success"),8);
						// This branch is a miss. It is taken when nothing overlaps the player or
						// when the roll is negative. For example, with "success" 3 the roll is
						// 0..7 and is never forced to miss.
						if((!success_vodka && !success_fish)||chance<0)
						{
							fishing=true;
							Instantiate(poplavok,new Vector3(transform.position.x,-14,0),Quaternion.identity);
							anim.SetTrigger("start_fish");
						}
					
						// This branch is a fish catch. The count is raised first and then clamped,
						// so at a cap of 4 a count of 4 goes to 5 and back to 4, while the coin
						// and the achievement progress are still granted.
						if(!success_vodka && success_fish&&chance>=0)
						{
							fishing=true;
							anim.SetTrigger("start_fish_ok");
							Instantiate(poplavok,new Vector3(transform.position.x,-16,0),Quaternion.identity);
							active_catch.GetComponent<fishAI>().catched=true;
							PlayerPrefs.SetInt("fishCount",PlayerPrefs.GetInt("fishCount")+1);
							GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PENGUIN",1,(bool suc)=>{});
							GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PENGUIN_25",1,(bool suc)=>{});
							GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PENGUIN_5",1,(bool suc)=>{});
							earned++;
							if(PlayerPrefs.GetInt ("fishCount")>maxitem){
								PlayerPrefs.SetInt("fishCount",maxitem);
							}
						}
						// This branch is a drink catch. It uses the same raise-then-clamp on
						// "vodka", and no achievement is reported for it.
						if(success_vodka && !success_fish&&chance>=0)
						{
							fishing=true;
							anim.SetTrigger("start_fish_ok");
							Instantiate(poplavok,new Vector3(transform.position.x,-16,0),Quaternion.identity);
							active_catch.GetComponent<fishAI>().catched=true;
							earned++;
							PlayerPrefs.SetInt("vodka",PlayerPrefs.GetInt ("vodka")+1);
							if(PlayerPrefs.GetInt ("vodka")>maxitem){
								PlayerPrefs.SetInt("vodka",maxitem);
							}
						}
					}
					catch{
						Debug.Log("nothing");
					}
				}
				if(fishing){
					GUI.Label (new Rect(Screen.width-buttonw*1.3f,Screen.height-buttonh,buttonw,buttonh),catchgreen);
				}
				// Outside drink mode, the glow and "vodkaready" are reset on every GUI call. This
				// also tidies up after a cancel or a drink.
				if(!throwvodka){
					PlayerPrefs.SetInt ("vodkaready",0);
					glow.SetActive(false);
				}
			
			}
		}
		if(gameover)
		{
			// On game over, time is frozen and the end screen is drawn every GUI call. An "ended"
			// value of 0 is the losing path and 1 is the rescue path.
			if(achivmentOnceDie)
			{
				Social.ReportProgress("ACHIEVEMENT_ID_PENGUIN_ICE_CUBE",100d,(bool success)=>{});
				achivmentOnceDie=false;
			}
			Time.timeScale=0;
			if(PlayerPrefs.GetInt("ended")==0)
			{
				gmov.SetActive(true);
				gmov.GetComponent<AudioSource>().enabled=true;
				GUI.skin.label.fontSize=(int)(scrheight*0.8f);
				// The remaining rescue seconds are shown as h:m:s. For example, 3725 gives 1:2:5.
				GUI.Label(new Rect(scrwidth*0.8f,scrheight,scrwidth*2.4f,scrheight*1.5f),current[5]+PlayerPrefs.GetInt("rescue")/3600+":"+PlayerPrefs.GetInt("rescue")/60%60+":"+PlayerPrefs.GetInt("rescue")%60);
				// The old record is shown and then overwritten with overalltimer. Because time is
				// frozen, the two stay equal, so the label keeps showing on later calls.
				if(overalltimer>=PlayerPrefs.GetFloat("record"))
				{
					GUI.skin.label.fontSize=(int)(scrheight*0.8f);
					GUI.Label(new Rect(scrwidth*0.5f,scrheight*0.1f,scrwidth*3f,scrheight*1.2f),current[7]+(int)(PlayerPrefs.GetFloat("record")/60)+":"+(int)(PlayerPrefs.GetFloat("record")%60));
					PlayerPrefs.SetFloat("record",overalltimer);
				}
			}
			if(win&&PlayerPrefs.GetInt("ended")==1)
			{
				gluck.SetActive(true);
				gluck.GetComponent<AudioSource>().enabled=true;
				if(overalltimer>=PlayerPrefs.GetFloat("record"))
				{
					GUI.skin.label.fontSize=(int)(scrheight*0.8f);
			   	 	GUI.Label(new Rect(scrwidth*0.4f,scrheight*2.6f,scrwidth*3f,scrheight*1.2f),current[7]+(int)(PlayerPrefs.GetFloat("record")/60)+":"+(int)(PlayerPrefs.GetFloat("record")%60));
			    	PlayerPrefs.SetFloat("record",overalltimer);
				}
			}
			GUI.skin.label.fontSize=(int)(scrheight*0.7f);
			GUI.Label (new Rect(scrwidth*1.5f,scrheight*5.5f,scrwidth,scrheight*1.8f),monetki);
			GUI.Label(new Rect(scrwidth*0.85f,scrheight*5.5f,scrwidth*2f,scrheight*1.7f),((int)earned).ToString());
			// Turns off the audio source on the GameController object once the run ends.
			GameObject.FindGameObjectWithTag("GameController").GetComponent<AudioSource>().enabled=false;
			GUI.skin.label.fontSize=(int)(scrheight*0.6f);
			if(GUI.Button(new Rect(scrwidth*0.2f,scrheight*8f,scrwidth*2f,scrheight*1.6f),button))
			{
				Application.LoadLevel(1);
			}
			if(GUI.Button(new Rect(Screen.width-scrwidth*2.2f,scrheight*8f,scrwidth*2f,scrheight*1.6f),button))
			{
				Application.LoadLevel(0);
			}
			GUI.skin.label.fontSize=(int)(scrheight*0.7f);
			GUI.Label (new Rect(scrwidth*0.2f,scrheight*8f,scrwidth*2f,scrheight*1.6f),current[0]);
			GUI.Label (new Rect(Screen.width-scrwidth*2.2f,scrheight*8f,scrwidth*2f,scrheight*1.6f),current[3]);
		}
	}
	void FixedUpdate () {
		if(!gameover)
		{
			if(!paused&&!bearhit)
			rigidbody.velocity=new Vector3(ice.rotation.z*-100/(5+PlayerPrefs.GetInt("drag")),-2-System.Math.Abs(ice.rotation.z*-100/5),0);
			if(fall)
			{
				// After a fall trigger, a large downward force pulls the player through the floe,
				// whose collision was already ignored.
				rigidbody.AddForce(Vector3.down*30000);
			}
			if(!fishing&&!attack&&temperature>0&&!throwvodka&&!throwfish&&!bearhit&&!fall)
			{
				float addto=PlayerPrefs.GetInt("drag")/3f;
				
				// The touch strips are 2*buttonw wide at each screen edge. They exclude one button
				// height at the top and the bottom, since mouse y is counted from the bottom, so
				// HUD buttons don't cause a walk.
				if( Input.GetKey(KeyCode.A)||(Input.GetMouseButton(0)&&Input.mousePosition.x<buttonw*2&&Input.mousePosition.y<Screen.height-buttonh&&Input.mousePosition.y>buttonh))
				{
					gameObject.GetComponent<AudioSource>().enabled=true;
					rigidbody.AddRelativeForce(Vector3.left*166);
					// The step speed is 7*interference plus a wind term. For example, with
					// interference 1, windl 3 and drag 3 it is 7+3/2 = 8.5 units/s, scaled by the
					// fixed timestep.
					rigidbody.MovePosition(rigidbody.position - new Vector3(speed.x*interference+windl/(1+addto), 0, 0) * Time.deltaTime);
					
				}
				if(Input.GetKey(KeyCode.D)||(Input.GetMouseButton(0)&&Input.mousePosition.x>Screen.width-buttonw*2&&Input.mousePosition.y<Screen.height-buttonh&&Input.mousePosition.y>buttonh))
				{
					gameObject.GetComponent<AudioSource>().enabled=true;
					rigidbody.AddRelativeForce(Vector3.right*166);
					rigidbody.MovePosition(rigidbody.position + new Vector3(speed.x*interference+windr/(1+addto), 0, 0) * Time.deltaTime);
				}
			}
			
		}
		
	}
	void Update () {
		// The rescue time is read once per frame. The three achievements fire once it falls below
		// 7200, 3600 and 600 seconds.
		int r=PlayerPrefs.GetInt("rescue");
		if(r<7200&&achivmentOnceCold)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_PENGUIN_COLD",100d,(bool success)=>{});
			achivmentOnceCold=false;
		}
		if(r<3600&&achivmentOnceHeat)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_PENGUIN_HEAT",100d,(bool success)=>{});
			achivmentOnceHeat=false;
		}
		if(r<600&&achivmentOnceWarm)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_WARM",100d,(bool success)=>{});
			achivmentOnceWarm=false;
		}

		if(fall&&AchivmentFallOnce)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_FALL_PENGUIN",100d,(bool success)=>{});
			AchivmentFallOnce=false;
		}
		if(overalltimer>300&&achivmentOnceF)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_FIRST_MIRACLE",100d,(bool success)=>{});
			achivmentOnceF=false;
		}
		if(overalltimer>600&&achivmentOnceS)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_SECOND_MIRACLE",100d,(bool success)=>{});
			achivmentOnceS=false;
		}
		if(overalltimer>900&&achivmentOnceT)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_THIRD_MIRACLE",100d,(bool success)=>{});
			achivmentOnceT=false;
		}
		if(interference<0.5f)
		{
			interference=0.5f;
		}
		if(interference>1f)
		{
			interference=1f;
		}
		rescue+=Time.deltaTime;
		// Each whole second lowers the saved "rescue" value by one. When it drops below zero
		// before "ended" is 1, the run ends as a win and "ended" is set to 1 for the end screen.
		if(rescue>1f)
		{
			rescue-=1f;
			PlayerPrefs.SetInt("rescue",PlayerPrefs.GetInt("rescue")-1);
			if(PlayerPrefs.GetInt("ended")==1&&!gameover)
			{
				win=true;
			}
			if(PlayerPrefs.GetInt("rescue")<0&&PlayerPrefs.GetInt("ended")!=1)
			{
				win=true;
				PlayerPrefs.SetInt("ended",1);
				gameover=true;
			}
		
		}

		overalltimer+=Time.deltaTime;
		seconds+=Time.deltaTime;
		// Minutes go up each time seconds passes 60, and seconds restarts at zero.
		if(seconds>60)
		{
			minutes++;
			seconds=0;
		}

		if(PlayerPrefs.GetInt("sound")==0){
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioListener>().enabled=false;
		}
		if(PlayerPrefs.GetInt("sound")==1){
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioListener>().enabled=true;
		}
		if(!gameover)
		{
			earned+=Time.deltaTime;
			// Cooling is 2/(1+termo/3) degrees per second. With termo 0 that is 2/s, so 50 s from
			// full; with termo 3 it is 1/s, so 100 s.
			temperature-=Time.deltaTime*2/(1+PlayerPrefs.GetInt("termo")/3f);
			if(!paused)
			{
				// Falling below y=-25 loses the run and banks the coins as a whole number.
				if(transform.position.y<-25){
					gameover=true;
					PlayerPrefs.SetInt("totalgold",PlayerPrefs.GetInt("totalgold")+(int)earned);
				}

			if(bearhit)
			{
				bearhitime-=Time.deltaTime;
				// The slide speed falls linearly from 30 to 0, so the player moves about 15 units
				// right in total. z is pinned at -0.1 throughout.
				transform.Translate(Vector3.right*Time.deltaTime*bearhitime*30);
				transform.position=new Vector3(transform.position.x,transform.position.y,-0.1f);
				if(bearhitime<0)
				{
					bearhit=false;
					bearhitime=1;
				}


			}


				if(temperature>0&&!bearhit)
				{
					if(throwfish)
					{
						anim.ResetTrigger("go_left");
						anim.SetTrigger("return");
						// During throw mode, any press ends the throw. Pressing inside the world
						// box x -25..-6, y -20..-14 cancels without spending a fish. Otherwise a
						// fish spawns at the tap, with y clamped to -2 when it falls outside
						// -5..5, and the count drops by one.
						if(Input.GetMouseButton(0))
						{
							tap_point=Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,10));
							if(tap_point.y<-14&&tap_point.y>-20&&tap_point.x<-6&&tap_point.x>-25)
							{
								throw_ready=false;
								throwfish=false;
							}
							else{
							
								if(tap_point.y<5&&tap_point.y>-5)
								{	Instantiate(fishy,new Vector3(tap_point.x,tap_point.y,0),Quaternion.identity);}
								else{	Instantiate(fishy,new Vector3(tap_point.x,-2f,0),Quaternion.identity);}
								PlayerPrefs.SetInt("fish",1);

								throwfish=false;
								throw_timer=1.3f;
								throw_ready=false;
								PlayerPrefs.SetInt("fishCount",PlayerPrefs.GetInt ("fishCount")-1);
							}
						}
					}
					if(fishing)
					{
						catch_timer-=Time.deltaTime;
						// When the cast time runs out, the fish and drink flags are cleared along
						// with fishing. An object still overlapping has to re-enter its trigger
						// before it counts again.
						if(catch_timer<=0)
						{
							fishing=false;
							anim.ResetTrigger("start_fish");
							anim.ResetTrigger("start_fish_ok");
							catch_timer=2.3f;
							anim.SetTrigger("return");
							success_fish=false;
							success_vodka=false;
						}
					}
				}





				if(!fishing&&!attack&&temperature>0&&!throwvodka&&!throwfish)
				{
					// These input zones match the ones in FixedUpdate, so the walk animation plays
					// only when movement is actually applied.
					if(Input.GetKey(KeyCode.A)||(Input.GetMouseButton(0)&&Input.mousePosition.x<buttonw*2&&Input.mousePosition.y<Screen.height-buttonh&&Input.mousePosition.y>buttonh))
					{
						anim.SetTrigger("go_left");
						idle=false;
					}
					if(Input.GetKey(KeyCode.D)||(Input.GetMouseButton(0)&&Input.mousePosition.x>Screen.width-buttonw*2&&Input.mousePosition.y<Screen.height-buttonh&&Input.mousePosition.y>buttonh))
					{
						anim.SetTrigger("go_right");
						idle=false;
					}
				
					// The player returns to idle and realigns with the floe only when nothing is
					// held anymore.
					if(Input.GetKeyUp(KeyCode.A)||Input.GetKeyUp(KeyCode.D)||Input.GetMouseButtonUp(0))
					{
						if(!Input.anyKey)
						{
							
							anim.ResetTrigger("go_left");
							anim.ResetTrigger("go_right");
							anim.SetTrigger("return");
							idle=true;
							// Snaps the player's rotation back to the floe's so that a later walk
							// starts aligned.
							transform.rotation=ice.rotation;
						}
					}
				}
			}
			if(temperature<=0)
			{
				// Each frame at zero temperature, this replays the frozen state and cancels drink
				// mode, so a drink can no longer be started.
				anim.Play("frozen");
				glow.SetActive(false);
				throwvodka=false;
				PlayerPrefs.SetInt ("vodkaready",0);
				if(achivmentOnceFrozen)
				{
					Social.ReportProgress("ACHIEVEMENT_ID_ICE_MAN",100d,(bool suc)=>{});
					achivmentOnceFrozen=false;
				}
			}

		}
		else{
			// Keeps time frozen after game over, even if the pause button would have set it back.
			Time.timeScale=0;
		}
	}
	void OnTriggerEnter(Collider other){
		if(other.tag=="fish")
		{
			success_fish=true;
			// A fish does not replace a drink that is already held as the catch target, so drinks
			// keep priority.
			if(!success_vodka)
				active_catch = other.gameObject;
		}
		if(other.tag=="vodka"){
			success_vodka=true;
			active_catch = other.gameObject;
		}
		if(other.tag=="left_fall")
		{
			anim.SetTrigger("fallleft");
			fall=true;
			// On falling, the player stops colliding with the floe so it can drop through into
			// the water.
			Physics.IgnoreCollision(collider,GameObject.FindGameObjectWithTag("mainice").collider);
		}
		if(other.tag=="right_fall")
		{
			anim.SetTrigger("fallright");
			Physics.IgnoreCollision(collider,GameObject.FindGameObjectWithTag("mainice").collider);
			fall=true;
		}
	}
	void OnTriggerStay(Collider other){
		// When a fish and a drink overlap the player at once, the fish flag is dropped, so the
		// drink branch wins.
		if(success_vodka&&success_fish)
		{
			success_fish=false;
		}
	}
	void OnTriggerExit(Collider other){
		if(other.tag=="fish")
		{
			// Leaving a trigger clears its flag but keeps active_catch. A cast reaches that object
			// only while a flag is still set.
			success_fish=false;
		}
		if(other.tag=="vodka"){
			success_vodka=false;
		}
	}
	
	void OnApplicationFocus(bool focusStatus) {
		// Losing focus pauses the game. Regaining focus does not unpause; the pause button is
		// needed for that.
		if (!focusStatus) {
			paused=true;
			Time.timeScale=0;
		}
	}

	/// <summary>
	/// Tapping the player while in drink mode consumes one drink and restores warmth to 100.
	/// </summary>
	void OnMouseDown(){
		// This needs a collider on the player to receive the tap, and it works only in drink mode
		// while not frozen. Clearing caution lets the low-temperature warning play again.
		if(throwvodka&&temperature>0)
		{
			glow.SetActive(false);
			hide=false;
			PlayerPrefs.SetInt ("vodkaready",0);
			anim.SetTrigger ("drink");
			throwvodka=false;
			temperature=100;
			caution=false;
			PlayerPrefs.SetInt ("vodka",PlayerPrefs.GetInt ("vodka")-1);
			audio.PlayOneShot(sounds[0]);
		}
	}

}
