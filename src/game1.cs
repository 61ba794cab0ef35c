/*
 * Runs the first care step as a fixed chain of button handlers: shampo, showerr, balsama, fen1,
 * then next. Each handler turns off its own button and makes the following one interactable, so
 * the steps can only be done in that order if the inspector starts the later buttons
 * non-interactable. next swaps this stage's root object for game2's.
 */
using UnityEngine;
using UnityEngine.UI;

public class game1 : MonoBehaviour {

	public GameObject  bubles;
	public GameObject dirt;

	public GameObject game;
	public GameObject game2;

	public GameObject nextBtn;

	public Image balsam;

	public Image hair1;
	public Image hair2;


	public Sprite hair_1;
	public Sprite hair_2;

	public Button shampoo;
	public Button balsamBtn;
	public Button fen;
	public Button shower;



	// Use this for initialization
	void Start () {

	}

	public void shampo(){

		// The bubbles stay visible until the shower step removes them.
		bubles.SetActive(true);

		shampoo.interactable = false;
		shower.interactable = true;
	}

	public void showerr(){

		bubles.SetActive(false);

		balsamBtn.interactable = true;
		shower.interactable = false;
		// Clearing the dirt here ties cleaning to the shower step and not to the shampoo.
		dirt.SetActive (false);
	}

	public void balsama(){

		balsam.enabled = true;
		balsamBtn.interactable = false;
		fen.interactable = true;
	
	}

	public void fen1(){

		balsam.enabled = false;

		// Swapping both hair images to their styled sprites marks the drying result.
		hair1.sprite = hair_1;
		hair2.sprite = hair_2;
		nextBtn.SetActive(true);
		fen.interactable = false;
	}

	public void next(){

		game.SetActive (false);
		game2.SetActive (true);

	}
	// Update is called once per frame
	void Update () {


	
	}
}
