/*
 * Records the Animator above whatever enters this trigger and registers itself with
 * MainController; PlayAnimation, which needs that entry first, swaps in animController, enables
 * both animators, then disables them after delay seconds.
 */
using UnityEngine;

public class TriggerAnimChanger : MonoBehaviour
{
	public AutomateController MainController;

	public RuntimeAnimatorController animController;

	public GameObject targetAnimator;

	private Animator animator;

	public float delay;

	private void OnTriggerEnter(Collider other)
	{
		animator = other.gameObject.GetComponentInParent<Animator>();
		MainController.triggerSelected = this;
	}

	public void PlayAnimation()
	{
		animator.runtimeAnimatorController = animController;
		animator.enabled = true;
		targetAnimator.GetComponent<Animator>().enabled = true;
		Invoke("StopAnim", delay);
	}

	private void StopAnim()
	{
		animator.enabled = false;
		targetAnimator.GetComponent<Animator>().enabled = false;
	}
}
