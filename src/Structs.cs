/*
 * Declares plain structs with public fields, each bundling values handed over as one unit: reward
 * lists of RegularData, sprites and texts, accept and decline callbacks, or shop tab indices and a
 * scroll position.
 */
using System.Collections.Generic;
using UnityEngine;
using Google2u;

public struct WChestRewardInfoData {
	public Spine.Unity.SkeletonGraphic chestSkele;
	public ChestData chestData;
}

public struct WCongratulatoryData {
	public string description;
	public Sprite itemSprite;
	public string itemDesc;
	public string additionalText;
	public List<RegularData> rewards;
	public ItemCollectionDataRow itemCollectionRowData;
	public List<string> spritesList;
}

public struct WDailyBonusRewardData {
	public List<RegularData> itemData;
	public bool gotBonusReward;
}

/// <summary>
/// Either Action is null in a default instance, and invoking a null delegate throws, so a caller
/// invokes it through a null check.
/// </summary>
public struct WHelperData {
	public string spriteName;
	public string description;
	public System.Action acceptedAction;
	public System.Action declinedAction;
}

public struct WLevelUpData {
    public List<RegularData> rewards;
}

public struct WPurchaseSuccessData {
	public string imgTextureName;
	public string itemName;
	public List<RegularData> rewards;
}

public struct WShopData {
	public int tabIdx;
	public int subTabIdx;
	public float scrollPosition;
	public float iapMultiplier;
}
