using UnityEngine;

/// <summary>
/// Marks a battle unit as a hero and carries its level. A skill button under the hero finds it with
/// GetComponentInParent: with it the skill's MP cost is ConsumeMpPerLevel times LEVEL, without it
/// (an enemy's button) the skill costs nothing.
/// </summary>
public class SDHeroController : MonoBehaviour
{
	public int LEVEL = 1;
}
