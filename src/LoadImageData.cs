/*
 * LoadImageNow returns at once. Its coroutine waits for the WWW request, then decodes the bytes
 * into the caller's own texture, so that reference shows the image once loaded; failures are only
 * logged.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Fetches the menu promotion image and loads it into a texture.
/// </summary>
public class LoadImageData : MonoBehaviour {
	
	public static LoadImageData mee;
	
	void Awake () {
		mee=this;
	}
	
	public void LoadImageNow(string Url,Texture2D Texture){
		StartCoroutine(LoadImage(Url,Texture));
	}
	
	IEnumerator LoadImage(string Url,Texture2D Texture){
		WWW Request=new WWW(Url);
		yield return Request;
		
		if(!string.IsNullOrEmpty(Request.error)){
			Debug.LogError("Image "+Url+" not loaded: "+Request.error);
		}else if(!Texture.LoadImage(Request.bytes)){
			Debug.LogError("Image "+Url+" not loaded: not an image");
		}else{
			Debug.Log("Image "+Url+" loaded: "+Texture.width+"x"+Texture.height);
		}
	}
}
