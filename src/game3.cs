using UnityEngine;

public class game3 : MonoBehaviour {


	public GameObject[] obj;

	public GameObject game;
	public GameObject game4;


	public GameObject photoBtn;

	// Use this for initialization
	void Start () {
	
	}


	/// <summary>
	/// Shows only obj[i]; i must be within the array or indexing throws.
	/// </summary>
	public void tools(int i){

		for (int a = 0; a < obj.Length; a++) 
		{
			
			obj[a].SetActive(false);
			
		}
		
		obj[i].SetActive (true);
		
	}


	public void next(){
		
		game.SetActive (false);
		game4.SetActive (true);
		// The photo button appears only once the final step is shown.
		photoBtn.SetActive (true);
		
	}

	// Update is called once per frame
	void Update () {
	
	}
}
