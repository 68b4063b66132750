/*
 * Wraps the player's stock of amulets and boosters: static facts (cooldown flag, type, name,
 * price) come from the BoosterData table keyed by the id's enum name, and counts come from the
 * storage manager. ValidateThenApplyEffect decides only whether to open the use-booster window;
 * UseAsBooster then applies the effect, removes the items and raises AmuletUsedAsBooster. A
 * booster without a cooldown is tracked in the saved pendingAmulets list, while one with a
 * cooldown is tracked by a running cooldown. IsAmuletActive, GetTotalActiveAmulets and
 * EndAmuletEffect all read from those same two places.
 */
using UnityEngine;
using System;

public class AmuletsManager
{
    /// <summary>
    /// Length in seconds that a chronograph adds to a timer.
    /// </summary>
    public const float CHRONOGRAPH_TIMER_EXTEND_DURATION = 60.0f;

    // Booster Values
    public const int CANDY_AMOUNT = 10;
    public const int CHOCOLATE_AMOUNT = 25;
    public const int HAMBURGER_AMOUNT = 50;
    public const int RORY_SANDWICH_AMOUNT = 200;
    public const int RORY_LUNCHBOX_AMOUNT = 400;
    public const int STAMINA_DRINK_AMOUNT = 10;

    // Amulet Values
    public const float FAIRY_PENDANT_AMOUNT = 0.8f;
    public const float HOURGLASS_AMOUNT = 0.5f;
    public const float FIRST_GRADE_OCHA_AMOUNT = 0.2f;
    public const float MANEKI_NEKO_AMOUNT = 3.0f;
    public const float COIN_BOX_AMOUNT = 0.5f;
    public const int SHEEP_TOKEN_CHANCE_AMOUNT = 15;
    public const float GRADUATION_CAP_AMOUNT = 0.15f;
    public const int EXPRESS_PASS_AMOUNT = 5;
    public const int REGULAR_PASS_AMOUNT = 1;
    public const float FOUR_LEAF_CLOVER_AMOUNT = 30.0f;

    // Durations
    public const float TORTOISE_TOKEN_DURATION = 120.0f;
    public const float PHOENIX_TOKEN_DURATION = 60.0f;
    public const float TORTOISE_TOKEN_REFILL_DURATION = 1.0f;
    public const float PHOENIX_TOKEN__REFILL_DURATION = 1.0f;
    public const float FAIRY_PENDANT_DURATION = 30.0f;
    public const float MANEKI_NEKO_DURATION = 15.0f;
    public const float COIN_BOX_DURATION = 30.0f;
    public const float SHEEP_TOKEN_DURATION = 30.0f;
    public const float OWL_TOKEN_DURATION = 30.0f;
    public const float GRADUATION_CAP_DURATION = 30.0f;
    public const float FOUR_LEAF_CLOVER_DURATION = 30.0f;
    public const float EXPERT_TICKET_DURATION = 240f;

    /// <summary>
    /// Handler signature for both usage events; count is the count passed to the Use call, not the
    /// number still owned.
    /// </summary>
    public delegate void AmuletUsed(object sender, AmuletID amuletId, int count);
    public AmuletUsed AmuletUsedInGame;
    public AmuletUsed AmuletUsedAsBooster;

    public AmuletsManager()
	{
    
    }

    public bool HasCooldown(AmuletID id)
    {
        // Every lookup below fetches the row by the enum member's name, so each AmuletID needs a
        // BoosterData row with exactly that key.
        return Google2u.BoosterData.Instance.GetRow(id.ToString())._HasCooldown;
    }

    public bool IsHelper(AmuletID id)
    {
        // Compared with Equals, so the match is case-sensitive: only the exact text "helper"
        // counts.
        return Google2u.BoosterData.Instance.GetRow(id.ToString())._Type.Equals("helper");
    }

    public string GetName(AmuletID id)
    {
        return Google2u.BoosterData.Instance.GetRow(id.ToString())._Name;
    }

