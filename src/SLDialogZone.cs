/*
 * Marks a 2D trigger area holding dialog entries; when it has no dialogID, Start builds one from
 * its x and y position, and a collider tagged Player entering it calls Trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SLDialogZone : MonoBehaviour
{
	public List<SLSceneDialog_Dialog> dialogs = new List<SLSceneDialog_Dialog>();
	public bool skippable = true;
	public string dialogID = string.Empty;

	public void Start()
	{
		if(dialogID.Length <= 0)
		{
			dialogID = GetID();
		}
	}
	public string GetID()
	{
		Vector3 pos = this.transform.position;
		string locationKey = string.Format("dialog_{0}_{1}", pos.x, pos.y);
		return locationKey;
	}

	public void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.tag == "Player")
		{
			Trigger();
		}
	}

	public void Trigger()
	{
	}
}
