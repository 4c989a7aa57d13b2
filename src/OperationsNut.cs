/*
 * Plays the nut's throw animation toward a basket. Reset puts the nut back at the position stored
 * in Start and triggers Ready.
 */
using UnityEngine;

public class OperationsNut : MonoBehaviour
{
	private Animator anim;
	private Vector3 startPosition;

	private void Start()
	{
		anim = GetComponent<Animator>();
		startPosition = transform.position;
	}

	public void AnimationBasket(int i)
	{
		anim.Play("Basket" + i);
	}

	public void Reset()
	{
		transform.position = startPosition;
		anim.SetTrigger("Ready");
	}
}
