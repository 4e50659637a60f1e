using UnityEngine;


/// <summary>
/// The armor slot's stat block on the hero detail panel: SDBasicProperty's fields, filled by
/// initData from the armor table or cleared by initDataEmpty, and added into the hero's totals.
/// </summary>
public class SDArmor : SDBasicProperty
{
}
