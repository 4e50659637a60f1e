using UnityEngine;

/// <summary>
/// A hero's model or portrait (a Spine model in the game). It keeps which hero it shows, by
/// hashcode for an owned knight or by id for a recruit, with the career animation set and the
/// scale; the model object is shown for a hero and hidden for an empty slot.
/// </summary>
public class CharacterModelController : MonoBehaviour
{
	public Transform model;

	public int heroId;
	public int heroHashcode;
	public SDConstants.CharacterAnimType animType;
	public float modelScale = 1f;
	public bool isPlayingAnim;
	public bool isEmpty = true;

	/// <summary>
	/// An owned knight: its id is read from the roster by hashcode.
	/// </summary>
	public void initCharacterModel(int heroHashcode, SDConstants.CharacterAnimType type, float scale)
	{
		int id = PersistentSingleton<SDDataManager>.Instance.getHeroIdByHashCode(heroHashcode);
		showModel(id, type, scale, true);
		this.heroHashcode = heroHashcode;
	}

	/// <summary>
	/// A hero that is not owned (a recruit), shown by id. playAnim says whether the idle animation
	/// runs.
	/// </summary>
	public void initCharacterModelById(int heroId, SDConstants.CharacterAnimType type, float scale, bool playAnim)
	{
		showModel(heroId, type, scale, playAnim);
		heroHashcode = 0;
	}

	public void setEmptyCharacterModel()
	{
		heroId = 0;
		heroHashcode = 0;
		isPlayingAnim = false;
		isEmpty = true;
		model.gameObject.SetActive(false);
	}

	void showModel(int id, SDConstants.CharacterAnimType type, float scale, bool playAnim)
	{
		heroId = id;
		animType = type;
		modelScale = scale;
		isPlayingAnim = playAnim;
		isEmpty = false;
		model.gameObject.SetActive(true);
		model.localScale = new Vector3(scale, scale, 1f);
	}
}
