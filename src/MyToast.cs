using UnityEngine;

/// <summary>
/// Shows short messages to the player. With no device toast here, the message goes to the log.
/// </summary>
public class MyToast : MonoBehaviour {
	
	public static MyToast mee;
	
	void Awake () {
		mee=this;
	}
	
	public void MyShowToastMethod(string Msg){
		Debug.Log("Toast: "+Msg);
	}
}
