/*
 * Plays a punch-scale tween on each enable and kills this transform's tweens on disable.
 */
using DG.Tweening;
using UnityEngine;

public class TweenButtonScale : MonoBehaviour
{
    void OnEnable()
    {
        Utilities.TweenPunchScaleButton(transform);
    }

    void OnDisable()
    {
        transform.DOKill();
    }
}
