/*
 * Extends SDBasicProperty with a public handheldType field and no behaviour.
 */
using UnityEngine.SceneManagement;
using UnityEngine;


public class SDMasterHand : SDBasicProperty
{
	public SDConstants.HandheldType handheldType;

	void Start()
	{
		
	}
}
