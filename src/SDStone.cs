/*
 * Extends SDBasicProperty with public showStatus and stoneType fields and no behaviour.
 */
using UnityEngine.SceneManagement;
using UnityEngine;


public class SDStone : SDBasicProperty
{
	public bool showStatus;
	public SDConstants.StoneType stoneType;

	void Start()
	{
		
	}
}
