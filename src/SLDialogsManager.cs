/*
 * Keeps inspector-assigned dialog lists for the game's scenes and publishes the last instance to
 * run Awake as the static Instance. createADialog turns a compact string into entries ready for
 * SLDialogManager.ShowDialogs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SLDialogsManager : MonoBehaviour
{
    public static SLDialogsManager Instance;

	public List<SLSceneDialog_Dialog> dialogs_hire_part1;
	public List<SLSceneDialog_Dialog> dialogs_hire_part1_2;
	public List<SLSceneDialog_Dialog> dialogs_hire_part2;
	public List<SLSceneDialog_Dialog> dialogs_hire_part3;
	public List<SLSceneDialog_Dialog> dialogs_game_start;
	public List<SLSceneDialog_Dialog> dialogs_deco_part1;
	public List<SLSceneDialog_Dialog> dialogs_deco_part2;
	public List<SLSceneDialog_Dialog> dialogs_deco_part3;
	public List<SLSceneDialog_Dialog> dialogs_target;
    public List<SLSceneDialog_Dialog> dialogs_pass100_part1;
    public List<SLSceneDialog_Dialog> dialogs_pass100_part2;
    public List<SLSceneDialog_Dialog> dialogs_rebornEnterCongress;
    public List<SLSceneDialog_Dialog> dialogs_9reborn_ending;
    public List<SLSceneDialog_Dialog> dialogs_hut;
    public List<SLSceneDialog_Dialog> dialogs_mountain;

	public void Awake()
	{
		Instance = this;
	}

	public List<SLSceneDialog_Dialog> createADialog(string content, bool showHeadImage = true)
	{
		/*
		 * content like:
		 * xx1:"Come here!"|NULL:"Yep"
		 */
		List<SLSceneDialog_Dialog> dialogsTemp = new List<SLSceneDialog_Dialog>();
		// Entries are split on '|' and each into speaker and text on ':', so the text can contain
		// neither character.
		string[] dialogTemp = content.Split('|');
		for(int i = 0,j = dialogTemp.Length; i < j; i++)
		{
			string dialog = dialogTemp[i];
			string [] titleAndContentTemp = dialog.Split(':');
			string title = titleAndContentTemp[0];

			// NULL gives an empty title, which keeps the title text hidden and shows the default
			// portrait.
			if(title == "NULL")
			{
				title = string.Empty;
			}
			// Drops the first and last characters, the quotes, so "Come here!" in quotes becomes
			// Come here!. Text shorter than two characters, or a segment without ':', throws.
			string contentTemp = titleAndContentTemp[1].Substring(1,titleAndContentTemp[1].Length-2);
			SLSceneDialog_Dialog dialogTempTemp = new SLSceneDialog_Dialog();
			dialogTempTemp.title = title;
			dialogTempTemp.showHeadImage = true ;

			if(showHeadImage == false)
			{
				dialogTempTemp.showHeadImage = false ;
			}

			if(i % 2 == 0)
			{
				dialogTempTemp.isDirectionInTheLeft = true;
			}
			else
			{
				dialogTempTemp.isDirectionInTheLeft = true;
			}
			dialogTempTemp.content = contentTemp;

			dialogsTemp.Add(dialogTempTemp);
		}
		return dialogsTemp;
	}
}
