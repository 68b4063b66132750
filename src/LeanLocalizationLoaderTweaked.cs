/*
 * Calls LoadFromSource in Awake and overrides Start to do nothing.
 */
using Lean.Localization;
using UnityEngine;

public class LeanLocalizationLoaderTweaked : LeanLocalizationLoader
{
    void Awake()
    {
        LoadFromSource();
    }

    protected override void Start()
    {
        // Don't do anything
    }
}
