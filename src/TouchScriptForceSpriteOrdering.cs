/*
 * Defines an attribute that records sorting-layer field names on a class. Also defines a component
 * that adds a SpriteRenderer at start, using the sorting layer and order from its fields.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class HasSortingLayer : System.Attribute
{
    private string[] _names;

    public HasSortingLayer(params string[] names)
    {
        _names = names;
    }

    public string[] Names
    {
        get
        {
            return _names;
        }
    }
}

/// <summary>
/// Names the field below that holds the sorting layer.
/// </summary>
[HasSortingLayer("sortingLayer")]
public class TouchScriptForceSpriteOrdering : MonoBehaviour
{
    public string sortingLayer;
    public int sortingOrder;

    // Use this for initialization
    void Start()
    {
        var spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
        spriteRenderer.sortingLayerName = sortingLayer;
        spriteRenderer.sortingOrder = sortingOrder;
    }
}
