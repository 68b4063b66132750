/*
 * Decides whether each NotificationsID should currently show a badge, and tells listeners when a
 * badge may have changed. HasNotification reads feature locks, the managers on Core.Instance, shop
 * discount state and the seasonal event flag; group IDs such as Minigames combine the results of
 * their member IDs. One-time minigame badges are dismissed by recording the ID in
 * playerData.shownNotifs through AddNotificationShown, which saves the game and raises
 * notificationUpdated. RemoveNotificationShown re-arms such a badge by removing the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using UnityEngine;

public class NotificationsManager : MonoBehaviour
{
	/// <summary>
	/// Evaluated on every read, not cached.
	/// </summary>
	public static int TOTAL_NOTIFICATION_IDS => Utilities.GetEnumEntries<NotificationsID>();
	
	public Action<NotificationsID> notificationUpdated;

	public bool HasNotification(NotificationsID id)
	{
		switch (id)
		{
			// Minigame badges show once per feature unlock: they stay on until
			// AddNotificationShown records the ID.
			case NotificationsID.MG_Material:
				return !SaveManager.playerData.shownNotifs.Contains(id) && Core.Instance.featuresManager.IsUnlocked(FeaturesID.M3Materials);
			case NotificationsID.MG_Honey:
				return !SaveManager.playerData.shownNotifs.Contains(id) && Core.Instance.featuresManager.IsUnlocked(FeaturesID.M3Honey);
			case NotificationsID.MG_Solitaire:
				return !SaveManager.playerData.shownNotifs.Contains(id) && Core.Instance.featuresManager.IsUnlocked(FeaturesID.Solitaire);
			case NotificationsID.MG_Onet:
				return !SaveManager.playerData.shownNotifs.Contains(id) && Core.Instance.featuresManager.IsUnlocked(FeaturesID.Onet);
			case NotificationsID.MG_DropCoin:
				return !SaveManager.playerData.shownNotifs.Contains(id) && Core.Instance.featuresManager.IsUnlocked(FeaturesID.M3Drop);
			
			case NotificationsID.Minigames:
				return HasNotification(NotificationsID.MG_Material) || HasNotification(NotificationsID.MG_Honey) || 
				HasNotification(NotificationsID.MG_Solitaire) || HasNotification(NotificationsID.MG_Onet) || HasNotification(NotificationsID.MG_DropCoin);
				
			case NotificationsID.Achievement:
				return Core.Instance.featuresManager.IsUnlocked(FeaturesID.Achievement) && Core.Instance.achievementsManager.IsAnyAchievementClaimable();
						
			case NotificationsID.Chest:
				return Core.Instance.featuresManager.IsUnlocked(FeaturesID.Chest) && Core.Instance.chestManager.IsAnyChestClaimable(); 
			
			case NotificationsID.DailyBonus:
				return Core.Instance.featuresManager.IsUnlocked(FeaturesID.DailyBonus) && WDailyBonus.IsBonusAvailable();
			
			case NotificationsID.ItemCollection:
				return Core.Instance.featuresManager.IsUnlocked(FeaturesID.ItemCollection) && Core.Instance.itemCollectionManager.IsAnyItemCollectionCraftable();
			
			// Only daily quests 1 to 3 are checked; an unread active or unread complete state on
			// any of them raises the badge.
			case NotificationsID.DailyQuest:
				if (Core.Instance.featuresManager.IsUnlocked(FeaturesID.DailyQuest))
				{
					var quest1 = Core.Instance.dailyQuestManager.GetQuest(1);
					var quest1Condition = quest1.questState == Quest.QuestState.ACTIVE_NOT_READ || quest1.questState == Quest.QuestState.COMPLETE_NOT_READ;
					var quest2 = Core.Instance.dailyQuestManager.GetQuest(2);
					var quest2Condition = quest2.questState == Quest.QuestState.ACTIVE_NOT_READ || quest2.questState == Quest.QuestState.COMPLETE_NOT_READ;
					var quest3 = Core.Instance.dailyQuestManager.GetQuest(3);
					var quest3Condition = quest3.questState == Quest.QuestState.ACTIVE_NOT_READ || quest3.questState == Quest.QuestState.COMPLETE_NOT_READ;
					
					return quest1Condition || quest2Condition || quest3Condition;
				}
				return false;
			
			case NotificationsID.CheckInReward:
				return Core.Instance.checkInRewardManager.IsAnyRewardClaimable();
			
			case NotificationsID.Mailbox:
				return Core.Instance.mailManager.ShouldShowNotification();
			
			case NotificationsID.Blueprint1:
			case NotificationsID.Blueprint2:
			case NotificationsID.Blueprint3:
				// Relies on Blueprint1 to Blueprint3 being consecutive enum values, e.g.
				// Blueprint3 gives pending blueprint index 2. A pending pair counts only once its
				// materials are all available.
				var index = (int)id - (int)NotificationsID.Blueprint1;
				var pair = Core.Instance.decorManager.GetPendingBlueprint(index);
				if (pair != null)
				{
					if (Core.Instance.decorManager.HasEnoughMaterialsFor(pair.Value.first, pair.Value.second)){
						return true;
					}
				}
				return false;
			
			// notifications related to quests
			case NotificationsID.MainQuest:
				// Stops at the first registered quest that is unread or in any complete state; an
				// empty quest list gives false.
				var showNotifMQ = false;
				foreach (var quest in Core.Instance.questManager.RegisteredQuestList.Values)
				{
					if (quest.questState == Quest.QuestState.ACTIVE_NOT_READ || quest.questState == Quest.QuestState.COMPLETE_NOT_READ)
					{
						showNotifMQ = true;
						break;
					}
					
					if (Quest.IsStateComplete(quest.questState))
					{
						showNotifMQ = true;
						break;
					}
				}
				return showNotifMQ;
			
			// notifications related to shops
			case NotificationsID.Shop:
				return Core.Instance.featuresManager.IsUnlocked(FeaturesID.Shop) && WShop.HasDiscount();
			
			case NotificationsID.ShopTab:
				// && binds tighter than ||, so the check is (any discount and tab 0 discounted) or
				// (event running and event shop available).
				return WShop.HasDiscount() && WShop.HasDiscount(0) || SeasonalManager.HasEvent && WShop.HasEventShop();
			
			case NotificationsID.MarketTab:
				return WShop.HasDiscount() && WShop.HasDiscount(1) || SeasonalManager.HasEvent && WShop.HasEventMarket();
			
			case NotificationsID.Helper:
				// The second argument shifts up by one while a seasonal event is running, e.g.
				// Helper checks (0, 1) during an event and (0, 0) otherwise. Consumable, Booster,
				// Crate and the tab 1 entries below follow the same shift.
				return WShop.HasDiscount() && WShop.HasDiscount(0, SeasonalManager.HasEvent ? 1 : 0);
			case NotificationsID.Consumable:
				return WShop.HasDiscount() && WShop.HasDiscount(0, SeasonalManager.HasEvent ? 2 : 1);
			case NotificationsID.Booster:
				return WShop.HasDiscount() && WShop.HasDiscount(0, SeasonalManager.HasEvent ? 3 : 2);
			case NotificationsID.Crate:
				return WShop.HasDiscount() && WShop.HasDiscount(0, SeasonalManager.HasEvent ? 4 : 3);
			
			case NotificationsID.EventMarket:
				return SeasonalManager.HasEvent && WShop.HasEventMarket();
			
			case NotificationsID.Special:
				return WShop.HasDiscount() && WShop.HasDiscount(1, SeasonalManager.HasEvent ? 1 : 0);
			
			case NotificationsID.Money:
				return WShop.HasDiscount() && WShop.HasDiscount(1, SeasonalManager.HasEvent ? 2 : 1);
			
			case NotificationsID.Gem:
				return WShop.HasDiscount() && WShop.HasDiscount(1, SeasonalManager.HasEvent ? 3 : 2);
			
			case NotificationsID.Item:
				return WShop.HasDiscount() && WShop.HasDiscount(1, SeasonalManager.HasEvent ? 4 : 3);
			
			case NotificationsID.EventShop:
				return SeasonalManager.HasEvent && WShop.HasEventShop();

			// notifications related to iap treat
			case NotificationsID.IAPTreat:
				return IAPTreatButtonController.ShowNotif();

			// IDs without a case never show a badge.
			default:
				return false;
		}
	}

	public void AddNotificationShown(NotificationsID id)
	{
		// Duplicates are ignored, so the save and the listener call happen only on the first
		// dismissal.
		if (!SaveManager.playerData.shownNotifs.Contains(id))
		{
			SaveManager.playerData.shownNotifs.Add(id);
			SaveManager.SaveGame();
			UpdateNotification(id);
		}
	}

	/// <summary>
	/// Saves, but does not raise notificationUpdated; listeners see the re-armed badge only after
	/// UpdateNotification is called for the ID.
	/// </summary>
	public void RemoveNotificationShown(NotificationsID id)
	{
		if (SaveManager.playerData.shownNotifs.Contains(id))
		{
			SaveManager.playerData.shownNotifs.Remove(id);
			SaveManager.SaveGame();
		}
	}

	public void UpdateNotification(NotificationsID id)
	{
		notificationUpdated?.Invoke(id);
	}
}
