/*
 * Fires UnityEvents when a 2D collider tagged with `target` enters this trigger. It fires either
 * one event, or a left or right event chosen by which side of this object the collider is on.
 */
using UnityEngine;
using UnityEngine.Events;


public class SLTriggerManager : MonoBehaviour {


	public bool triggerOnce = true;
	public bool hasTrigged;
	public string target = "Player";
	public UnityEvent endingTriggerEvent;

	public bool isTriggerDirectionAffectEvent;

	public UnityEvent endingTriggerEvent_Left;
	public UnityEvent endingTriggerEvent_Right;

	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.gameObject.tag == target) {
			// With triggerOnce false, every entry fires, and hasTrigged is still set.
			if (triggerOnce && hasTrigged) {
				return;
			}
			hasTrigged = true;

			if (!isTriggerDirectionAffectEvent) {
				if (endingTriggerEvent != null) {
					endingTriggerEvent.Invoke ();
				}
			} else {
				// Only a strictly greater x counts as right; an equal x takes the left event.
				if (coll.transform.position.x > this.transform.position.x) {
					if (endingTriggerEvent_Right != null) {
						endingTriggerEvent_Right.Invoke ();
					}
				} else {
					if (endingTriggerEvent_Left != null) {
						endingTriggerEvent_Left.Invoke ();
					}
				}
			}
		}
	}

}
