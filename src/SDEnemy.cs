/*
 * Declares an enemy type on SDBasicProperty, with no added fields or behaviour.
 */
using UnityEngine.SceneManagement;
using UnityEngine;


public class SDEnemy : SDBasicProperty
{
	void Start()
	{
		
	}
}
