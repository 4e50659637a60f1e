using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of star icons showing a knight's star (rarity): one copy of the star template per star,
/// the rest hidden.
/// </summary>
public class RTKnightStar : MonoBehaviour
{
	public Transform starPrefab;
	public int starNum;

	private List<GameObject> stars = new List<GameObject>();

	public void initStarByStarNum(int starNum)
	{
		this.starNum = starNum;
		starPrefab.gameObject.SetActive(false);
		while (stars.Count < starNum)
		{
			GameObject star = Instantiate(starPrefab.gameObject, transform);
			stars.Add(star);
		}
		for (int i = 0; i < stars.Count; i++)
		{
			stars[i].SetActive(i < starNum);
		}
	}
}
