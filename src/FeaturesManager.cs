/*
 * Decides whether gameplay features are open to the player and supplies their localized names and
 * lock descriptions. IsUnlocked returns true for everything when Settings.unlockAllFeatures is
 * set. Otherwise each feature maps to one condition: most to a quest being unlocked, the rest to a
 * player or influence level, a star count, a shown dialogue or a play count. Both switches throw
 * for ids they do not list, and the two lists hold different ids.
 */
using Lean.Localization;
using Elvevan.HM4;
using UnityEngine;
using UnityEngine.Events;

public class FeaturesManager
{
    public bool IsUnlocked(FeaturesID id)
    {
        if(Settings.unlockAllFeatures)
            return true;

        switch (id)
        {
            case FeaturesID.ItemCollection:
                return !Core.Instance.questManager.IsLocked(7);
            case FeaturesID.HOCoin:
                return !Core.Instance.questManager.IsLocked(10);
            case FeaturesID.HOLogo:
                return !Core.Instance.questManager.IsLocked(14);
            case FeaturesID.ObserveMode:
                return !Core.Instance.questManager.IsLocked(4);
            case FeaturesID.DailyQuest:
                return !Core.Instance.questManager.IsLocked(12);
            case FeaturesID.Achievement:
                return !Core.Instance.questManager.IsLocked(15);
            case FeaturesID.DailyBonus:
                return !Core.Instance.questManager.IsLocked(16);
            case FeaturesID.Chest:
                // Opens once the global level star count for index 0 reaches 1. Onet reads the
                // same count with a threshold of 20.
                return HOUtilities.GetGlobalLevelStar(0) >= 1;
            case FeaturesID.NPC:
                // Both conditions must hold: player level 6 or higher and quest 20 unlocked.
                return Core.Instance.expManager.GetLevel() >= 6 && !Core.Instance.questManager.IsLocked(20);
            case FeaturesID.Cat:
                return !Core.Instance.questManager.IsLocked(35);
            case FeaturesID.Shop:
                return Core.Instance.expManager.GetLevel() >= 5;
            case FeaturesID.M3Materials:
                // Depends on a tutorial dialogue having been shown rather than on level or quest
                // progress.
                return Core.Instance.dialogueManager.IsDialogueShown(DialogueID.Decor_Tutorial_2);
            case FeaturesID.M3Honey:
                return !Core.Instance.questManager.IsLocked(29);
            case FeaturesID.Solitaire:
                return !Core.Instance.questManager.IsLocked(43);
            case FeaturesID.Onet:
                return HOUtilities.GetGlobalLevelStar(0) >= 20;
            case FeaturesID.M3Drop:
                return HOUtilities.GetHOPlayedCount() >= 50;
            case FeaturesID.SendMagnifier:
                return Core.Instance.influenceManager.GetLevel() >= 3;
            default:
                // Any id without a case lands here, Storage included, so callers must ask only
                // about the listed features.
                throw (new System.Exception("Feature id not found! Feature: " + id));
        }
    }

    public string GetFeatureName(FeaturesID id)
    {
        switch (id)
        {
            case FeaturesID.ItemCollection:
                return LeanLocalization.GetTranslationText("item_collection");
            case FeaturesID.Storage:
                return LeanLocalization.GetTranslationText("storage");
            case FeaturesID.ObserveMode:
                return LeanLocalization.GetTranslationText("observe_mode");
            case FeaturesID.DailyQuest:
                return LeanLocalization.GetTranslationText("daily_quest");
            case FeaturesID.Achievement:
                return LeanLocalization.GetTranslationText("achievements");
            case FeaturesID.DailyBonus:
                return LeanLocalization.GetTranslationText("daily_bonus");
            case FeaturesID.Chest:
                return LeanLocalization.GetTranslationText("treasure_chest");
            case FeaturesID.Cat:
                return LeanLocalization.GetTranslationText("pet_menu");
            case FeaturesID.Shop:
                return LeanLocalization.GetTranslationText("shop");
            case FeaturesID.SendMagnifier:
                return LeanLocalization.GetTranslationText("give_magnifier");
            default:
                // Only ten ids have names. Any other, such as HOCoin or Onet, throws here.
                throw (new System.Exception("Feature name not found! Feature: " + id));
        }
    }

    public string GetLockedDescription(FeaturesID id)
    {
        // The key is built from the enum's numeric value plus one, so an id with value 0 reads
        // "feature_desc_1". Reordering the enum changes which text each feature gets.
        return LeanLocalization.GetTranslationText("feature_desc_" + ((int)id + 1));
    }
}
