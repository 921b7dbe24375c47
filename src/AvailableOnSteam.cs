using UnityEngine;

/// <summary>
/// Kept only in expo mode; destroyed otherwise.
/// </summary>
public class AvailableOnSteam : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	    if (!GameSettings.ExpoMode)
	    {
	        Destroy(gameObject);   
	    }
	}
}
