using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Behaviour with no logic; both callbacks are empty.
/// </summary>
public class SDEquipBuySell : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
