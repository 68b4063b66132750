/*
 * Manages the player's social energy, stored as socialEnergy and maxSocialEnergy in
 * SaveManager.playerData, on top of GlobalPanelBase's add and subtract. TrySubtract spends only
 * when enough is held. When it is short, HandleNotEnoughAmount first offers a Stamina Drink from
 * storage, then the shop if that feature is unlocked, and otherwise a plain info window. Spending
 * from a full pool starts the SocialEnergy refill cooldown.
 */
using UnityEngine;
using Lean.Localization;
	
public class SocialEnergyManager : GlobalPanelBase
{
	#region Constants
	/// <summary>
	/// Subtract passes this refill cooldown to the cooldown manager when spending from a full pool.
	/// </summary>
	public const float REFILL_BASE_COOLDOWN = 5f;

	public const int SEND_ENERGY_AMOUNT = 1;
	public const int SEND_MAGNIFIER_AMOUNT = 10;
	public const int SEND_ENERGY_INFLUENCE_AMOUNT = 1;
	public const int SEND_MAGNIFIER_INFLUENCE_AMOUNT = 2;

	public const string NOT_ENOUGH_SOCIAL_ENERGY_LOCALIZATION_KEY		= "social_energy_not_enough";
	public const string WAIT_OR_BUY_BOOSTER_LOCALIZATION_KEY			= "social_energy_wait_or_buy";
	public const string ASK_USE_BOOSTER_LOCALIZATION_KEY				= "social_energy_ask_use_booster";
	public const string SEND_SUCCESS_LOCALIZATION_KEY					= "social_send_success";
	public const string SOCIAL_SEND_LIMITED_LOCALIZATION_KEY			= "social_send_limited";
	#endregion

	#region Main Methods
	void Awake()
	{
		type = GlobalPanelType.SocialEnergy;
	}

	public override void Add(double amount, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
	{
		// The sound plays only with animation, but the base class adds the amount either way.
		if (useAnimation)
		{
			SoundManager.PlayCappedSFX(SoundManager.LoadFromGroup("collect_exp"), "got_item", float.MaxValue, float.MaxValue);
		}

		base.Add(amount, useAnimation, fromPosition);
	}
	#endregion

	#region Helper Methods
	public bool isFull
	{
		get
		{
			// Full means at or above maxSocialEnergy, so a value pushed past the cap still counts
			// as full.
			if (SaveManager.playerData.socialEnergy >= SaveManager.playerData.maxSocialEnergy)
				return true;

			return false;
		}
	}

	public bool HasAmount(double amount)
	{
		return GetValue() >= amount;
	}

	/// <summary>
	/// On a shortage nothing is subtracted, and HandleNotEnoughAmount opens the matching window
	/// before false is returned.
	/// </summary>
	public bool TrySubtract(double amount, bool useAnimation = true)
	{
		if (HasAmount(amount))
		{
			Subtract(amount, useAnimation);
			return true;
		}
		else
		{
			HandleNotEnoughAmount(amount);
			return false;
		}
	}

	public void HandleNotEnoughAmount(double amountNeeded)
	{
		// This body line is shared by all three windows: the translated template is filled with
		// the social energy icon and the amount needed.
		string infoStr = string.Format(LeanLocalization.GetTranslationText("need_energy_amount"), Utilities.GetIcon("social_energy"), amountNeeded) + "\n";

		if (Core.Instance.storageManager.GetItemCount(AmuletID.StaminaDrink) > 0) // Player have Stamina Drink
		{
			Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(LeanLocalization.GetTranslationText(NOT_ENOUGH_SOCIAL_ENERGY_LOCALIZATION_KEY), infoStr + LeanLocalization.GetTranslationText(ASK_USE_BOOSTER_LOCALIZATION_KEY),
				() => { Core.Instance.storageManager.OpenWindow(); }));
		}
		else // Show notenough energy popup + buy button
		{
			if (Core.Instance.featuresManager.IsUnlocked(FeaturesID.Shop)) // Go to shop
			{
				// Confirming opens the shop on tab 0, sub-tab 1, the same target
				// TicketManager.ShowBuyShop uses.
				Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(LeanLocalization.GetTranslationText(NOT_ENOUGH_SOCIAL_ENERGY_LOCALIZATION_KEY), infoStr + LeanLocalization.GetTranslationText(WAIT_OR_BUY_BOOSTER_LOCALIZATION_KEY),
					() => { Core.Instance.windowManager.ShowWindow("LevelSelect/WShop", new WShopData { tabIdx = 0, subTabIdx = 1 } ) ; }));
			}
			else // Just show not enough energy info popup and wait for refill
			{
				// The title and body are passed as one string joined by '|'.
				Core.Instance.windowManager.ShowWindow("AllScene/WInfo", 
					LeanLocalization.GetTranslationText(NOT_ENOUGH_SOCIAL_ENERGY_LOCALIZATION_KEY) + "|" +
					infoStr + LeanLocalization.GetTranslationText(WAIT_OR_BUY_BOOSTER_LOCALIZATION_KEY));
			}
		}
	}

	public override void Subtract(double amount, bool useAnim = true)
	{
		// This is tested before subtracting, so the refill cooldown starts only when spending from
		// a full pool.
		if (isFull)
			Core.Instance.cooldownManager.StartCooldown(CooldownID.SocialEnergy, REFILL_BASE_COOLDOWN);

		base.Subtract(amount, useAnim);
	}

	public void IncreaseMaxValue(int amount)
	{
		// The new maximum is saved at once; the current value is not topped up to it.
		SaveManager.playerData.maxSocialEnergy += amount;
		SaveManager.SaveGame(true, false, false);
	}

	public override int GetMaxValue()
	{
		return SaveManager.playerData.maxSocialEnergy;
	}

	public override int GetValue()
	{
		return SaveManager.playerData.socialEnergy;
	}
	#endregion
}
