/*
 * Compares the VIP reward manager's total spending with the threshold on demand and after each
 * spending notification. Start subscribes the handler and Stop removes it. RequirementPassed is
 * raised only from that handler, so a threshold already met before Start shows only through
 * IsRequirementPassed until the next spending event.
 */
namespace Elvevan.HM4
{
    using Elvevan.HM4.QuestSystem;

    /// <summary>
    /// Passes once the player's total in-app spending reaches iapSpending. It is checked each time
    /// spending is added, between Start and Stop.
    /// </summary>
    public class InAppPurchaseQuestRequirement : IQuestRequirement
    {
        private VIPRewardManager vipRewardManager;
        private float iapSpending;

        public InAppPurchaseQuestRequirement(float iapSpending, VIPRewardManager vipRewardManager)
        {
            this.iapSpending = iapSpending;
            this.vipRewardManager = vipRewardManager;
        }

        public event RequirementPassedHandler RequirementPassed;

        public bool IsRequirementPassed()
        {
            return this.vipRewardManager.GetTotalSpending() >= this.iapSpending;
        }

        public void Start()
        {
            this.vipRewardManager.OnSpendingAdded += this.SpendingAddedHandler;
        }

        public void Stop()
        {
            this.vipRewardManager.OnSpendingAdded -= this.SpendingAddedHandler;
        }

        private void SpendingAddedHandler()
        {
            // Once the threshold is met, every later spending event raises the event again, not
            // only the first.
            if (IsRequirementPassed() && RequirementPassed != null)
                RequirementPassed.Invoke(this);
        }
    }
}
