/*
 * Starts the panel 8 world units to the right. SlideIn and SlideOut move it 8 units left or right
 * over 1.2 s from wherever it is, then fire "slide_completed".
 */
using UnityEngine;
using DG.Tweening;

public class SlideInOut : MonoBehaviour
{
	void Start()
	{
		transform.Translate(new Vector3(8, 0, 0), UnityEngine.Space.World);
	}

	public void SlideIn()
	{
		transform.DOMoveX(transform.position.x - 8, 1.2f).OnComplete(() => Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("slide_completed"));
	}
	
	public void SlideOut()
	{
		transform.DOMoveX(transform.position.x + 8, 1.2f).OnComplete(() => Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("slide_completed"));
	}
}
