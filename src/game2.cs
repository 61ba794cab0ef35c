/*
 * Runs the second care step as a chain: towels, sponges, maks, str, then next. Each handler
 * disables its own button and enables the one after it. str fades out both the stars and the mask,
 * and nextBtn appears only when the three-second star fade finishes. next then hands over to
 * game3's root object.
 */
using UnityEngine;
using UnityEngine.UI;
public class game2 : MonoBehaviour {

	public GameObject dirt;

	public GameObject game;
	public GameObject game3;
	public GameObject nextBtn;

	public GameObject hairs;

	public Image hair1;
	public Image hair2;

	public Image maska;
	public Image stars;

	public Button towel;
	public Button sponge;
	public Button maskbtn;
	public Button star;

	// Use this for initialization
	void Start () {
	}

	public void towels(){
		towel.interactable = false;
		sponge.interactable = true;

		// The two hair images are hidden and replaced by the single hairs object.
		hair1.enabled = false;
		hair2.enabled = false;

		hairs.SetActive (true);

	}

	public void sponges(){

		sponge.interactable = false;

		dirt.SetActive(false);

		maskbtn.interactable = true;
	}

	public void maks(){
		
		maskbtn.interactable = false;
		
		maska.enabled = true;

		star.interactable = true;

	}


	public void str(){
		
		stars.enabled = true;
		star.interactable = false;
		// The stars fade to alpha 0 over 3 seconds. Because the mask fade below takes 2 seconds,
		// the next button appears about one second after the mask has gone.
		LeanTween.alpha(stars.GetComponent<RectTransform>(),0,3).onComplete = () => {

			nextBtn.SetActive(true);
			
		};
		LeanTween.alpha(maska.GetComponent<RectTransform>(),0,2);
	}

	public void next(){
		
		game.SetActive (false);
		game3.SetActive (true);
		
	}


	// Update is called once per frame
	void Update () {
	
	}
}
