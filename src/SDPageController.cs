using UnityEngine;

/// <summary>
/// A page of hero cards laid out in the scene (the ten-pull result page holds ten); its owner fills
/// the cards by index.
/// </summary>
public class SDPageController : MonoBehaviour
{
	public SDHeroCardItem[] items;
}
