/*
 * Runs the menus, the pre-run countdown, revives, shop purchases, upgrades, missions and the daily
 * challenge for a single gameplay scene, keeping progress in PlayerPrefs. Start rolls the daily
 * challenge over to today, finds the AudioManager, MissionsManager, LevelManager and
 * BackgroundManager, activates the equipped character, and then either opens the main menu or,
 * when a restart set the AutoPlay flag, goes straight into a run. UI button handlers switch
 * between menus, and most of them also set MenuID. The coin balance, unlock flags, upgrade levels,
 * mission counters and challenge state live only in PlayerPrefs, and each purchase reads, checks
 * and writes them back in one call. Update re-saves the sound and music flags every frame, repeats
 * the midnight challenge rollover, and drives the countdown text, the challenge timer and the
 * hiding of consumable power-up buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIManager : MonoBehaviour {
	
	/// <summary>
	/// Stored in PlayerPrefs with inverted values: 0 means on and 1 means off, so a missing key
	/// (which defaults to 0) starts with sound and music on. The toggles only flip these fields,
	/// and Update writes them to PlayerPrefs on the next frame.
	/// </summary>
	[HideInInspector] public bool IsSoundON=true;
	[HideInInspector] public bool IsMusicON=true;
	
	/// <summary>
	/// Base revive cost in coins. It is multiplied by the controller's TimesToRevive, which doubles
	/// after each revive: 100, then 200, then 400 within one run.
	/// </summary>
	public int RevivePrice=100;
	
	/// <summary>
	/// Seconds loaded into the controller's CountDown when a run starts; Update shows the rounded
	/// value once it reaches 3 or less.
	/// </summary>
	public float CountDownTimer = 4;
    public float LoosingCountDownTimer = 5;
    public float ReviveCountDownTimer = 1;
	
	public Image TimerImg;
	
	/// <summary>
	/// One on-screen slot for a consumable power-up. Slot i shows the power-up at
	/// Level.UnSpawnablePowerUP[i], so this array needs at least as many entries as that list.
	/// </summary>
	[Serializable] public class ConsPowerUPsVars{
		public Button ConsPowerUPButton;
		public Image ConsPowerUPImage;
	}
	
	/// <summary>
	/// Widgets for one of the three goals of the current mission; the code indexes MissionUI from 0
	/// to 2.
	/// </summary>
	[Serializable] public class MissionUIVars{
		public Button MissionButton;
		public Text MissionButtonText;
		public Text MissionDescription;
	}
	
	/// <summary>
	/// Per-character setup. A null Background, an empty Wave array or a null clip makes
	/// ActivatePlayer fall back to the shared main background, waves and sounds.
	/// </summary>
	[Serializable] public class PlayersVars{
		public GameObject Obj;
		public int Price;
		public bool Unlocked;
		public string Description;
		public Sprite Image;
		public GameObject Background;
		public LevelManager.WaveVars[] Wave;
		public AudioClip CoinSound;
		public AudioClip PowerUPSound;
		public AudioClip DeathSound;
		public AudioClip ReviveSound;
	}
	
	[HideInInspector] public GameObject Player; 
	[HideInInspector] public int PlayerID;
	
	[HideInInspector] public bool ChallengeON;
	
	[HideInInspector] public int PauseID=1;
	/// <summary>
	/// Which menu is showing: 0 during a run, 1 main or end menu, 2 characters, 3 upgrades, 4
	/// goals, 5 daily challenge, 6 store. Update only checks for 5, to tick the challenge timer.
	/// </summary>
	[HideInInspector] public int MenuID;
	/// <summary>
	/// One sixth of the screen height in pixels (1920 gives 320), used as the extra offset when the
	/// consumable power-up buttons are reset.
	/// </summary>
	[HideInInspector] public int Size;
	
	[HideInInspector] public int ShopID;
	
	[HideInInspector] public int MissionID;
	
	[HideInInspector] public Color LastColor;
	
	[HideInInspector] public bool LevelUPMsg;
	
	[HideInInspector] public bool ShowTapMsg;
	
	[HideInInspector] public Vector2 ScrollPosition = Vector2.zero;
	
	[HideInInspector] public AudioManager AudioScript;
	[HideInInspector] public MissionsManager Manager;
	[HideInInspector] public PlayerMovement Controller;
	[HideInInspector] public LevelManager Level;
	
	[HideInInspector] public bool MainMenu=true;
	
	public GameObject HomeMenu;
	
	/// <summary>
	/// Static reference to the active instance, assigned at the start of Start.
	/// </summary>
	public static UIManager mee;
	
	public GameObject EndGameMenu;
	public Text EndGameInfo;
	
	public GameObject PauseMenu;
	
	public GameObject StoreMenu;

	//              Characters
	public GameObject CharactersMenu;
	public Text BuyCharacterButtonText;
	public Text CharacterDescription;
	public Image CharacterImage;
	public GameObject[] UpgradeCopter;

	public GameObject UpgradesMenu;
	public ConsPowerUPsVars[] ConsPowerUPsUI;
	/// <summary>
	/// True while at least one consumable power-up button was shown for this run; Update uses it to
	/// hide them all once when play conditions change.
	/// </summary>
	bool ShowingConsPowerUPs;

	public GameObject GoalsMenu;
	public MissionUIVars[] MissionUI;
	public GameObject MissionNotification;
	public Text MissionNotificationText;
	public Text LevelInfo;

	public GameObject ChallengeMenu;
	public Text ChallengeStatusText;
	public Text ChallengeTimerText;
	public Image ChallengeItem1UI;
	public Image ChallengeItem2UI;
	public Image ChallengeItem3UI;

	public Text ScoreInfo;
	public Text CoinsInfo;

	public Button BackButton;
	public Button PauseButton;

	public GameObject LoosingMenu;
	public Text ReviveInfo;

	public Image SoundImage;
	public Sprite SoundON;
	public Sprite SoundOFF;

	public Image MusicImage;
	public Sprite MusicON;
	public Sprite MusicOFF;

	public Text CountDownText;
	
	/// <summary>
	/// Indexed by the PlayerPrefs value PlayerID; index 0 is the only character whose Unlocked flag
	/// is not loaded from PlayerPrefs, so it keeps the Inspector value.
	/// </summary>
	public PlayersVars[] Players;
	public BackgroundManager BG; 
	
	
	
	/// <summary>
	/// The challenge rollover runs before the managers are looked up, because it touches only
	/// PlayerPrefs. LoadPlayers needs BG and Level to be found first, and OpenMainMenu needs
	/// Manager and Controller.
	/// </summary>
	void Start () {
		mee=this;
		
		// Start Ads
		PauseID=0;
		// Calls CallMyAds on the object behind BmData.mee after the menu delay, and only when that
		// delay is positive.
		if(BmData.AddDelay_menu > 0)
        { BmData.mee.Invoke("CallMyAds",BmData.AddDelay_menu); }
        // End Ads
		
		if(PlayerPrefs.GetInt("ChallengeDateDay",-1)==-1){
			
			// First launch, detected by the -1 default: store today's date and mark a challenge as
			// active.
			PlayerPrefs.SetInt("ChallengeDateDay",System.DateTime.Now.Day);
			PlayerPrefs.SetInt("ChallengeDateMonth",System.DateTime.Now.Month);
			PlayerPrefs.SetInt("ChallengeDateYear",System.DateTime.Now.Year);
			PlayerPrefs.SetInt("ChallengeON",1);
			
		}else if(PlayerPrefs.GetInt("ChallengeDateDay",-1)!=System.DateTime.Now.Day ||
			 PlayerPrefs.GetInt("ChallengeDateMonth",-1)!=System.DateTime.Now.Month ||
			 PlayerPrefs.GetInt("ChallengeDateYear",-1)!=System.DateTime.Now.Year){
			
			// The saved date is not today, so the challenge day rolls over. If ChallengeON is
			// still 1, the previous challenge was never finished and the streak starts again at
			// day 1. If it is 0, the streak continues only when today matches the saved
			// next-challenge date.
			PlayerPrefs.SetInt("ChallengeDateDay",System.DateTime.Now.Day);
			PlayerPrefs.SetInt("ChallengeDateMonth",System.DateTime.Now.Month);
			PlayerPrefs.SetInt("ChallengeDateYear",System.DateTime.Now.Year);
			
			if(PlayerPrefs.GetInt("ChallengeON",1)==1){
				
				PlayerPrefs.SetInt("ChallengeDay",1);
				PlayerPrefs.SetInt("ChallengeRewardDay",1);
				PlayerPrefs.SetInt("ChallengeItems",0);
				
			}else if(PlayerPrefs.GetInt("ChallengeON",1)==0){
				
				// Continuing streak. ChallengeDay keeps counting up, while ChallengeRewardDay
				// cycles 1 to 5 and wraps: 5 becomes 1, 3 becomes 4. Collected items reset to 0
				// for the new day.
				if(PlayerPrefs.GetInt("ChallengeNextDateDay",0)==System.DateTime.Now.Day &&
				 PlayerPrefs.GetInt("ChallengeNextDateMonth",0)==System.DateTime.Now.Month &&
   			     PlayerPrefs.GetInt("ChallengeNextDateYear",0)==System.DateTime.Now.Year){
					
					PlayerPrefs.SetInt("ChallengeON",1);
					PlayerPrefs.SetInt("ChallengeDay",PlayerPrefs.GetInt("ChallengeDay",1)+1);
					
					if(PlayerPrefs.GetInt("ChallengeRewardDay",1)==5){
						PlayerPrefs.SetInt("ChallengeRewardDay",1);		
					}else{
						PlayerPrefs.SetInt("ChallengeRewardDay",PlayerPrefs.GetInt("ChallengeRewardDay",1)+1);
					}
					
					PlayerPrefs.SetInt("ChallengeItems",0);
					
				}else{
					
					// A finished challenge whose next date is not today breaks the streak, so
					// every challenge key is reset.
					PlayerPrefs.SetInt("ChallengeDay",1);
					PlayerPrefs.SetInt("ChallengeRewardDay",1);
					PlayerPrefs.SetInt("ChallengeItems",0);
					PlayerPrefs.SetInt("ChallengeON",1);
					
				}
				
			}
			
		}
		
		// These lookups return the first active instance of each type. Later code calls members on
		// the result without a null check, so each manager must exist in the scene.
		AudioScript=FindObjectOfType(typeof(AudioManager)) as AudioManager;
		Manager=FindObjectOfType(typeof(MissionsManager)) as MissionsManager;
		Level=FindObjectOfType(typeof(LevelManager)) as LevelManager;
		BG=FindObjectOfType(typeof(BackgroundManager)) as BackgroundManager;
		// The controller is taken from the equipped character's object. Update refreshes it every
		// frame, so equipping another character switches which PlayerMovement is read.
		Controller=Players[PlayerPrefs.GetInt("PlayerID")].Obj.GetComponent<PlayerMovement>();
		
		Size=Screen.height/6;
		
		// Hides every character and background, then turns on only the equipped one; this also
		// sets the level's waves and the sound clips.
		LoadPlayers();
		
		// Goals and upgrade buttons get their click listeners once here. Calling the Set methods
		// again would add the listeners a second time.
		MenuID=1;
		OpenMainMenu();
		SetMissionsButtons();
		SetUpgradeButtons();
		RefreshUpgradesInfo();
		RefreshCharacterInfo();
		
		// RestartGame sets AutoPlay before reloading the scene, so this branch starts a run at
		// once, with the same steps as Play apart from the locked-character check and the gameplay
		// music. The flag is cleared so that the next plain scene load opens the menu.
		if(PlayerPrefs.GetInt("AutoPlay",0)==1){
			
			Level.LoadCharacter();
			
			// Puts each consumable power-up button's Y past the screen height (height plus Size)
			// and restarts its display timer, so the buttons begin in the same state each run.
			for(int i=0;i<Level.UnSpawnablePowerUP.Length;i++){
				Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonY=Screen.height+Size;
				Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonTimer=Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonDisplayTime;
			}
			
			Controller.CountDown=CountDownTimer;
			CountDownText.gameObject.SetActive(true);
			if(AudioScript.CountDownSound){PlaySound(AudioScript.CountDownSound);}
			
			MainMenu=false;
			MenuID=0;
			if(HomeMenu){HomeMenu.gameObject.SetActive(false);}
			if(EndGameMenu){EndGameMenu.gameObject.SetActive(false);}
			if(PauseMenu){PauseMenu.gameObject.SetActive(false);}
			if(CharactersMenu){CharactersMenu.gameObject.SetActive(false);}
			if(UpgradesMenu){UpgradesMenu.gameObject.SetActive(false);}
			if(GoalsMenu){GoalsMenu.gameObject.SetActive(false);}
			if(ChallengeMenu){ChallengeMenu.gameObject.SetActive(false);}
			if(StoreMenu){StoreMenu.gameObject.SetActive(false);}
			if(PauseButton){PauseButton.gameObject.SetActive(false);}
			CoinsInfo.gameObject.SetActive(false);
			ScoreInfo.gameObject.SetActive(false);
			BackButton.gameObject.SetActive(false);
			SoundImage.transform.parent.gameObject.SetActive(false);
			MusicImage.transform.parent.gameObject.SetActive(false);
			
			PlayerPrefs.SetInt("AutoPlay",0);
			
			// The movement controller is switched on only when a run starts, so the character
			// stays inert on the menus.
			Controller.enabled=true;
			
			ShowingConsPowerUPs=false;
			LoadConsPowerUPs();
			
			RefreshMissions();
			StartGame();
			
		}
		
		// Reads the inverted flag described on IsSoundON: stored 0 means on.
		if(PlayerPrefs.GetInt("SoundON")==0){
			IsSoundON=true;
			SoundImage.sprite=SoundON;
		}else{
			IsSoundON=false;
			SoundImage.sprite=SoundOFF;
		}
		
		// Music on assigns the menu clip to bgsound and starts it. Music off stops the AudioSource
		// on the AudioManager's object.
		if(PlayerPrefs.GetInt("MusicON")==0){
			IsMusicON=true;
			AudioScript.bgsound.clip=AudioScript.Music;
			AudioScript.bgsound.Play();
			MusicImage.sprite=MusicON;
		}else{
			IsMusicON=false;
			AudioScript.GetComponent<AudioSource>().Stop();
			MusicImage.sprite=MusicOFF;
		}
	}
	
	/// <summary>
	/// Deactivates every background pool and every character object, reloads the unlock flags for
	/// indices 1 and up from "PlayerUnlocked"+index, and then activates the equipped character. Any
	/// value other than 0 or 1 leaves that Unlocked field unchanged.
	/// </summary>
	void LoadPlayers(){
		
		for(int i=0;i<BG.Background.Length;i++){
			foreach(GameObject C in BG.Background[i].Pool){
				C.SetActive(false);
			}
		}
		
		Players[0].Obj.SetActive(false);
		
		for(int i=1;i<Players.Length;i++){
			
			if(Players[i].Background!=null){
				Players[i].Background.gameObject.SetActive(false);
			}
			
			Players[i].Obj.SetActive(false);
			
			if(PlayerPrefs.GetInt("PlayerUnlocked"+i,0)==0){
				Players[i].Unlocked=false;
			}else if(PlayerPrefs.GetInt("PlayerUnlocked"+i,0)==1){
				Players[i].Unlocked=true;
			}
			
		}
		
		ActivatePlayer();
	}
	
	/// <summary>
	/// Applies the equipped character (PlayerPrefs PlayerID, default 0) to the scene: it shows the
	/// matching background pool, hands its waves to the level and swaps in its sound clips.
	/// </summary>
	void ActivatePlayer(){
		
		Player=Players[PlayerPrefs.GetInt("PlayerID",0)].Obj;
		
		if(Players[PlayerPrefs.GetInt("PlayerID",0)].Background!=null){
			
			// FindBackgroundID returns a negative number when the character's background is not in
			// the manager's list; in that case no pool is activated at all, not even the main one.
			int ID=BG.FindBackgroundID(Players[PlayerPrefs.GetInt("PlayerID",0)].Background.gameObject);
			if(ID>=0){
			foreach(GameObject C in BG.Background[ID].Pool){
				C.SetActive(true);
			}
			}
		
		}else{
			
			// A character without its own background shows every pool flagged MainBG.
			for(int i=0;i<BG.Background.Length;i++){
				if(BG.Background[i].MainBG){
					foreach(GameObject C in BG.Background[i].Pool){
						C.SetActive(true);
					}
				}
			}
			
		}
		
		
		// LoadWavePool runs after Wave is assigned, so it builds obstacles from the waves of the
		// character just chosen.
		if(Players[PlayerPrefs.GetInt("PlayerID",0)].Wave.Length>0){
			Level.Wave=Players[PlayerPrefs.GetInt("PlayerID",0)].Wave;
		}else{
			Level.Wave=Level.MainWaves;
		}
		
		Level.LoadWavePool();
		
		// Sound effects
		if(Players[PlayerPrefs.GetInt("PlayerID",0)].CoinSound!=null){
			// Each clip falls back to the AudioManager's Main... clip when the character leaves it
			// empty, so a previous character's clip is always replaced.
			AudioScript.CoinSound=Players[PlayerPrefs.GetInt("PlayerID",0)].CoinSound;
		}else{
			AudioScript.CoinSound=AudioScript.MainCoinSound;
		}
		
		if(Players[PlayerPrefs.GetInt("PlayerID",0)].PowerUPSound!=null){
			AudioScript.PowerUPSound=Players[PlayerPrefs.GetInt("PlayerID",0)].PowerUPSound;
		}else{
			AudioScript.PowerUPSound=AudioScript.MainPowerUPSound;
		}
		
		if(Players[PlayerPrefs.GetInt("PlayerID",0)].DeathSound!=null){
			AudioScript.DeathSound=Players[PlayerPrefs.GetInt("PlayerID",0)].DeathSound;
		}else{
			AudioScript.DeathSound=AudioScript.MainDeathSound;
		}
		
		if(Players[PlayerPrefs.GetInt("PlayerID",0)].ReviveSound!=null){
			AudioScript.ReviveSound=Players[PlayerPrefs.GetInt("PlayerID",0)].ReviveSound;
		}else{
			AudioScript.ReviveSound=AudioScript.MainReviveSound;
		}
		
	}
	
	
	/// <summary>
	/// Activates the equipped character and moves it to a fixed horizontal screen fraction, keeping
	/// its z. Integer math on width 1000 gives (1000-200)/5 = 160 pixels from the left, at the
	/// bottom screen edge converted to world coordinates.
	/// </summary>
	void StartGame () {
		
		Vector3 Pos=Camera.main.ScreenToWorldPoint(new Vector3( ((Screen.width-(Screen.width/5))/5), 0, 0));
		Player.gameObject.SetActive(true);
		Player.transform.position=new Vector3(Pos.x,Pos.y,Player.transform.position.z);
		
	}
	 
	
	void Update () {
		
		// Writes the sound and music settings to PlayerPrefs every frame, so the toggle methods do
		// not write them.
		if(IsSoundON){
			PlayerPrefs.SetInt("SoundON",0);
		}else{
			PlayerPrefs.SetInt("SoundON",1);
		}

		if(IsMusicON){
			PlayerPrefs.SetInt("MusicON",0);
		}else{
			PlayerPrefs.SetInt("MusicON",1);
		}
		
		Controller=Players[PlayerPrefs.GetInt("PlayerID")].Obj.GetComponent<PlayerMovement>();
		
		// Same rollover rules as in Start, so a session still open past midnight moves to the new
		// challenge day without restarting.
		if(PlayerPrefs.GetInt("ChallengeDateDay",-1)!=System.DateTime.Now.Day ||
			PlayerPrefs.GetInt("ChallengeDateMonth",-1)!=System.DateTime.Now.Month ||
			PlayerPrefs.GetInt("ChallengeDateYear",-1)!=System.DateTime.Now.Year){
			
			PlayerPrefs.SetInt("ChallengeDateDay",System.DateTime.Now.Day);
			PlayerPrefs.SetInt("ChallengeDateMonth",System.DateTime.Now.Month);
			PlayerPrefs.SetInt("ChallengeDateYear",System.DateTime.Now.Year);
			
			if(PlayerPrefs.GetInt("ChallengeON",1)==1){
				
				PlayerPrefs.SetInt("ChallengeDay",1);
				PlayerPrefs.SetInt("ChallengeRewardDay",1);
				PlayerPrefs.SetInt("ChallengeItems",0);
				
			}else if(PlayerPrefs.GetInt("ChallengeON",1)==0){
				
				if(PlayerPrefs.GetInt("ChallengeNextDateDay",0)==System.DateTime.Now.Day &&
				 PlayerPrefs.GetInt("ChallengeNextDateMonth",0)==System.DateTime.Now.Month &&
				 PlayerPrefs.GetInt("ChallengeNextDateYear",0)==System.DateTime.Now.Year){
					
					PlayerPrefs.SetInt("ChallengeON",1);
					PlayerPrefs.SetInt("ChallengeDay",PlayerPrefs.GetInt("ChallengeDay",1)+1);
					
					if(PlayerPrefs.GetInt("ChallengeRewardDay",1)==5){
						PlayerPrefs.SetInt("ChallengeRewardDay",1);		
					}else{
						PlayerPrefs.SetInt("ChallengeRewardDay",PlayerPrefs.GetInt("ChallengeRewardDay",1)+1);
					}
					
					PlayerPrefs.SetInt("ChallengeItems",0);
					
				}else{
					
					PlayerPrefs.SetInt("ChallengeDay",1);
					PlayerPrefs.SetInt("ChallengeRewardDay",1);
					PlayerPrefs.SetInt("ChallengeItems",0);
					PlayerPrefs.SetInt("ChallengeON",1);
					
				}
				
			}
			
		}
		
		// Counts down to local midnight. At 14:05:30 it shows 23-14=9, 59-5=54 and 59-30=29,
		// padded to "09:54:29". ChallengeON 0 means today's challenge is finished, so the text
		// points to the next one.
		if(MenuID==5){
			int Hours=23-System.DateTime.Now.Hour;
			int Mins=59-System.DateTime.Now.Minute;
			int Secs=59-System.DateTime.Now.Second;
			
			string H=Hours.ToString();
			string M=Mins.ToString();
			string S=Secs.ToString();
			
		   if(Hours<10){H="0"+Hours.ToString();}
		   if(Mins<10){M="0"+Mins.ToString();}
		   if(Secs<10){S="0"+Secs.ToString();}
		   
		   if(PlayerPrefs.GetInt("ChallengeON",1)==0){
		     ChallengeTimerText.text="Come back in: "+H+":"+M+":"+S+" for the next challenge.";
		   }else if(PlayerPrefs.GetInt("ChallengeON",1)==1){
			 ChallengeTimerText.text="Challenge ends in: "+H+":"+M+":"+S;
		   }
		   
		}
		
		// During active play, copies the controller's mission message into the notification text.
		if(Controller.IsRunning && !Controller.IsPaused && !Controller.IsLoosing && !Controller.Lost){
			
			MissionNotificationText.text=Controller.MissionMsg.text;
			
		}
		
		// Mathf.Round picks the text. A CountDown of 3.7 rounds to 4, so nothing is written yet;
		// 2.6 shows "3"; 0.4 rounds to "0" and shows "Go!!". The text is only written, never
		// hidden, here.
		if(Controller.CountDown>0f && !MainMenu){
			
			if(Mathf.Round(Controller.CountDown).ToString()=="0"){
				CountDownText.text="Go!!";
			}else if(Mathf.Round(Controller.CountDown)<=3f){
				CountDownText.text=Mathf.Round(Controller.CountDown).ToString();
			}
			
		}
		
		// Once a run is descending, paused, losing, lost or back on the menu, the consumable
		// buttons are hidden for good. They are also hidden once TimesToRevive is no longer 1,
		// which happens after the first revive doubles it. The flag is cleared so this runs only
		// once.
		if(ShowingConsPowerUPs){
			if(Controller.GoingDown ||
			   Controller.IsPaused ||
			   Controller.IsLoosing ||
			   Controller.Lost ||
			   MainMenu ||
				Level.UnSpawnablePowerUP.Length<=0 ||
				Controller.TimesToRevive!=1){
				
				ShowingConsPowerUPs=false;
				HideConsPowerUP();
			}
		}
		
	}
	
	
	//              Menus
	//                          Main Menu
	public void OpenMainMenu(){
		
		// MainMenu=true stops the countdown text in Update and takes part in hiding the consumable
		// power-up buttons.
		MenuID=1;
		MainMenu=true;
		
		if(HomeMenu){HomeMenu.gameObject.SetActive(true);}
		if(EndGameMenu){EndGameMenu.gameObject.SetActive(false);}
		if(PauseMenu){PauseMenu.gameObject.SetActive(false);}
		if(CharactersMenu){CharactersMenu.gameObject.SetActive(false);}
		if(UpgradesMenu){UpgradesMenu.gameObject.SetActive(false);}
		if(GoalsMenu){GoalsMenu.gameObject.SetActive(false);}
		if(ChallengeMenu){ChallengeMenu.gameObject.SetActive(false);}
		if(StoreMenu){StoreMenu.gameObject.SetActive(false);}
		
		RefreshMissions();
		RefreshDailyChallengeUI();
		SetMenuScore();
		
		if(BackButton){BackButton.gameObject.SetActive(false);}
	}
	
	public void Back(){
		
		// Before a run, or after a pause, Back returns to the main menu. During a run or after
		// losing it closes the overlay menus and restores the pause or end menu underneath.
		if(!Controller.IsRunning && !Controller.Lost){
			PlaySound(AudioScript.ClickSound);
			OpenMainMenu();
		}else{
			
			if(Controller.IsPaused){PauseMenu.gameObject.SetActive(true);}
			if(GoalsMenu){GoalsMenu.gameObject.SetActive(false);}
			if(ChallengeMenu){ChallengeMenu.gameObject.SetActive(false);}
			if(StoreMenu){StoreMenu.gameObject.SetActive(false);}
			
			if(Controller.Lost){OpenEndGameMenu();}
			
			BackButton.gameObject.SetActive(false);
		}
		
	}
	
	public void SetMenuScore(){
		
		if(ScoreInfo){
			ScoreInfo.gameObject.SetActive(true);
			// Shows the high score followed by the level in parentheses, e.g. "1200 (3)".
			ScoreInfo.text=string.Empty+PlayerPrefs.GetInt("HighScore",0)+" ("+PlayerPrefs.GetInt("Level",1)+")";
		}
		
		if(CoinsInfo){
			CoinsInfo.gameObject.SetActive(true);
			CoinsInfo.text=PlayerPrefs.GetInt("Coins",0).ToString();
		}
	}
	
	/// <summary>
	/// Only flips the flag and the icon; persistence happens in Update, and PlaySound checks the
	/// AudioManager's own IsSoundON, not this field.
	/// </summary>
	public void ToggleSoundEffects(){
		IsSoundON=!IsSoundON;
		
		if(!IsSoundON){
			SoundImage.sprite=SoundOFF;
		}else{
			SoundImage.sprite=SoundON;
		}
	}
	
	/// <summary>
	/// Turning music back on always restarts the menu clip on bgsound from the beginning.
	/// </summary>
	public void ToggleMusic(){
		
		IsMusicON=!IsMusicON;
		
		if(IsMusicON){
			AudioScript.bgsound.clip=AudioScript.Music;
			AudioScript.bgsound.Play();
			MusicImage.sprite=MusicON;
		}else{
			AudioScript.GetComponent<AudioSource>().Stop();
			MusicImage.sprite=MusicOFF;
		}
		
	}
	
	//              Store
	public void OpenStore(){
		// Unlike the other menu openers, the store does not refresh any data; it only switches
		// panels and shows Back.
		Debug.Log("Store");
		MenuID=6;
		
		if(HomeMenu){HomeMenu.gameObject.SetActive(false);}
		if(EndGameMenu){EndGameMenu.gameObject.SetActive(false);}
		if(PauseMenu){PauseMenu.gameObject.SetActive(false);}
		if(CharactersMenu){CharactersMenu.gameObject.SetActive(false);}
		if(StoreMenu){StoreMenu.gameObject.SetActive(true);}
		if(UpgradesMenu){UpgradesMenu.gameObject.SetActive(false);}
		if(GoalsMenu){GoalsMenu.gameObject.SetActive(false);}
		if(ChallengeMenu){ChallengeMenu.gameObject.SetActive(false);}
		if(BackButton){BackButton.gameObject.SetActive(true);}
		
		PlaySound(AudioScript.ClickSound);
		
	}
	//              Copters Menu
	public void OpenCharactersMenu(){
		
		// Calls CallMyAds after the AddDelay_ls delay, and only when that delay is positive.
		if(BmData.AddDelay_ls > 0)
        { BmData.mee.Invoke("CallMyAds",BmData.AddDelay_ls); }
		MenuID=2;
		
		if(HomeMenu){HomeMenu.gameObject.SetActive(false);}
		if(EndGameMenu){EndGameMenu.gameObject.SetActive(false);}
		if(PauseMenu){PauseMenu.gameObject.SetActive(false);}
		if(CharactersMenu){CharactersMenu.gameObject.SetActive(true);}
		if(UpgradesMenu){UpgradesMenu.gameObject.SetActive(false);}
		if(GoalsMenu){GoalsMenu.gameObject.SetActive(false);}
		if(ChallengeMenu){ChallengeMenu.gameObject.SetActive(false);}
		if(StoreMenu){StoreMenu.gameObject.SetActive(false);}
		
		// Browsing always starts at the first character, not at the equipped one.
		PlayerID=0;
		RefreshCharacterInfo();
		
		if(BackButton){BackButton.gameObject.SetActive(true);}

			PlaySound(AudioScript.ClickSound);
	}
	
	/// <summary>
	/// Shows the browsed character (PlayerID, not the equipped one). UpgradeCopter needs at least
	/// five entries and one for every index the arrows can reach. The button shows the price when
	/// the character is locked, "Equipped" when it is the saved PlayerID, and otherwise "Equip".
	/// LoadPlayers then re-syncs the visible character and background with the saved choice.
	/// </summary>
	public void RefreshCharacterInfo(){
		
		CharacterDescription.text=Players[PlayerID].Description;
		
		UpgradeCopter[0].SetActive(false);
		UpgradeCopter[1].SetActive(false);
		UpgradeCopter[2].SetActive(false);
		UpgradeCopter[3].SetActive(false);
		UpgradeCopter[4].SetActive(false);

		UpgradeCopter[PlayerID].SetActive(true);

		
		if(Players[PlayerID].Unlocked==false){
			
			BuyCharacterButtonText.text=Players[PlayerID].Price.ToString();
			
		}else{
			
			if(PlayerID==PlayerPrefs.GetInt("PlayerID",0)){
				
				BuyCharacterButtonText.text="Equipped";
				
			}else{
				
				BuyCharacterButtonText.text="Equip";
				
			}
			
		}
		
		LoadPlayers();
	}
	
	/// <summary>
	/// Handles the shop button for the browsed character. A locked character is bought and equipped
	/// when the coins cover its price. Without enough coins, purchase item 2 is opened and the
	/// error sound plays. An unlocked character that is not equipped is equipped for free.
	/// </summary>
	public void PurchaseCharacter(){
		
		if(Players[PlayerID].Unlocked==false){
			if(PlayerPrefs.GetInt("Coins",0)>=Players[PlayerID].Price){
				
				Players[PlayerID].Unlocked=true;
				PlayerPrefs.SetInt("PlayerUnlocked"+PlayerID,1);
				
				// The saved PlayerID changes before RefreshCharacterInfo, so the button reads
				// "Equipped" and LoadPlayers activates the new character.
				PlayerPrefs.SetInt("PlayerID",PlayerID);
				PlaySound(AudioScript.UpgradeSound);
				PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins",0)-Players[PlayerID].Price);
				SetMenuScore();
				RefreshCharacterInfo();
				
			}else{
				// OPEN IN APP PURCHASE FOR UNLOCK ALL COPTERS
				Purchaser.mee.BuyConsumableItem(2);
				
				PlaySound(AudioScript.ErrorSound);
			}
		}else{
			
			if(PlayerID!=PlayerPrefs.GetInt("PlayerID",0)){
				
				PlayerPrefs.SetInt("PlayerID",PlayerID);
				PlaySound(AudioScript.UpgradeSound);
				RefreshCharacterInfo();
				
			}
			
		}
		
	}

	
	/// <summary>
	/// Moves left through the characters, stopping at 0; pressing at the end plays the error sound
	/// instead.
	/// </summary>
	public void CharactersNavigateLeft(){
		
		if(PlayerID>0){
			
			PlayerID--;
			PlaySound(AudioScript.ClickSound);
			RefreshCharacterInfo();
			
		}else{
			PlaySound(AudioScript.ErrorSound);
		}
		
	}
	
	public void CharactersNavigateRight(){
		
		// Moves right through the characters, stopping at Players.Length-1.
		if(PlayerID<Players.Length-1){
			
			PlayerID++;
			PlaySound(AudioScript.ClickSound);
			RefreshCharacterInfo();
			
		}else{
			PlaySound(AudioScript.ErrorSound);
		}
		
	}

	//                  Upgrades Menu
	public void OpenUpgradesMenu(){
		
		// Same conditional CallMyAds call as the other menu openers.
		if(BmData.AddDelay_ls > 0)
        { BmData.mee.Invoke("CallMyAds",BmData.AddDelay_ls); }
		
		MenuID=3;
		
		if(HomeMenu){HomeMenu.gameObject.SetActive(false);}
		if(EndGameMenu){EndGameMenu.gameObject.SetActive(false);}
		if(PauseMenu){PauseMenu.gameObject.SetActive(false);}
		if(CharactersMenu){CharactersMenu.gameObject.SetActive(false);}
		if(UpgradesMenu){UpgradesMenu.gameObject.SetActive(true);}
		if(GoalsMenu){GoalsMenu.gameObject.SetActive(false);}
		if(ChallengeMenu){ChallengeMenu.gameObject.SetActive(false);}
		if(StoreMenu){StoreMenu.gameObject.SetActive(false);}
		
		RefreshUpgradesInfo();
		
		if(BackButton){BackButton.gameObject.SetActive(true);}
		
			PlaySound(AudioScript.ClickSound);
	}
	
	public void SetUpgradeButtons(){
		
		for(int i=0;i<Level.PowerUP.Length;i++){
			// ID is copied inside the loop so that each lambda keeps its own index. Capturing i
			// directly would give every button the value i has after the loop ends, Length.
			int ID=i;
			
			if(Level.PowerUP[i].UpgradeButton){
               Level.PowerUP[i].UpgradeButton.onClick.AddListener(() => 
               {
                                                                    UpgradePowerUP(ID); 
                                                                                        });
			}
			
		}
		
		RefreshUpgradesInfo();
	}
	
	/// <summary>
	/// Builds the label and price for each power-up. The duration is "whole run" for LastAllGame,
	/// and otherwise the saved Name+"Time" seconds, defaulting to DefaultTime. Spawnable power-ups
	/// show level/max and a price of current level × base Price; consumables show the amount owned
	/// and a fixed Price.
	/// </summary>
	public void RefreshUpgradesInfo(){
		
		string Duration="( )";
		
			
			for(int i=0;i<Level.PowerUP.Length;i++){
				
				int Price;
				
				if(Level.PowerUP[i].LastAllGame){
					
					Duration=" (whole run)";
					
				}else{
					
					Duration=" ("+PlayerPrefs.GetInt(Level.PowerUP[i].Name+"Time",
												 Level.PowerUP[i].DefaultTime)
							   +" seconds)";
					
				}
				
				Level.PowerUP[i].MenuImage.sprite=Level.PowerUP[i].Icon;
				Level.PowerUP[i].UpgradeText.text=Level.PowerUP[i].Name+
												  "(upgrade: "+PlayerPrefs.GetInt(Level.PowerUP[i].Name+"Level",1)+"/"+
                                                                Level.PowerUP[i].MaxLevel.ToString()+"): "+
                                                                Level.PowerUP[i].Description+Duration;
				
				if(Level.PowerUP[i].SpawnInGame){
					
					Level.PowerUP[i].UpgradeText.text=Level.PowerUP[i].Name+
													  "(upgrade: "+PlayerPrefs.GetInt(Level.PowerUP[i].Name+"Level",1)+"/"+
													  Level.PowerUP[i].MaxLevel.ToString()+"): "+
													  Level.PowerUP[i].Description+Duration;
					
					// Example: level 2 of 5 with Price 50 costs 100; at level 5 the button reads
					// "Full!".
					if(PlayerPrefs.GetInt(Level.PowerUP[i].Name+"Level",1)<Level.PowerUP[i].MaxLevel){
					
						Price=PlayerPrefs.GetInt(Level.PowerUP[i].Name+"Level",1)*Level.PowerUP[i].Price;
						Level.PowerUP[i].UpgradeButtonText.text=Price.ToString();
						
					}else{
						Level.PowerUP[i].UpgradeButtonText.text="Full!";
					}
					
				}else{
					
					Level.PowerUP[i].UpgradeText.text=Level.PowerUP[i].Name+
													  "(single use: "+PlayerPrefs.GetInt(Level.PowerUP[i].Name+"Amount",0)+"): "+
													  Level.PowerUP[i].Description+Duration;
													  
					Price=Level.PowerUP[i].Price;
					Level.PowerUP[i].UpgradeButtonText.text=Price.ToString();
					
				}
				
			}
		
	}
	
	/// <summary>
	/// Spends coins on power-up ID. A spawnable power-up below MaxLevel gains one level and
	/// TimeToAdd seconds of duration. A consumable adds one to the stored Amount. Each path checks
	/// the coin balance before writing anything, and at max level the click does nothing, without a
	/// sound.
	/// </summary>
	public void UpgradePowerUP(int ID){
		
		int Price;
		
		if(Level.PowerUP[ID].SpawnInGame){
			
			if(PlayerPrefs.GetInt(Level.PowerUP[ID].Name+"Level",1)<Level.PowerUP[ID].MaxLevel){
		
				Price=PlayerPrefs.GetInt(Level.PowerUP[ID].Name+"Level",1)*Level.PowerUP[ID].Price;
				if(PlayerPrefs.GetInt("Coins",0)>=Price){
					
					// The level and duration keys are both derived from the power-up's Name, so
					// renaming a power-up abandons its saved progress.
					PlayerPrefs.SetInt(Level.PowerUP[ID].Name+"Level",PlayerPrefs.GetInt(Level.PowerUP[ID].Name+"Level",1)+1);
					PlayerPrefs.SetInt(Level.PowerUP[ID].Name+"Time",PlayerPrefs.GetInt(Level.PowerUP[ID].Name+"Time",
																					Level.PowerUP[ID].DefaultTime)+Level.PowerUP[ID].TimeToAdd);
					
					PlaySound(AudioScript.UpgradeSound);
					
					PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins",0)-Price);
					SetMenuScore();
					
					RefreshUpgradesInfo();
					
				}else{
					
					PlaySound(AudioScript.ErrorSound);
					
				}
				
			}
			
		}else{
			
			// Consumables have no level cap, so they can be bought any number of times while coins
			// last.
			Price=Level.PowerUP[ID].Price;
			if(PlayerPrefs.GetInt("Coins",0)>=Price){
					
					PlayerPrefs.SetInt(Level.PowerUP[ID].Name+"Amount",PlayerPrefs.GetInt(Level.PowerUP[ID].Name+"Amount",0)+1);
					
					PlaySound(AudioScript.UpgradeSound);
					
					PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins",0)-Price);
					SetMenuScore();
					
					RefreshUpgradesInfo();
					
			}else{
					
					PlaySound(AudioScript.ErrorSound);
					
			}
			
		}
		
	}
	
	//              Missions Menu
	public void OpenGoalsMenu(){
		
		// Same conditional CallMyAds call as the other menu openers.
		if(BmData.AddDelay_ls > 0)
        { BmData.mee.Invoke("CallMyAds",BmData.AddDelay_ls); }
		
		MenuID=4;
		
		if(HomeMenu){HomeMenu.gameObject.SetActive(false);}
		if(EndGameMenu){EndGameMenu.gameObject.SetActive(false);}
		if(PauseMenu){PauseMenu.gameObject.SetActive(false);}
		if(CharactersMenu){CharactersMenu.gameObject.SetActive(false);}
		if(UpgradesMenu){UpgradesMenu.gameObject.SetActive(false);}
		if(GoalsMenu){GoalsMenu.gameObject.SetActive(true);}
		if(ChallengeMenu){ChallengeMenu.gameObject.SetActive(false);}
		if(StoreMenu){StoreMenu.gameObject.SetActive(false);}
		
		RefreshMissions();
		
		if(BackButton){BackButton.gameObject.SetActive(true);}
		
			PlaySound(AudioScript.ClickSound);
	}
	
	public void SetMissionsButtons(){
		for(int i=0;i<3;i++){
			// The per-iteration copy of the index keeps each goal button bound to its own goal.
			int ID=i;
			if(MissionUI[i].MissionButton){
               MissionUI[i].MissionButton.onClick.AddListener(() => 
               {
                                                                    UnlockMission(ID); 
                                                                                        });
			}
		}
	}
	/// <summary>
	/// Redraws the three goals of the current mission and, when all of them are done, completes the
	/// mission. Each goal's description is chosen by whichever goal fields are non-zero, checked in
	/// a fixed order, and a later match overwrites an earlier one. Unfinished total-type goals also
	/// show their progress counters.
	/// </summary>
	public void RefreshMissions(){
		
		if(LevelInfo){
			LevelInfo.text="Level: "+PlayerPrefs.GetInt("Level",1);
		}
		
		bool AllUnlocked=true;
		
			for(int i=0;i<3;i++){
				
				if(Manager.Missions[Manager.MissionID].Goal[i].Unlocked==true){
					
					MissionUI[i].MissionButtonText.text="Done";
				
				}else{
					
					AllUnlocked=false;
					MissionUI[i].MissionButtonText.text=Manager.MissionUnlockPrice.ToString();
					
				}
				
				// Unfinished goals append counters from PlayerPrefs, e.g. "Score a total of 5000
				// points: 1200/5000".
				if(Manager.Missions[Manager.MissionID].Goal[i].Unlocked==false){
					
					if(Manager.Missions[Manager.MissionID].Goal[i].OneDistance!=0){
						MissionUI[i].MissionDescription.text="Score "+Manager.Missions[Manager.MissionID].Goal[i].OneDistance+" points in one game.";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].TotalDistance!=0){
						MissionUI[i].MissionDescription.text="Score a total of "+Manager.Missions[Manager.MissionID].Goal[i].TotalDistance+
												  " points: "+PlayerPrefs.GetInt("MissionTotalDistance",0)+"/"+
												  Manager.Missions[Manager.MissionID].Goal[i].TotalDistance;
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].OneCoins!=0){
						MissionUI[i].MissionDescription.text="Collect "+Manager.Missions[Manager.MissionID].Goal[i].OneCoins+" stars in one game.";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].TotalCoins!=0){
						MissionUI[i].MissionDescription.text="Collect a total of "+Manager.Missions[Manager.MissionID].Goal[i].TotalCoins+
												  " stars: "+PlayerPrefs.GetInt("MissionTotalCoins",0)+"/"+
												  Manager.Missions[Manager.MissionID].Goal[i].TotalCoins;
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].OnePowerUPs!=0){
						MissionUI[i].MissionDescription.text="Use "+Manager.Missions[Manager.MissionID].Goal[i].OnePowerUPs+" Power-UPs in one game.";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].TotalPowerUPs!=0){
						MissionUI[i].MissionDescription.text="Use a total of "+Manager.Missions[Manager.MissionID].Goal[i].TotalPowerUPs+
												  " Power-UPs: "+PlayerPrefs.GetInt("MissionTotalPowerUPs",0)+"/"+
												  Manager.Missions[Manager.MissionID].Goal[i].TotalPowerUPs;
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].UsePowerUP!=0){
						MissionUI[i].MissionDescription.text="Use the "+Manager.Missions[Manager.MissionID].Goal[i].PowerUPName+
												  " power-up "+Manager.Missions[Manager.MissionID].Goal[i].UsePowerUP+
												  " time(s): "+PlayerPrefs.GetInt("MissionUse"+Manager.Missions[Manager.MissionID].Goal[i].PowerUPName,0)+"/"+
                                                  Manager.Missions[Manager.MissionID].Goal[i].UsePowerUP;
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].BlankScore!=0){
						MissionUI[i].MissionDescription.text="Score "+Manager.Missions[Manager.MissionID].Goal[i].BlankScore+
												  " points without collecting stars: "+PlayerPrefs.GetInt("MissionBlankScore",0)+"/"+
												  Manager.Missions[Manager.MissionID].Goal[i].BlankScore;
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].PlayGames!=0){
						MissionUI[i].MissionDescription.text="Play a total of "+Manager.Missions[Manager.MissionID].Goal[i].PlayGames+
												  " games: "+PlayerPrefs.GetInt("MissionPlayGames",0)+"/"+
												  Manager.Missions[Manager.MissionID].Goal[i].PlayGames;
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].BeatScore!=0){
						MissionUI[i].MissionDescription.text="Beat your own best score: "+PlayerPrefs.GetInt("HighScore",0);
					}
					
				}else if(Manager.Missions[Manager.MissionID].Goal[i].Unlocked==true){
					
					if(Manager.Missions[Manager.MissionID].Goal[i].OneDistance!=0){
						MissionUI[i].MissionDescription.text="Score "+Manager.Missions[Manager.MissionID].Goal[i].OneDistance+" points in one game.";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].TotalDistance!=0){
						MissionUI[i].MissionDescription.text="Score a total of "+Manager.Missions[Manager.MissionID].Goal[i].TotalDistance+
												  " points.";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].OneCoins!=0){
						MissionUI[i].MissionDescription.text="Collect "+Manager.Missions[Manager.MissionID].Goal[i].OneCoins+" stars in one game.";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].TotalCoins!=0){
						MissionUI[i].MissionDescription.text="Collect a total of "+Manager.Missions[Manager.MissionID].Goal[i].TotalCoins+
												  " stars.";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].OnePowerUPs!=0){
						MissionUI[i].MissionDescription.text="Use "+Manager.Missions[Manager.MissionID].Goal[i].OnePowerUPs+" Power-UPs in one game.";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].TotalPowerUPs!=0){
						MissionUI[i].MissionDescription.text="Use a total of "+Manager.Missions[Manager.MissionID].Goal[i].TotalPowerUPs+
												  " Power-UPs.";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].UsePowerUP!=0){
						MissionUI[i].MissionDescription.text="Use the "+Manager.Missions[Manager.MissionID].Goal[i].PowerUPName+
												  " power-up "+Manager.Missions[Manager.MissionID].Goal[i].UsePowerUP+
												  " time(s).";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].BlankScore!=0){
						MissionUI[i].MissionDescription.text="Score "+Manager.Missions[Manager.MissionID].Goal[i].BlankScore+
												  " points without collecting stars.";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].PlayGames!=0){
						MissionUI[i].MissionDescription.text="Play a total of "+Manager.Missions[Manager.MissionID].Goal[i].PlayGames+
												  " games.";
					}
					
					if(Manager.Missions[Manager.MissionID].Goal[i].BeatScore!=0){
						MissionUI[i].MissionDescription.text="Beat your own best score.";
					}
					
				}
				
			}
		
		// Mission completion. It persists the unlock, raises the level, clears the shared progress
		// counters, moves to the first mission not yet unlocked, pays MissionsReward and raises
		// LevelUPMsg. The coin label is refreshed only outside a run.
		if(AllUnlocked){
			
			Manager.Missions[Manager.MissionID].Unlocked=true;
			PlayerPrefs.SetInt("MissionUnlocked"+Manager.MissionID,1);
			
			PlayerPrefs.SetInt("Level",PlayerPrefs.GetInt("Level",1)+1);
			PlayerPrefs.SetInt("MissionTotalDistance",0);
			PlayerPrefs.SetInt("MissionTotalCoins",0);
			PlayerPrefs.SetInt("MissionTotalPowerUPs",0);
			
			Level.ResetPowerUPMissions();
			
			PlayerPrefs.SetInt("MissionBlankScore",0);
			PlayerPrefs.SetInt("MissionPlayGames",0);
			
			// The scan keeps the first mission not yet unlocked. If every mission is unlocked,
			// MissionID keeps its old value until UnlockMissions runs below.
			bool Done=false;
			for(int i=0;i<Manager.Missions.Length;i++){
				
				if(Manager.Missions[i].Unlocked==false && Done==false){
					
					Manager.MissionID=i;
					Done=true;
					
				}
				
			}
			
			PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins",0)+Manager.MissionsReward);
			
			if(!Controller.IsRunning){SetMenuScore();}
			
			LevelUPMsg=true;
			
			// When the last mission in the list is done, MissionStage goes up and the manager
			// reloads its missions. Both branches then call this method again to draw the new
			// mission, which also completes it at once if its goals already count as unlocked.
			if(Manager.Missions[Manager.Missions.Length-1].Unlocked==true){
				
				PlayerPrefs.SetInt("MissionStage",PlayerPrefs.GetInt("MissionStage",1)+1);
				Manager.UnlockMissions();
				
				RefreshMissions();
				
			}else{
				
				RefreshMissions();
				
			}
			
			AllUnlocked=false;
			
		}
		
	}
	
	/// <summary>
	/// Buys goal ID of the current mission for MissionUnlockPrice coins. A goal that is already
	/// done, or a lack of coins, gives only the error sound.
	/// </summary>
	public void UnlockMission(int ID){
		
		if(PlayerPrefs.GetInt("Coins",0)>=Manager.MissionUnlockPrice && Manager.Missions[Manager.MissionID].Goal[ID].Unlocked==false){
			
			Manager.Missions[Manager.MissionID].Goal[ID].Unlocked=true;
			
			// Skipped goals with a running total have their counter set to the target, so the
			// progress display reads full, e.g. 5000/5000.
			if(Manager.Missions[Manager.MissionID].Goal[ID].TotalDistance!=0){
				PlayerPrefs.SetInt("MissionTotalDistance",Manager.Missions[Manager.MissionID].Goal[ID].TotalDistance);
			}
			
			if(Manager.Missions[Manager.MissionID].Goal[ID].TotalCoins!=0){
				PlayerPrefs.SetInt("MissionTotalCoins",Manager.Missions[Manager.MissionID].Goal[ID].TotalCoins);
			}
			
			if(Manager.Missions[Manager.MissionID].Goal[ID].TotalPowerUPs!=0){
				PlayerPrefs.SetInt("MissionTotalPowerUPs",Manager.Missions[Manager.MissionID].Goal[ID].TotalPowerUPs);
			}
			
			if(Manager.Missions[Manager.MissionID].Goal[ID].UsePowerUP!=0){
				PlayerPrefs.SetInt("MissionUse"+Manager.Missions[Manager.MissionID].Goal[ID].PowerUPName,Manager.Missions[Manager.MissionID].Goal[ID].UsePowerUP);
			}
			
			if(Manager.Missions[Manager.MissionID].Goal[ID].BlankScore!=0){
				PlayerPrefs.SetInt("MissionBlankScore",Manager.Missions[Manager.MissionID].Goal[ID].BlankScore);
			}
			
			if(Manager.Missions[Manager.MissionID].Goal[ID].PlayGames!=0){
				PlayerPrefs.SetInt("MissionPlayGames",Manager.Missions[Manager.MissionID].Goal[ID].PlayGames);
			}
			
			// The persisted flag key combines the one-based goal number and the mission index:
			// goal 0 of mission 4 is "Mission1Goal4".
			PlayerPrefs.SetInt("Mission"+(ID+1)+"Goal"+Manager.MissionID,1);
			PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins",0)-Manager.MissionUnlockPrice);
			if(!Controller.IsRunning){SetMenuScore();}
			PlaySound(AudioScript.ClickSound);
			RefreshMissions();
			
		}else{
			
			PlaySound(AudioScript.ErrorSound);
			
		}
		
	}
	
	//              Daily Challenge Menu
	public void OpenDailyChallengeMenu(){
		
		// MenuID 5 turns on the per-frame countdown text in Update.
		MenuID=5;
		
		if(HomeMenu){HomeMenu.gameObject.SetActive(false);}
		if(EndGameMenu){EndGameMenu.gameObject.SetActive(false);}
		if(PauseMenu){PauseMenu.gameObject.SetActive(false);}
		if(CharactersMenu){CharactersMenu.gameObject.SetActive(false);}
		if(UpgradesMenu){UpgradesMenu.gameObject.SetActive(false);}
		if(GoalsMenu){GoalsMenu.gameObject.SetActive(false);}
		if(ChallengeMenu){ChallengeMenu.gameObject.SetActive(true);}
		if(StoreMenu){StoreMenu.gameObject.SetActive(false);}
		
		RefreshDailyChallengeUI();
		
		if(BackButton){BackButton.gameObject.SetActive(true);}
		
			PlaySound(AudioScript.ClickSound);
	}
	
	/// <summary>
	/// Shows the day number and items found out of 3. Found items are drawn fully opaque and the
	/// rest at half alpha; with 2 items the first two are opaque. A count above 3 still says all
	/// were found, but none of the alpha branches match, so the icons keep their previous colours.
	/// </summary>
	public void RefreshDailyChallengeUI(){
		
		string ItemsMsg;
		
		if(PlayerPrefs.GetInt("ChallengeItems",0)>=3){
		  ItemsMsg=" - All daily items found!";
		}else{
			ItemsMsg=" - Collect daily items!";
		}
		
		ChallengeStatusText.text="Day "+PlayerPrefs.GetInt("ChallengeDay",1)+": "+PlayerPrefs.GetInt("ChallengeItems",0)+"/3"+ItemsMsg;
		
		if(PlayerPrefs.GetInt("ChallengeItems",0)==0){
		  ChallengeItem1UI.color=new Color(ChallengeItem1UI.color.r,ChallengeItem1UI.color.g,ChallengeItem1UI.color.b,0.5f);
		  ChallengeItem2UI.color=new Color(ChallengeItem2UI.color.r,ChallengeItem2UI.color.g,ChallengeItem2UI.color.b,0.5f);
		  ChallengeItem3UI.color=new Color(ChallengeItem3UI.color.r,ChallengeItem3UI.color.g,ChallengeItem3UI.color.b,0.5f);
		}
		
		if(PlayerPrefs.GetInt("ChallengeItems",0)==1){
		  ChallengeItem1UI.color=new Color(ChallengeItem1UI.color.r,ChallengeItem1UI.color.g,ChallengeItem1UI.color.b,1f);
		  ChallengeItem2UI.color=new Color(ChallengeItem2UI.color.r,ChallengeItem2UI.color.g,ChallengeItem2UI.color.b,0.5f);
		  ChallengeItem3UI.color=new Color(ChallengeItem3UI.color.r,ChallengeItem3UI.color.g,ChallengeItem3UI.color.b,0.5f);
		}
		
		if(PlayerPrefs.GetInt("ChallengeItems",0)==2){
		  ChallengeItem1UI.color=new Color(ChallengeItem1UI.color.r,ChallengeItem1UI.color.g,ChallengeItem1UI.color.b,1f);
		  ChallengeItem2UI.color=new Color(ChallengeItem2UI.color.r,ChallengeItem2UI.color.g,ChallengeItem2UI.color.b,1f);
		  ChallengeItem3UI.color=new Color(ChallengeItem3UI.color.r,ChallengeItem3UI.color.g,ChallengeItem3UI.color.b,0.5f);
		}
		
		if(PlayerPrefs.GetInt("ChallengeItems",0)==3){
		  ChallengeItem1UI.color=new Color(ChallengeItem1UI.color.r,ChallengeItem1UI.color.g,ChallengeItem1UI.color.b,1f);
		  ChallengeItem2UI.color=new Color(ChallengeItem2UI.color.r,ChallengeItem2UI.color.g,ChallengeItem2UI.color.b,1f);
		  ChallengeItem3UI.color=new Color(ChallengeItem3UI.color.r,ChallengeItem3UI.color.g,ChallengeItem3UI.color.b,1f);
		}
		
	}
	
	public void Play(){
        
		
		// When the equipped character is locked, the run does not start, and purchase item 2 is
		// opened instead.
		if(!Players[PlayerPrefs.GetInt("PlayerID",0)].Unlocked){
			MyToast.mee.MyShowToastMethod("Locked!, Unlock All Copters");
			Purchaser.mee.BuyConsumableItem(2);
			return; }
			
		
		// Locked characters are rejected before anything changes, so a refused Play leaves the
		// menus as they were.
		Level.LoadCharacter();
		
		// The run begins with the countdown; the controller is expected to start moving once
		// CountDown runs out.
		Controller.CountDown=CountDownTimer;
		CountDownText.gameObject.SetActive(true);
		if(AudioScript.CountDownSound){PlaySound(AudioScript.CountDownSound);}
        if(AudioScript.IsSoundON){AudioScript.GamePlayMusic();}
		
		MainMenu=false;
		MenuID=0;
		
		if(HomeMenu){HomeMenu.gameObject.SetActive(false);}
		if(EndGameMenu){EndGameMenu.gameObject.SetActive(false);}
		if(PauseMenu){PauseMenu.gameObject.SetActive(false);}
		if(CharactersMenu){CharactersMenu.gameObject.SetActive(false);}
		if(UpgradesMenu){UpgradesMenu.gameObject.SetActive(false);}
		if(GoalsMenu){GoalsMenu.gameObject.SetActive(false);}
		if(ChallengeMenu){ChallengeMenu.gameObject.SetActive(false);}
		if(StoreMenu){StoreMenu.gameObject.SetActive(false);}
		if(PauseButton){PauseButton.gameObject.SetActive(false);}
		// Score and coin texts are reset to 0 and hidden until OpenGameMenu shows the in-run HUD
		// again.
		CoinsInfo.text="0";
		ScoreInfo.text="0";
		CoinsInfo.gameObject.SetActive(false);
		ScoreInfo.gameObject.SetActive(false);
		BackButton.gameObject.SetActive(false);
		SoundImage.transform.parent.gameObject.SetActive(false);
		MusicImage.transform.parent.gameObject.SetActive(false);
		
		// Same button reset as the AutoPlay path in Start.
		for(int i=0;i<Level.UnSpawnablePowerUP.Length;i++){
			Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonY=Screen.height+Size;
			Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonTimer=Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonDisplayTime;
		}
		
		Controller.enabled=true;
		
		ShowingConsPowerUPs=false;
		LoadConsPowerUPs();
		StartGame();
		
	}
	
	//              Power-UPs
	public void LoadConsPowerUPs(){
		
		// Shows a button for each consumable the player owns and has not yet used in this run.
		// Slot i belongs to UnSpawnablePowerUP[i], and the closure copy ID keeps that slot index
		// for UseConsPowerUP.
		for(int i=0;i<Level.UnSpawnablePowerUP.Length;i++){
			
			int PowerUPID=Level.UnSpawnablePowerUP[i];
			
			if(PlayerPrefs.GetInt(Level.PowerUP[PowerUPID].Name+"Amount",0)>0 && !Level.PowerUP[PowerUPID].Used){
				
				int ID=i;
				
				if(ConsPowerUPsUI[i].ConsPowerUPButton){
					ConsPowerUPsUI[i].ConsPowerUPButton.gameObject.SetActive(true);
					ConsPowerUPsUI[i].ConsPowerUPImage.sprite=Level.PowerUP[PowerUPID].Icon;
					ConsPowerUPsUI[i].ConsPowerUPButton.onClick.AddListener(() => {
                  UseConsPowerUP(ID); });
				}
				
				// The flag is set even when the slot has no button assigned, so Update may later
				// run HideConsPowerUP with nothing to hide.
				ShowingConsPowerUPs=true;
				
			}
			
		}
		
	}
	
	/// <summary>
	/// ID is a slot index, mapped back to the power-up through UnSpawnablePowerUP. Using one
	/// increments the mission and lifetime counters, removes one from the stored Amount, enables
	/// the power-up, and hides the button.
	/// </summary>
	public void UseConsPowerUP(int ID){
		
		int PowerUPID=Level.UnSpawnablePowerUP[ID];
		
		PlayerPrefs.SetInt("MissionTotalPowerUPs",PlayerPrefs.GetInt("MissionTotalPowerUPs",0)+1);
		PlayerPrefs.SetInt("TotalPowerUPs",PlayerPrefs.GetInt("TotalPowerUPs",0)+1);
		
		PlayerPrefs.SetInt("MissionUse"+Level.PowerUP[PowerUPID].Name,
						   PlayerPrefs.GetInt("MissionUse"+Level.PowerUP[PowerUPID].Name,0)+1);
		
		PlayerPrefs.SetInt(Level.PowerUP[PowerUPID].Name+"Amount",
				   PlayerPrefs.GetInt(Level.PowerUP[PowerUPID].Name+"Amount",0)-1);
		
		Level.EnablePowerUP(PowerUPID);
		// Used keeps LoadConsPowerUPs from offering this power-up again while the flag stays set.
		Level.PowerUP[PowerUPID].Used=true;
		
		PlaySound(AudioScript.PowerUPSound);
		
		ConsPowerUPsUI[ID].ConsPowerUPButton.gameObject.SetActive(false);
		
	}
	
	/// <summary>
	/// Hides every consumable slot button that has one assigned.
	/// </summary>
	public void HideConsPowerUP(){
		for(int i=0;i<ConsPowerUPsUI.Length;i++){
			if(ConsPowerUPsUI[i].ConsPowerUPButton){
				ConsPowerUPsUI[i].ConsPowerUPButton.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Shows the in-run HUD: pause button, coins and score.
	/// </summary>
	public void OpenGameMenu(){ 
		
		if(PauseButton){PauseButton.gameObject.SetActive(true); }
		CoinsInfo.gameObject.SetActive(true);
		ScoreInfo.gameObject.SetActive(true);
		
		
		
	}
	
	/// <summary>
	/// Shows the revive offer and hides the HUD. The displayed price uses the same formula that
	/// Revive charges, TimesToRevive × RevivePrice.
	/// </summary>
	public void OpenLoosingMenu(){
		
		if(LoosingMenu){LoosingMenu.gameObject.SetActive(true);}
		if(PauseButton){PauseButton.gameObject.SetActive(false);}
		CoinsInfo.gameObject.SetActive(false);
		ScoreInfo.gameObject.SetActive(false);
		
		int Price=Controller.TimesToRevive*RevivePrice;
		if(ReviveInfo){
			ReviveInfo.text=Price.ToString();
		}
		
		if(MissionNotification){MissionNotification.gameObject.SetActive(false);}
		
	}
	
	/// <summary>
	/// Works only while the controller is in the losing state. With enough coins it brings the
	/// character back on screen and clears the obstacles. It then restarts a short countdown of
	/// ReviveCountDownTimer seconds and charges the price. Without enough coins it shows a message
	/// and opens purchase item 0 half a second later.
	/// </summary>
	public void Revive(){
		
		if(Controller.IsLoosing){
			
			int Price=Controller.TimesToRevive*RevivePrice;
			if(PlayerPrefs.GetInt("Coins",0)>=Price){
				
				// In RunAndJump mode the body is made non-kinematic again so physics moves the
				// character; the other control modes skip this.
				if(Controller.GameControl==PlayerMovement.GameControls.RunAndJump){
					Controller.gameObject.GetComponent<Rigidbody2D>().isKinematic=false; 
				}
				
				Controller.Reviving=true;
				
				if(Controller.Animate){
			   Controller.animator.SetBool("Dead",false);
			   Controller.animator.SetBool("Idle",true);
			   Controller.animator.SetBool("GoingUP",false);
		       Controller.animator.SetBool("GoingDown",false);
			   }
			   
			   Controller.GetComponent<Collider2D>().isTrigger=false;
			   Controller.gameObject.GetComponent<SpriteRenderer>().enabled=true;
			   
			   // New obstacles start one WaveSpace ahead of the camera, giving the revived
			   // character clear space.
			   Level.LastX=Camera.main.transform.position.x+Level.WaveSpace;
			   Controller.DestroyObstacles();
			   
			   Controller.IsLoosing=false;
			   Controller.IsRunning=false;
			   Controller.CountDown=ReviveCountDownTimer;
			   
			   PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins",0)-Price);
			   
			   // Doubles the next revive price: 100 for the first revive, 200 for the second, 400
			   // for the third.
			   Controller.TimesToRevive=Controller.TimesToRevive*2;
			   
			   if(LoosingMenu){LoosingMenu.gameObject.SetActive(false);}
				
			}else{
				// OPEN IN APP PURCHASE FOR BUY COINS
			 	   MyToast.mee.MyShowToastMethod("No Enough coins,Buy Some coins..!"); 
				// Invoke finds the method by its string name, so renaming openPurchasee breaks
				// this call without any compile error.
				Invoke("openPurchasee",0.5f);
				
			}
				
		}
		
	}
	
	
	/// <summary>
	/// Opens purchase item 0; it runs from the delayed Invoke in Revive.
	/// </summary>
	private void openPurchasee()
	{
		
		Purchaser.mee.BuyConsumableItem(0);
	}
	
	/// <summary>
	/// Ends the run after the player declines to revive. It stores a new high score, plays a
	/// celebration or an obstacle sound, sets the lost state, clears the blank-score counter,
	/// flushes PlayerPrefs to disk and opens the end screen.
	/// </summary>
	public void SkipRevive(){
		
		if(Controller.IsLoosing){
			
			Controller.DestroyObstacles();
			
			if(PlayerPrefs.GetInt("HighScore",0)<Controller.Score){
			   PlayerPrefs.SetInt("HighScore",Controller.Score);
				
				Controller.NewHighScore=true;
				Controller.AnnounceScore=true;
			}
			
			// The high-score sound plays for a new high score, a level-up or a finished challenge,
			// and only if that clip is assigned; otherwise the obstacle sound plays.
			if(Controller.NewHighScore || Controller.LevelingUP || Controller.ChallengeFinished){
				if(AudioScript.HighScoreSound){PlaySound(AudioScript.HighScoreSound);}
			}else{
				PlaySound(AudioScript.ObstacleSound);
			}
			
			// A LoosingCountDown of -1 stops the countdown on the losing screen.
			Controller.LoosingCountDown=-1f;
			Controller.IsLoosing=false;
			Controller.IsRunning=false;
			 
			Controller.Lost=true;
			
			MenuID=1;
			
			// MissionBlankScore is per run, so it is cleared when the run ends.
			PlayerPrefs.SetInt("MissionBlankScore",0);
			
			// Save flushes PlayerPrefs to disk here, so the run's results survive if the app is
			// closed on the end screen.
			PlayerPrefs.Save();
			
			OpenEndGameMenu();
			
		}
		
	}
	
	/// <summary>
	/// Calls CallMyAds after AddDelay, then shows the end screen with refreshed missions, challenge
	/// and score. Because RefreshMissions runs here, a mission finished during the run is completed
	/// at this point.
	/// </summary>
	public void OpenEndGameMenu(){
		// Ads Call
		BmData.mee.Invoke("CallMyAds",BmData.AddDelay);
		if(MissionNotification){MissionNotification.gameObject.SetActive(false);}
		if(LoosingMenu){LoosingMenu.gameObject.SetActive(false);}
		if(PauseButton){PauseButton.gameObject.SetActive(false);}
		if(EndGameMenu){EndGameMenu.gameObject.SetActive(true);}
		CoinsInfo.gameObject.SetActive(true);
		ScoreInfo.gameObject.SetActive(true);
		SoundImage.transform.parent.gameObject.SetActive(true);
		MusicImage.transform.parent.gameObject.SetActive(true);
		
		RefreshMissions();
		RefreshDailyChallengeUI();
		SetMenuScore();
		
		// The text holds the score on the first line and the coins on the second. A level-up line
		// and a challenge-completed line are added when the controller flags them.
		if(EndGameInfo){
			EndGameInfo.text=string.Empty;
			
			if(Controller.NewHighScore==true){
				EndGameInfo.text=EndGameInfo.text+Controller.Score;
			}else{
				EndGameInfo.text=EndGameInfo.text+Controller.Score;
			}
			
			EndGameInfo.text=EndGameInfo.text+"\n"+Controller.Coins;
			
			if(Controller.LevelUP){
				EndGameInfo.text=EndGameInfo.text+"\nLevel up: "+PlayerPrefs.GetInt("Level",1)+" - Reward: "+Manager.MissionsReward+" coins.";
			}
			
			if(Controller.ChallengeFinished){
				EndGameInfo.text=EndGameInfo.text+"\nChallenge completed: Day "+PlayerPrefs.GetInt("ChallengeDay",1)+" - "+Controller.ChallengeMsg.text;
			}
		}
		
	
	}
	
	//              Player Menu
	public void Pause(){
		
		// Stops movement through the IsPaused flag and sets the animator to idle when the
		// character is animated. The pause menu shows the sound and music toggles.
		Controller.IsPaused=true;
		if(Controller.Animate){
			Controller.animator.SetBool("Idle",true);
   			Controller.animator.SetBool("GoingUP",false);
	   		Controller.animator.SetBool("GoingDown",false);
		}
		
		PauseButton.gameObject.SetActive(false);
		
		SoundImage.transform.parent.gameObject.SetActive(true);
		MusicImage.transform.parent.gameObject.SetActive(true);
		
		PauseMenu.gameObject.SetActive(true);
		if(MissionNotification){MissionNotification.gameObject.SetActive(false);}
		
		PlaySound(AudioScript.ClickSound);
		
	}
	
	/// <summary>
	/// Clears the pause flag and hides the toggles and the pause menu again.
	/// </summary>
	public void ResumeGame(){
		
		Controller.IsPaused=false;
		PauseMenu.gameObject.SetActive(false);
		PauseButton.gameObject.SetActive(true);
		
		SoundImage.transform.parent.gameObject.SetActive(false);
		MusicImage.transform.parent.gameObject.SetActive(false);
		
		PlaySound(AudioScript.ClickSound);
		
	}
	
	//              Play Again
	public void RestartGame () {
		
		// Setting AutoPlay before reloading the scene makes Start begin a new run at once instead
		// of showing the menu.
		PlayerPrefs.SetInt("AutoPlay",1);
		 UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
		
	}
	
	/// <summary>
	/// Reloads the current scene without AutoPlay, so Start opens the main menu.
	/// </summary>
	public void BackToMainMenu(){
		 UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
	}
	
	/// <summary>
	/// Plays the clip as a one-shot on the AudioManager's AudioSource. It is gated on the
	/// AudioManager's IsSoundON flag, not on this class's field.
	/// </summary>
	private void PlaySound(AudioClip Sound){
		if(AudioScript.IsSoundON){
			AudioScript.gameObject.GetComponent<AudioSource>().PlayOneShot(Sound);
		}
	}
	
}
