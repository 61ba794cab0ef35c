/*
 * Shows one chosen tool image at a time, then restyles that image's sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class tools : MonoBehaviour {

	public Image[] tool;
	
	public Sprite[] obj;
	private int num;
	
	public void change(int i)
	{
		for (int a = 0; a < tool.Length; a++) 
		{
			tool[a].enabled = false;
		}

		tool [i].enabled = true;
		// change1 uses num to find the image to restyle; before any change call, it is 0.
		num = i;

	}

	public void change1(int a)
	{
		tool [num].sprite = obj [a];
	}

}
