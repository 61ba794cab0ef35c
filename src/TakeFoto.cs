/*
 * Captures part of the screen as a PNG when its button is pressed. photo() hides the pause button,
 * this object's own image and button, the panel and the button group. It then starts a coroutine
 * that grabs the frame and hands the bytes to ScreenshotManager, and shows the replay object 0.2
 * seconds later. Start must run first so that photoBtn is cached.
 */
using UnityEngine;
using System.Collections;


public class TakeFoto : MonoBehaviour 
{

	public GameObject pauseBtn;
	public GameObject btns;
	public GameObject panel;
	public GameObject replay;
	UnityEngine.UI.Image photoBtn;
	int BannerHeight = 55;


	public void photo() 
	{
		pauseBtn.SetActive (false);
		photoBtn.enabled = false;
		photoBtn.GetComponent<UnityEngine.UI.Button> ().interactable = false;
		panel.SetActive (false);
		btns.SetActive (false);
		StartCoroutine ("PhotoCoroutine");
		Invoke ("restore",0.2f);
	}


	void Start()
	{
		photoBtn = this.gameObject.GetComponent<UnityEngine.UI.Image>();
	}


	IEnumerator PhotoCoroutine() {
		// With a height of 1280, the texture is 1280 * 0.84375 = 1080 rows tall.
		Texture2D tex = new Texture2D(Screen.width, (int)(Screen.height*0.84375F), TextureFormat.RGB24, false);
		// Pixels are read only after rendering finishes, so the UI hidden in photo() is already
		// gone from the capture.
		yield return new WaitForEndOfFrame();
		// The rectangle starts at 0.15625 of the height, 200 of 1280, and runs to the top edge,
		// leaving out the bottom strip.
		tex.ReadPixels(new Rect(0, Screen.height*0.15625F, Screen.width, Screen.height*0.84375F), 0, 0);
		System.DateTime mydate = System.DateTime.Now;
		StartCoroutine(ScreenshotManager.SaveExisting(tex.EncodeToPNG(),"MermaidDressUp"+mydate.ToString("dd-MM-yy")+mydate.Hour+mydate.Minute+mydate.Second,false));
		// The PNG bytes have already been encoded, so the texture can be freed here.
		Destroy(tex);
	}

	void restore()
	{
		replay.SetActive (true);
	}

}
