/*
 * Handles a make-up option button by showing sprite i on the tool image and saving i to each
 * Main.instance field whose flag is set. If no flag is set, nothing is saved; if several are set,
 * each one gets the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class makeUp : MonoBehaviour {

	public Image tool;
	public Sprite[] imgs;
	public bool rogue;
	public bool lips;
	public bool eyes;
	public bool lashes;
		

	// Use this for initialization
	void Start () {
	
	}

	public void useBtn(int i){


		tool.enabled = true;
		
		tool.sprite = imgs[i];

		if (rogue)
		{
			Main.instance.rogueValue = i;
		}

		if (lips)
		{
			Main.instance.lipsValue = i;
		}

		if (eyes)
		{
			Main.instance.eyesValue = i;
		}

		if (lashes)
		{
			Main.instance.lashesValue = i;
		}
	}
	

	void Update () {
	
	}
}
