using UnityEngine;

/// <summary>
/// Potion effect (killSelfPoisonAll:damage,turns): the performer gives its life to poison every
/// remaining opponent, each taking dmg at the start of each of its next turns, for turns turns.
/// </summary>
public class RTKillSelfPoisonAll : RTPoisonAll
{
	protected override void afterPoisonAll(SDBattleUnit performer)
	{
		performer._hpController.getExtraDamaged(performer._hpController.CurrentHp, true);
	}
}
