/*
 * Shows the final look by reading the choices that makeUp.useBtn stored on Main.instance. Start
 * indexes each sprite array with the stored value, so every value must be less than the length of
 * its array. tools shows one object from obj and hides the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class game4 : MonoBehaviour {

	public GameObject[] obj;

	public Image eyes;
	public Image lips;
	public Image shadow;
	public Image rogue;

	public Sprite[] eyess;
	public Sprite[] rogues;
	public Sprite[] shawows;
	public Sprite[] lip;
	
	void Start () 
	{
		eyes.sprite = eyess [Main.instance.eyesValue];
		lips.sprite = lip [Main.instance.lipsValue];
		// The shadow image takes its sprite from lashesValue.
		shadow.sprite = shawows [Main.instance.lashesValue];
		rogue.sprite = rogues [Main.instance.rogueValue];
	}

	public void tools(int i)
	{
		for (int a = 0; a < obj.Length ; a++) 
		{
			obj[a].SetActive(false);
		}

		// Every object is hidden first so that only index i stays active.
		obj[i].SetActive (true);
	}

	void Update () 
	{}
}
