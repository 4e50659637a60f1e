using UnityEngine;

/// <summary>
/// The item a recruit button carries: the hero id, experience and star of the employer in that
/// slot, as RTSingleHireItem.updateEmployer last read them. itemId 0 marks an empty (already
/// hired) slot, which the auto-hire skips.
/// </summary>
public class SDSingleItem : MonoBehaviour
{
	public int itemId;
	public Number itemExp = Number.Zero;
	public int itemLevel;
}
