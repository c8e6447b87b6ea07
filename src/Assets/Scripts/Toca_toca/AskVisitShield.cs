using UnityEngine;

/// <summary>
/// Picks this object's sprite from the shields array by the team name stored under the "Visit"
/// preference.
/// </summary>
public class AskVisitShield : MonoBehaviour {
	public Sprite[] shields = new Sprite[10];
	
	// Use this for initialization
	void Start () {
		
		// GetString returns an empty string when the key has never been set.
		string shield_Name  = PlayerPrefs.GetString("Visit");
		
		if (shield_Name == string.Empty){
			shield_Name = "Brazil";
			
		}
		else{
			// Only a stored name is matched. Every sprite whose name equals it is assigned, so the
			// last match in the array wins.
			foreach (Sprite sprite in shields){
				
				if(sprite.name == shield_Name){
					GetComponent<SpriteRenderer>().sprite = sprite;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
