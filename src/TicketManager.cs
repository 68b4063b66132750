/*
 * Tracks the player's tickets in SaveManager.playerData, with currentTicket as the value and
 * maxTicket as the cap, on top of GlobalPanelBase's add and subtract. Spending from a full pool
 * starts the Ticket refill cooldown. When tickets run short, TrySubtract steers the player first
 * to a pass in storage, then to the shop if that feature is unlocked, and otherwise to a plain
 * info window.
 */
using UnityEngine;
	
/// <summary>
/// Ticket panel, built like the social energy panel, with a 180-minute refill (cooldowns are in minutes).
/// </summary>
public class TicketManager : GlobalPanelBase
{
	#region Constants
	public const float REFILL_BASE_COOLDOWN = 180.0f;
	#endregion

	#region Main Methods
	void Awake()
	{
		type = GlobalPanelType.Ticket;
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
			// Full means at or above maxTicket, so a count pushed past the cap still counts as
			// full.
			if (SaveManager.playerData.currentTicket >= SaveManager.playerData.maxTicket)
				return true;

			return false;
		}
	}

	public bool HasAmount(double amount)
	{
		return GetValue() >= amount;
	}

	/// <summary>
	/// Returns false without spending when short; the window chosen depends first on owning a
	/// RegularPass or ExpressPass and then on whether the shop feature is unlocked.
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
			
			if (Core.Instance.storageManager.GetItemCount(AmuletID.RegularPass) > 0 || Core.Instance.storageManager.GetItemCount(AmuletID.ExpressPass) > 0)
			{
				Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation", 
					new WConfirmationData(Lean.Localization.LeanLocalization.GetTranslationText("not_enough_ticket"),
					Lean.Localization.LeanLocalization.GetTranslationText("use_ticket_amulet"), () =>
					{
						// Confirming only opens the storage window, where the player can use a
						// pass.
						Core.Instance.storageManager.OpenWindow();
					}));
			}
			else if (Core.Instance.featuresManager.IsUnlocked(FeaturesID.Shop))
			{
				Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation", 
					new WConfirmationData(Lean.Localization.LeanLocalization.GetTranslationText("not_enough_ticket"),
					Lean.Localization.LeanLocalization.GetTranslationText("enable_ticket_info"), () =>
					{
						ShowBuyShop();
					}));
			}
			else
			{
				ShowNotEnoughInfo();
			}

			return false;
		}
	}

	public override void Subtract(double amount, bool useAnim = true)
	{
		// This is checked before subtracting, so only a spend from a full pool starts the refill
		// timer.
		if (isFull)
			Core.Instance.cooldownManager.StartCooldown(CooldownID.Ticket, REFILL_BASE_COOLDOWN);

		base.Subtract(amount, useAnim);
	}


	public override int GetMaxValue()
	{
		return SaveManager.playerData.maxTicket;
	}

	public override int GetValue()
	{
		return SaveManager.playerData.currentTicket;
	}
	
	public void ShowNotEnoughInfo()
	{
		// The title and body are passed as one string joined by '|'.
		Core.Instance.windowManager.ShowWindow("AllScene/WInfo", Lean.Localization.LeanLocalization.GetTranslationText("not_enough_ticket") + "|" +
															Lean.Localization.LeanLocalization.GetTranslationText("not_enough_ticket_info"));
	}

	public void ShowBuyShop()
	{
		// Opens the shop on tab 0, sub-tab 1, the same target the social energy shortage uses.
		Core.Instance.windowManager.ShowWindow("LevelSelect/WShop", new WShopData { tabIdx = 0, subTabIdx = 1 });
	}
	#endregion
}
