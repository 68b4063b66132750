/*
 * An item that starts below the view, tweens to the centre, and is thrown by a fast drag under
 * gravity, reporting "mail_is_outside" once it leaves the view.
 */
using UnityEngine;
using DG.Tweening;
using TouchScript.Gestures.TransformGestures;

public class ThrowOnSwipe : MonoBehaviour
{
	TransformGesture transformGesture;
	Rigidbody2D rb;
	bool tweenedIn;

	void Awake()
	{
		transformGesture = GetComponent<TransformGesture>();
		rb = GetComponent<Rigidbody2D>();
		tweenedIn = false;
	}

	void OnEnable()
	{
		transformGesture.Transformed += TransformHandler;
	}

	void OnDisable()
	{
		transformGesture.Transformed -= TransformHandler;
	}

	void Start()
	{
		transform.Translate(new Vector3(0, -6, 0));
	}

	void TransformHandler(object sender, System.EventArgs e)
	{
		// Only a drag of more than 0.02 normalised units in one update throws.
		if(Vector2.Distance(transformGesture.NormalizedScreenPosition, transformGesture.PreviousNormalizedScreenPosition) > 0.02f)
		{
			rb.gravityScale = 2;
			// The force is the drag delta times 300. Removing the collider stops further drags
			// from catching the item.
			rb.AddForce(transformGesture.DeltaPosition * 300f);
			Destroy(GetComponent<BoxCollider2D>());
			Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("swiped_item");
		}
	}

	public void TweenIn()
	{
		transform.DOMove(Vector3.zero, 1.2f);
		tweenedIn = true;
	}

	void OnBecameInvisible()
	{
        // Items not yet tweened in, still hidden 6 units below, don't report or get destroyed.
        if(tweenedIn)
        {
			Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("mail_is_outside");
			Destroy(gameObject);
        }
	}
}
