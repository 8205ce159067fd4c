using UnityEngine;

/// <summary>
/// The gift game that title data promotes: its package and its name.
/// </summary>
public class AppChecker : MonoBehaviour {
	
	public static string GiftGamePackage="";
	public static string GiftGameName="";
}
