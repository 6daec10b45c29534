using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marker component with no behaviour of its own.
/// </summary>
public class BotMeleePoint : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
}
