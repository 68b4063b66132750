/// <summary>
/// Uses the cooldown whose CooldownID has the same enum name as the booster as that booster's
/// active timer, started with the given duration.
/// </summary>
public class CustomBoosterManager
{
    public CooldownID GetCooldownID(CustomBoosterID id)
    {
        return Utilities.ParseEnum<CooldownID>(id.ToString());
    }

    public void ApplyEffect(CustomBoosterID id, float duration)
    {
        Singleton<Core>.Instance.cooldownManager.StartCooldown(GetCooldownID(id), duration);
    }

    public bool IsActive(CustomBoosterID id)
    {
        return Singleton<Core>.Instance.cooldownManager.IsOnCooldown(GetCooldownID(id));
    }
}
