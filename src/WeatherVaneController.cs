/*
 * Rotates to 35 or -35 degrees about Y at random over two seconds, yoyoing forever.
 */
using System;

using UnityEngine;

using DG.Tweening;

public class WeatherVaneController : MonoBehaviour
{
    private void Start()
    {
        transform.DORotate(new Vector3(0f, UnityEngine.Random.value < 0.5f ? 35f : -35f, 0f), 2f).SetLoops(-1, LoopType.Yoyo);
    }
}
