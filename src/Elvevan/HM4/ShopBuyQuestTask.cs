/*
 * Adds the purchased quantities from "SHOP_BUY" messages to progress. It counts only one item
 * name, or any item when the name is empty.
 */
namespace Elvevan.HM4
{
    public class ShopBuyQuestTask : CounterAbstractQuestTask
    {
        MessageBus mb;
        string itemName;

        public ShopBuyQuestTask(string itemName, int targetCount, MessageBus mb) : base(targetCount)
        {
            this.mb = mb;
            this.itemName = itemName;
        }

        public ShopBuyQuestTask(int targetCount, MessageBus mb) : this(string.Empty, targetCount, mb)
        {
            this.mb = mb;
        }

        public override void Start()
        {
            mb.Register("SHOP_BUY", MessageHandler);
        }

        public override void Stop()
        {
            mb.Unregister("SHOP_BUY", MessageHandler);
        }

        void MessageHandler(object[] args)
        {
            // Each message carries the item name at args[0] and an int quantity at args[1].
            // Example: a task for a named item that receives that name with quantity 3 gains 3,
            // and messages for other names are skipped.
            string itemName = (string)args[0];
            int quantity = (int)args[1];
            if (!string.IsNullOrEmpty(this.itemName) && this.itemName != itemName)
                return;

            SetProgress(GetProgress() + quantity);
        }
    }
}
