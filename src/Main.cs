using UnityEngine;

/// <summary>
/// Holds the makeup picks for the final look, and the flag of the purchased full version.
/// </summary>
public class Main : MonoBehaviour {

	public static Main instance;

	/// <summary>
	/// Set only by a purchase of the full version; CooldownButton shortens its wait when set.
	/// </summary>
	public static bool unlock;

	public int eyesValue;
	public int lipsValue;
	public int lashesValue;
	public int rogueValue;

	void Awake () {
		instance = this;
	}
}
