/*
 * Assigns the controller in slot 3 of the serialized list to this object's Animator at start, so
 * the list needs at least four entries. If that slot is empty, it logs an error and leaves the
 * controller as it was.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class WaterfallAnimatorSelector : MonoBehaviour
{
    [SerializeField]
	private RuntimeAnimatorController[] animators;

    private Animator _animatorComponent;
    /// <summary>
    /// Looks up the Animator on first use and caches it.
    /// </summary>
    public Animator AnimatorComponent
    {
        get
        {
            if (_animatorComponent == null)
            {
                _animatorComponent = GetComponent<Animator>();
            }

            return _animatorComponent;
        }
        private set { _animatorComponent = value; }
    }

    private void Start()
	{
		RuntimeAnimatorController chosenAnimator = animators[3];

		if (chosenAnimator == null)
		{
			Debug.LogError("Chosen animator is null");
			return;
		}

		AnimatorComponent.runtimeAnimatorController = chosenAnimator;
    }
}
