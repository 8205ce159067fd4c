/*
 * Update works through the flags in turn. A paused controller does nothing, and a positive
 * CountDown runs down to Go, which sets IsRunning. While running, Fly moves the character, the
 * camera and the score. OnTriggerEnter2D writes counts to prefs that MissionsManager and
 * LevelManager read. An obstacle swaps IsRunning for IsLoosing, whose countdown ends in
 * UIManager.SkipRevive.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flies one character through a run: the countdown, the flight, the contacts with coins,
/// power-ups, daily items and obstacles, and the losing countdown. It is disabled until Play
/// enables it.
/// </summary>
public class PlayerMovement : MonoBehaviour {
	
	/// <summary>
	/// RunAndJump jumps on a press and falls under gravity; HoldToFly rises while the button is held
	/// and falls otherwise.
	/// </summary>
	public enum GameControls{RunAndJump,HoldToFly}
	public GameControls GameControl=GameControls.HoldToFly;
	
	/// <summary>
	/// Speed is in units per second and each unit flown is a point, so at 5 the score grows by 5 a
	/// second.
	/// </summary>
	public float Speed=5;
	public float RiseSpeed=6;
	public float FallSpeed=6;
	public float JumpSpeed=8;
	
	/// <summary>
	/// The daily challenge pays ChallengeRewardDay times this.
	/// </summary>
	public int ChallengeReward=100;
	
	/// <summary>
	/// While it is positive and the character is not running, losing or lost, Update counts it down
	/// and calls Go at zero.
	/// </summary>
	[HideInInspector] public float CountDown;
	[HideInInspector] public float LoosingCountDown;
	
	[HideInInspector] public bool IsRunning;
	[HideInInspector] public bool IsPaused;
	[HideInInspector] public bool IsLoosing;
	[HideInInspector] public bool Lost;
	[HideInInspector] public bool GoingDown;
	[HideInInspector] public bool Reviving;
	
	public bool Animate;
	public Animator animator;
	
	[HideInInspector] public bool NewHighScore;
	[HideInInspector] public bool AnnounceScore;
	[HideInInspector] public bool LevelingUP;
	[HideInInspector] public bool LevelUP;
	[HideInInspector] public bool ChallengeFinished;
	
	[HideInInspector] public int TimesToRevive=1;
	[HideInInspector] public int Score;
	[HideInInspector] public int Coins;
	
	public Text MissionMsg;
	public Text ChallengeMsg;
	
	/// <summary>
	/// Set in Start, which runs when the controller is first enabled. Score counts whole units past
	/// StartX, and CameraOffset keeps the camera's x distance from the character.
	/// </summary>
	float StartX;
	float CameraOffset;
	/// <summary>
	/// Holds the previous frame's press, so RunAndJump jumps only on a new press.
	/// </summary>
	bool WasHolding;
	
	void Start () {
		StartX=transform.position.x;
		CameraOffset=Camera.main.transform.position.x-StartX;
	}
	
	void Update () {
		
		if(IsPaused){return;}
		
		if(!IsRunning && !IsLoosing && !Lost && CountDown>0){
			CountDown-=Time.deltaTime;
			if(CountDown<=0){Go();}
			return;
		}
		
		if(IsRunning){Fly();}
		
		if(IsLoosing){
			LoosingCountDown-=Time.deltaTime;
			if(LoosingCountDown<=0){UIManager.mee.SkipRevive();}
		}
	}
	
	void Go(){
		IsRunning=true;
		UIManager.mee.CountDownText.gameObject.SetActive(false);
		UIManager.mee.OpenGameMenu();
		
		// A revive goes through the same countdown and Go, but only a fresh start counts as a game
		// played.
		if(Reviving){
			AudioManager.mee.PlaySound(AudioManager.mee.ReviveSound);
			Reviving=false;
		}else{
			PlayerPrefs.SetInt("MissionPlayGames",PlayerPrefs.GetInt("MissionPlayGames",0)+1);
		}
	}
	
	void Fly(){
		bool Holding=Input.GetMouseButton(0);
		Vector3 Pos=transform.position;
		Camera View=Camera.main;
		float Bottom=View.ScreenToWorldPoint(new Vector3(0,0,0)).y;
		float Top=View.ScreenToWorldPoint(new Vector3(0,Screen.height,0)).y;
		
		Pos.x+=Speed*Time.deltaTime;
		
		if(GameControl==GameControls.HoldToFly){
			Pos.y+=(Holding ? RiseSpeed : -FallSpeed)*Time.deltaTime;
		}else{
			Rigidbody2D Body=GetComponent<Rigidbody2D>();
			// Jumps only on the frame a press begins while on the bottom edge. Landing with
			// downward velocity zeroes that velocity.
			if(Holding && !WasHolding && Pos.y<=Bottom){
				Body.velocity=new Vector2(0,JumpSpeed);
			}else if(Pos.y<=Bottom && Body.velocity.y<0){
				Body.velocity=new Vector2(0,0);
			}
		}
		WasHolding=Holding;
		
		if(Pos.y<Bottom){Pos.y=Bottom;}
		if(Pos.y>Top){Pos.y=Top;}
		// This compares with the position from before this frame's move.
		GoingDown=Pos.y<transform.position.y;
		transform.position=Pos;
		
		Vector3 Cam=View.transform.position;
		View.transform.position=new Vector3(Pos.x+CameraOffset,Cam.y,Cam.z);
		
		// Each whole unit flown is a point.
		while(Score<(int)(Pos.x-StartX)){
			Score++;
			PlayerPrefs.SetInt("MissionTotalDistance",PlayerPrefs.GetInt("MissionTotalDistance",0)+1);
			if(Coins==0){
				PlayerPrefs.SetInt("MissionBlankScore",PlayerPrefs.GetInt("MissionBlankScore",0)+1);
			}
		}
		
		UIManager.mee.ScoreInfo.text=Score.ToString();
		UIManager.mee.CoinsInfo.text=Coins.ToString();
	}
	
	void OnTriggerEnter2D(Collider2D Other){
		
		// Contacts during the countdown or while losing are ignored.
		if(!IsRunning){return;}
		
		if(Other.tag=="Coin"){
			Coins++;
			PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins",0)+1);
			PlayerPrefs.SetInt("MissionTotalCoins",PlayerPrefs.GetInt("MissionTotalCoins",0)+1);
			Other.gameObject.SetActive(false);
			AudioManager.mee.PlaySound(AudioManager.mee.CoinSound);
		}
		
		if(Other.tag=="PowerUP"){
			LevelManager Level=LevelManager.mee;
			// Only SpawnInGame power-ups are counted. With four power-ups, two of them
			// unspawnable, Spawnable is 2, and Pick 1 skips Orb and enables Gem. With none
			// spawnable, the pickup is still hidden and its sound played.
			int Spawnable=Level.PowerUP.Length-Level.UnSpawnablePowerUP.Length;
			if(Spawnable>0){
				int Pick=Random.Range(0,Spawnable);
				for(int i=0;i<Level.PowerUP.Length;i++){
					if(!Level.PowerUP[i].SpawnInGame){continue;}
					if(Pick==0){
						PlayerPrefs.SetInt("MissionTotalPowerUPs",PlayerPrefs.GetInt("MissionTotalPowerUPs",0)+1);
						PlayerPrefs.SetInt("TotalPowerUPs",PlayerPrefs.GetInt("TotalPowerUPs",0)+1);
						PlayerPrefs.SetInt("MissionUse"+Level.PowerUP[i].Name,PlayerPrefs.GetInt("MissionUse"+Level.PowerUP[i].Name,0)+1);
						Level.EnablePowerUP(i);
						break;
					}
					Pick--;
				}
			}
			Other.gameObject.SetActive(false);
			AudioManager.mee.PlaySound(AudioManager.mee.PowerUPSound);
		}
		
		if(Other.tag=="ChallengeItem"){
			PlayerPrefs.SetInt("ChallengeItems",PlayerPrefs.GetInt("ChallengeItems",0)+1);
			Other.gameObject.SetActive(false);
			
			// The third item completes the day. The streak goes on if the game is played tomorrow.
			if(PlayerPrefs.GetInt("ChallengeItems",0)==3){
				System.DateTime Tomorrow=System.DateTime.Now.AddDays(1);
				PlayerPrefs.SetInt("ChallengeON",0);
				PlayerPrefs.SetInt("ChallengeNextDateDay",Tomorrow.Day);
				PlayerPrefs.SetInt("ChallengeNextDateMonth",Tomorrow.Month);
				PlayerPrefs.SetInt("ChallengeNextDateYear",Tomorrow.Year);
				
				// ChallengeRewardDay defaults to 1, so a day value of 1 pays 100 coins and a value
				// of 3 pays 300.
				int Reward=PlayerPrefs.GetInt("ChallengeRewardDay",1)*ChallengeReward;
				PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins",0)+Reward);
				ChallengeMsg.text="Reward: "+Reward+" coins.";
				ChallengeFinished=true;
			}
		}
		
		if(Other.tag=="Obstacle"){
			// Clearing IsRunning stops Fly and further contacts while LoosingCountDown runs toward
			// SkipRevive.
			IsLoosing=true;
			IsRunning=false;
			LoosingCountDown=UIManager.mee.LoosingCountDownTimer;
			
			GetComponent<SpriteRenderer>().enabled=false;
			GetComponent<Collider2D>().isTrigger=true;
			if(GameControl==GameControls.RunAndJump){
				GetComponent<Rigidbody2D>().isKinematic=true;
			}
			if(Animate){animator.SetBool("Dead",true);}
			
			AudioManager.mee.PlaySound(AudioManager.mee.DeathSound);
			UIManager.mee.OpenLoosingMenu();
		}
	}
	
	/// <summary>
	/// Hides every wave now placed.
	/// </summary>
	public void DestroyObstacles(){
		foreach(LevelManager.WaveVars W in LevelManager.mee.Wave){
			W.Obj.SetActive(false);
		}
	}
}
