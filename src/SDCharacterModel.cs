using UnityEngine;

/// <summary>
/// The model a battle unit shows. The art is not here, so the model only keeps the animation it is
/// playing: its name (SDConstants.AnimName_*) and whether it loops. A final boss model is too big to
/// walk to its target, so its attacks are played in place.
/// </summary>
public class SDCharacterModel : MonoBehaviour
{
	public SDConstants.CharacterAnimType animType;

	public bool isFinalBossModel;

	public string currentAnimName = SDConstants.AnimName_IDLE;

	public bool isAnimLoop = true;

	public void changeModelAnim(string anim, bool loop)
	{
		currentAnimName = anim;
		isAnimLoop = loop;
	}
}
