/*
 * Prepares scene objects when they start: an animated item whose name contains "light" is
 * destroyed in night mode and otherwise pulses, other animated items are hidden, and a nonzero
 * rotValue turns the item. The listed flag keeps the shared HOSystem.totalListedItems count in
 * step, and HOObjectRequest groups items with a type and index list.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class HOObject : MonoBehaviour
{
    public HOObjectType type;
    bool _listed;
    public bool found;
    public string itemName;
    public int rotValue;
    public Vector2 oriPos;
    public bool sticky;
    public Sprite sprite;
    public SpriteRenderer spriteRenderer;
    public ParticleSystem foundPS, hintPS;
    public Coroutine hintCircleCor;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (type == HOObjectType.Animation)
        {
            if (itemName.Contains("light"))
            {
                // The fade runs to half alpha over ten seconds, and a loop count of -1 makes it
                // repeat forever.
                if (HOSystem.nightMode) Destroy(gameObject);
                else spriteRenderer.DOFade(0.5f, 10).SetLoops(-1, LoopType.Yoyo);
            }
            else gameObject.SetActive(false);
        }
        if (rotValue != 0) transform.Rotate(0, 0, (float)rotValue);
    }

    public bool listed
    {
        get
        {
            return _listed;
        }
        set
        {
            // The count changes only when the flag flips, so setting true twice adds one.
            if (value && !_listed) HOSystem.totalListedItems++;
            else if (!value && listed) HOSystem.totalListedItems--;
            _listed = value;
        }
    }
}

public class HOObjectRequest
{
    public List<HOObject> items;
    public HOObjectType type;
    public List<int> custIndex;
    /// <summary>
    /// Both lists start empty rather than null.
    /// </summary>
    public HOObjectRequest()
    {
        items = new List<HOObject>();
        custIndex = new List<int>();
    }
}
