using UnityEngine;

/// <summary>
/// Holds a battle unit's model (unit_character_model._currentCharacterModel): a hero's career model
/// or an enemy's model, made when the unit is set up and idling until a skill changes its
/// animation.
/// </summary>
public class SDUnitCharacterModel : MonoBehaviour
{
	public SDCharacterModel _currentCharacterModel;

	public void initCharacterModel(SDConstants.CharacterAnimType type, bool isFinalBoss)
	{
		if (_currentCharacterModel == null)
		{
			GameObject model = new GameObject("CharacterModel");
			model.transform.SetParent(transform, false);
			_currentCharacterModel = model.AddComponent<SDCharacterModel>();
		}
		_currentCharacterModel.animType = type;
		_currentCharacterModel.isFinalBossModel = isFinalBoss;
		_currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);
	}
}
