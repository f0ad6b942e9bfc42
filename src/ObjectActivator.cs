/*
 * When the chosen collisionObject or, unless notPlayerCollision is set, the player enters this
 * trigger, objToActivate and every descendant are switched on or off according to SetActive.
 */
using UnityEngine;

public class ObjectActivator : MonoBehaviour
{
	// Choose which gameobject to activate
	[SerializeField] GameObject objToActivate;
	[SerializeField] bool SetActive;

	[Header("Non plyaer collision")]
	[SerializeField] bool notPlayerCollision;

	// Object that must collide with activator to activate it
	[SerializeField] GameObject collisionObject;

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collisionObject != null && collision.gameObject == collisionObject)
		{
			SetActiveAllChildren(objToActivate.transform, SetActive);
		}

		if (collision.CompareTag("Player") && !notPlayerCollision)
		{
			SetActiveAllChildren(objToActivate.transform, SetActive);
		}
	}

	/// <summary>
	/// Enumerating a Transform visits its direct children; the recursive call then walks each
	/// child's own subtree.
	/// </summary>
	void SetActiveAllChildren(Transform parent, bool value)
	{
		parent.gameObject.SetActive(value);

		foreach (Transform child in parent)
		{
			child.gameObject.SetActive(value);
			SetActiveAllChildren(child, value);
		}
	}
}
