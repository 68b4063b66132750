/*
 * On a tap, shrinks the object whose 2D collider lies under the tap to nothing and plays a sound,
 * firing one dialogue event at once and another when the shrink ends.
 */
using UnityEngine;
using System;
using DG.Tweening;
using TouchScript.Gestures;
using TouchScript.Hit;

public class DisappearOnClick : MonoBehaviour
{
    public TapGesture tapGesture;

    private void OnEnable()
    {
        tapGesture.Tapped += OnTouch;
    }

    private void OnDisable()
    {
        tapGesture.Tapped -= OnTouch;
    }

    private void OnTouch(object sender, EventArgs e)
    {
		var hit = (sender as TapGesture).GetScreenPositionHitData();
		var coll = hit.RaycastHit2D.collider;
		// Taps that hit no 2D collider do nothing.
		if(coll == null) return;

		var go = coll.gameObject;
		// The collider is removed first, so the object can't be hit again during its 0.4 s shrink.
		Destroy(go.GetComponent<BoxCollider2D>());
		go.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack).
			OnComplete(() => Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("item_disappeared"));

		Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("clicked_item");
		SoundManager.PlaySFX(SoundManager.Load("item_found_1"));
    }
}
