using UnityEngine;

/// <summary>
/// Holds the game's clips and its own AudioSource, bgsound, which plays the music and the one-shot
/// effects. IsSoundON follows the "SoundON" pref (0 means on), which UIManager writes every frame.
/// </summary>
public class AudioManager : MonoBehaviour {
	
	public AudioClip CountDownSound;
	public AudioClip Music;
	public AudioClip GamePlaySound;
	public AudioClip CoinSound;
	public AudioClip MainCoinSound;
	public AudioClip PowerUPSound;
	public AudioClip MainPowerUPSound;
	public AudioClip DeathSound;
	public AudioClip MainDeathSound;
	public AudioClip ReviveSound;
	public AudioClip MainReviveSound;
	public AudioClip ClickSound;
	public AudioClip ErrorSound;
	public AudioClip UpgradeSound;
	public AudioClip HighScoreSound;
	public AudioClip ObstacleSound;
	
	[HideInInspector] public AudioSource bgsound;
	[HideInInspector] public bool IsSoundON=true;
	
	public static AudioManager mee;
	
	void Awake () {
		mee=this;
		bgsound=GetComponent<AudioSource>();
		IsSoundON=PlayerPrefs.GetInt("SoundON")==0;
	}
	
	void Update () {
		IsSoundON=PlayerPrefs.GetInt("SoundON")==0;
	}
	
	/// <summary>
	/// Puts the gameplay track on bgsound, and plays it while music is on ("MusicON" is 0).
	/// </summary>
	public void GamePlayMusic(){
		bgsound.clip=GamePlaySound;
		if(PlayerPrefs.GetInt("MusicON")==0){
			bgsound.Play();
		}
	}
	
	public void PlaySound(AudioClip Sound){
		if(IsSoundON && Sound){
			bgsound.PlayOneShot(Sound);
		}
	}
}
