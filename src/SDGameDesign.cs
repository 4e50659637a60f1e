/// <summary>
/// Holder of the localisation keys the hire panel reads by name: each ID member's name is the term
/// passed to SDGameManager.T (career names, the hire hints and the career list heading).
/// </summary>
public class SDGameDesign
{
	public enum ID
	{
		Soldier,
		Mage,
		Priest,
		Archer,
		Paladin,
		Theft,
		Vagrant,
		Elf,
		Angel,
		CareerAvailable,
		KnightsLvHintText,
		KnightsLvHintText2,
		clickKnightHintText,
		rareHireHint
	}
}
