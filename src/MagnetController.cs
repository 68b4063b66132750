/*
 * One-shot magnet effect: starts 5 units up, drops to y = 0 in 1 s, shakes for 3 s while its
 * particles play, rises back to y = 5 in 1 s, then destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class MagnetController : MonoBehaviour
{
    public ParticleSystem magnetPS;

    private void Start()
    {
        transform.Translate(0, 5, 0); //move it up
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(transform.DOMoveY(0, 1f));
        mySequence.AppendCallback(() =>
        {
            magnetPS.Play();
        });
        mySequence.Append(transform.DOShakeRotation(3f, 30f, 10));
        mySequence.AppendCallback(() =>
        {
            magnetPS.Stop();
        });
        mySequence.Append(transform.DOMoveY(5, 1f));
        mySequence.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
