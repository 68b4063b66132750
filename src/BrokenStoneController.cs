/*
 * Destroys a broken-stone effect object once its animator on layer 0 is no longer in the
 * broken_stone state.
 */
using UnityEngine;

public class BrokenStoneController : MonoBehaviour {

	private Animator brokenStoneAnim;

	void Start ()
	{
		brokenStoneAnim = GetComponent<Animator> ();
	}
	
	void Update ()
	{
		if (!brokenStoneAnim.GetCurrentAnimatorStateInfo (0).IsName ("broken_stone")) {
			Destroy (brokenStoneAnim.gameObject);
			brokenStoneAnim = null;
		}
	}
}