    public string GetDescription(AmuletID id)
    {
        // The localization key comes from the table name: it is converted to snake case, its
        // apostrophes are removed and "_description" is appended.
        return Lean.Localization.LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(GetName(id)).Replace("'", string.Empty) + "_description");
    }

    public int GetPrice(AmuletID id)
    {
        return Google2u.BoosterData.Instance.GetRow(id.ToString())._Price;
    }

    public string GetPriceType(AmuletID id)
    {
        return Google2u.BoosterData.Instance.GetRow(id.ToString())._PriceType;
    }

    public AmuletType GetAmuletType(AmuletID id)
    {
        // The table's _Type text must parse as an AmuletType member; IsHelper compares the same
        // column as raw text.
        return Utilities.ParseEnum<AmuletType>(Google2u.BoosterData.Instance.GetRow(id.ToString())._Type);
    }

    public CooldownID GetCooldownID(AmuletID id)
    {
        // Maps by name, so a CooldownID member must exist with the same name as the amulet, for
        // example FairyPendant to FairyPendant.
        return Utilities.ParseEnum<CooldownID>(id.ToString());
    }

    public int GetOwnedCount(AmuletID id)
    {
        return Core.Instance.storageManager.GetItemCount(id);
    }

    /// <summary>
    /// Removes the items and raises AmuletUsedInGame without applying any effect, so the caller
    /// must carry out the in-game effect itself.
    /// </summary>
    public bool UseInGame(AmuletID id, int count = 1, bool useAnim = true, Vector2 fromPosition = default(Vector2)) {
        // The guard only requires at least one owned item, whatever count is asked for; false
        // means nothing was removed and no event fired.
        if (Core.Instance.storageManager.GetItemCount(id) > 0) {
			
            Core.Instance.storageManager.RemoveItem(id, count, useAnim, fromPosition);

            if(AmuletUsedInGame != null) {
                AmuletUsedInGame(this, id, count);
            }
    
            return true;
        }

        return false;
    }

	/// <summary>
	/// Unlike UseInGame, this applies the effect through ApplyEffect first and only then removes
	/// the items and raises AmuletUsedAsBooster.
	/// </summary>
	public bool UseAsBooster(AmuletID id, int count = 1, bool useAnim = true, Vector2 fromPosition = default(Vector2)) {
		if (Core.Instance.storageManager.GetItemCount(id) > 0) {
			ApplyEffect(id);

			Core.Instance.storageManager.RemoveItem(id, count, useAnim, fromPosition);

			if(AmuletUsedAsBooster != null) {
				AmuletUsedAsBooster(this, id, count);
			}

			return true;
		}

		return false;
	}

    /// <summary>
    /// Runs before anything is spent: each failed check shows an info window and returns, and a
    /// passing check only opens the confirmation window, which carries the id.
    /// </summary>
    public void ValidateThenApplyEffect(AmuletID id)
    {
        if (GetAmuletType(id) == AmuletType.Booster)
        {
            if (IsAmuletActive(id))
            {
                // already on
                Core.Instance.windowManager.ShowWindow("AllScene/WInfo", Lean.Localization.LeanLocalization.GetTranslationText("booster") + "|" + Lean.Localization.LeanLocalization.GetTranslationText("amulet_in_use"));
                return;
            }
			else if (GetTotalActiveAmulets() >= 3)
			{
				// more than allowed amulet on
				Core.Instance.windowManager.ShowWindow("AllScene/WInfo", Lean.Localization.LeanLocalization.GetTranslationText("max_amulet") + "|" + Lean.Localization.LeanLocalization.GetTranslationText("max_amulet_desc"));
				return;
			}

        }

        switch (id)
        {
            case AmuletID.Candy:
            case AmuletID.Chocolate:
            case AmuletID.Hamburger:
            case AmuletID.RorysSandwich:
            case AmuletID.RorysLunchbox:
                // The full-energy refusal applies only when currentDialogueId is negative, so
                // while a dialogue is running a food item can still be used on full energy.
                if(Core.Instance.energyManager.isFull && Core.Instance.dialogueManager.currentDialogueId < 0) {
                    // Full stamina
                    Core.Instance.windowManager.ShowWindow("AllScene/WInfo", Lean.Localization.LeanLocalization.GetTranslationText("energy_full") + "|" + Lean.Localization.LeanLocalization.GetTranslationText("energy_full_info"));
                    return;
                }
                break;

            case AmuletID.StaminaDrink:
                if (Core.Instance.socialEnergyManager.isFull)
                {
                    // Full stamina
                    Core.Instance.windowManager.ShowWindow("AllScene/WInfo", Lean.Localization.LeanLocalization.GetTranslationText("social_energy_full") + "|" + Lean.Localization.LeanLocalization.GetTranslationText("social_energy_full_info"));
                    return;
                }
                break;
		
		    case AmuletID.ExpressPass:
		    case AmuletID.RegularPass:
                if(Core.Instance.ticketManager.isFull) {
                    Core.Instance.windowManager.ShowWindow("AllScene/WInfo", Lean.Localization.LeanLocalization.GetTranslationText("max_ticket") + "|" + Lean.Localization.LeanLocalization.GetTranslationText("max_ticket_info"));
                    return;
                }
                break;
        }

        // Ask if player wants to an use their booster
        Core.Instance.windowManager.ShowWindow("LevelSelect/WUseBooster", id);
    }

	void ApplyEffect(AmuletID id) {
        // Boosters without a cooldown are recorded as pending in the save data; IsAmuletActive and
        // EndAmuletEffect read this list, and GetTotalActiveAmulets counts it.
        if (GetAmuletType(id) == AmuletType.Booster && !HasCooldown(id))
        {
            // Save booster as pending
            SaveManager.playerData.pendingAmulets.Add(id);
        }

        switch (id)
        {
            #region Energy
            case AmuletID.Candy:
            case AmuletID.Chocolate:
            case AmuletID.Hamburger:
            case AmuletID.RorysSandwich:
            case AmuletID.RorysLunchbox:
                // The array must follow the enum order of the five food ids, starting from Candy.
                int[] energyAmount = {CANDY_AMOUNT,	CHOCOLATE_AMOUNT, HAMBURGER_AMOUNT, RORY_SANDWICH_AMOUNT, RORY_LUNCHBOX_AMOUNT};
                // If Hamburger is the third of the five members after Candy, the index is 2 and 50
                // energy is added.
                int index = (int)id - (int)AmuletID.Candy;

                Core.Instance.energyManager.Add(energyAmount[index]);
                break;
            #endregion

            #region Tokens
            case AmuletID.TortoiseToken:
                // Each token starts two cooldowns: the main effect (120 s for the tortoise) and a
                // one-second refill cooldown under its own id.
                Core.Instance.cooldownManager.StartCooldown(GetCooldownID(id), TORTOISE_TOKEN_DURATION);
                Core.Instance.cooldownManager.StartCooldown(CooldownID.TortoiseTokenRefill, TORTOISE_TOKEN_REFILL_DURATION);
                break;
            case AmuletID.PhoenixToken:
                Core.Instance.cooldownManager.StartCooldown(GetCooldownID(id), PHOENIX_TOKEN_DURATION);
                Core.Instance.cooldownManager.StartCooldown(CooldownID.PhoenixTokenRefill, PHOENIX_TOKEN__REFILL_DURATION);
                break;
            #endregion

            #region Amulets
            case AmuletID.FairyPendant:
                Core.Instance.cooldownManager.StartCooldown(GetCooldownID(id), FAIRY_PENDANT_DURATION);
                break;
            case AmuletID.ManekiNeko:
                Core.Instance.cooldownManager.StartCooldown(GetCooldownID(id), MANEKI_NEKO_DURATION);
                break;
            case AmuletID.CoinBox:
                Core.Instance.cooldownManager.StartCooldown(GetCooldownID(id), COIN_BOX_DURATION);
                break;
            case AmuletID.SheepToken:
                Core.Instance.cooldownManager.StartCooldown(GetCooldownID(id), SHEEP_TOKEN_DURATION);
                break;
            case AmuletID.OwlToken:
                Core.Instance.cooldownManager.StartCooldown(GetCooldownID(id), OWL_TOKEN_DURATION);
                break;
            case AmuletID.GraduationCap:
                Core.Instance.cooldownManager.StartCooldown(GetCooldownID(id), GRADUATION_CAP_DURATION);
                break;
            case AmuletID.FourLeafClover:
                Core.Instance.cooldownManager.StartCooldown(GetCooldownID(id), FOUR_LEAF_CLOVER_DURATION);
                break;
            #endregion

            #region Passes
            case AmuletID.StaminaDrink:
                Core.Instance.socialEnergyManager.Add(STAMINA_DRINK_AMOUNT);
                break;
            case AmuletID.ExpressPass:
                Core.Instance.ticketManager.Add(EXPRESS_PASS_AMOUNT);
                break;
            case AmuletID.RegularPass:
				Core.Instance.ticketManager.Add(REGULAR_PASS_AMOUNT);
                break;
            #endregion

            #region Expert Ticket
		    case AmuletID.ExpertTicket:
			    // The ticket gives two effects that run for the same 240 minutes: unlimited energy and
			    // double minigame reward.
			    Core.Instance.cooldownManager.StartCooldown(CooldownID.UnlimitedEnergy, EXPERT_TICKET_DURATION);
			    Core.Instance.cooldownManager.StartCooldown(CooldownID.DoubleMinigameReward, EXPERT_TICKET_DURATION);
			    break;
		    #endregion
        }
    }

    public int GetTotalActiveAmulets()
    {
        int result = 0;

        // Walks every CooldownID from FairyPendant to SheepToken inclusive, so the count depends
        // on those members staying next to each other in the enum.
        for (int i = (int)CooldownID.FairyPendant; i <= (int)CooldownID.SheepToken; i++)
        {
            CooldownID id = (CooldownID)i;

            if (Core.Instance.cooldownManager.IsOnCooldown(id))
            {
                result++;
            }
        }

        // Boosters without a cooldown never appear in that loop, so they are counted through the
        // pending list instead.
        result += SaveManager.playerData.pendingAmulets.Count;

        return result;
    }

    /// <summary>
    /// Only Booster-type ids can be active; the check matches where ApplyEffect stored them, either
    /// the pending list or a running cooldown.
    /// </summary>
    public bool IsAmuletActive(AmuletID id) {
        if(GetAmuletType(id) == AmuletType.Booster) {
            if(!HasCooldown(id) && SaveManager.playerData.pendingAmulets.Contains(id)) {
                return true;
            }
            else if(HasCooldown(id) && Core.Instance.cooldownManager.IsOnCooldown(GetCooldownID(id))) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Undoes activation through the same two paths as IsAmuletActive and changes nothing if the
    /// amulet is not active.
    /// </summary>
    public void EndAmuletEffect(AmuletID id) {
        if(GetAmuletType(id) == AmuletType.Booster) {
            if(!HasCooldown(id) && SaveManager.playerData.pendingAmulets.Contains(id)) {
                SaveManager.playerData.pendingAmulets.Remove(id);
            }
            else if(HasCooldown(id) && Core.Instance.cooldownManager.IsOnCooldown(GetCooldownID(id))) {
                Core.Instance.cooldownManager.EndCooldown(GetCooldownID(id));
            }
        }
    }
}
