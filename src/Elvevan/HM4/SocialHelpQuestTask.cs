/*
 * Counts "SOCIAL_HELP" messages into progress, with an optional name filter. An empty name counts
 * every message. The name "wishlist_items" counts only messages whose name parses as an ItemID.
 * Any other name must match the message name exactly.
 */
using System;

namespace Elvevan.HM4
{
    public class SocialHelpQuestTask : CounterAbstractQuestTask
    {
        MessageBus messageBus;
        string name = string.Empty;

        public SocialHelpQuestTask(int targetCount, string name, MessageBus messageBus) : base(targetCount)
        {
            this.messageBus = messageBus;
            this.name = name;
        }

        public SocialHelpQuestTask(int targetCount, MessageBus messageBus) : this(targetCount, string.Empty, messageBus)
        {
        }

        public override void Start()
        {
            messageBus.Register("SOCIAL_HELP", MessageHandler);
        }

        public override void Stop()
        {
            messageBus.Unregister("SOCIAL_HELP", MessageHandler);
        }

        void MessageHandler(object[] obj)
        {
            string name = (string)obj[0];
            if (!string.IsNullOrEmpty(this.name))
            {
                if (this.name == "wishlist_items")
                {
                    try
                    {
                        // The parse result is discarded and the call serves only as a check. The
                        // catch treats any exception from the parse or from
                        // RemoveSpacesAndAposthropes as a non-match and drops the message.
                        Utilities.ParseEnum<ItemID>(name.RemoveSpacesAndAposthropes());
                    }
                    catch(Exception)
                    {
                        return;
                    }
                }
                else if (this.name != name)
                {
                    return;
                }
            }

            // A message without a second argument counts as 1; otherwise obj[1] gives the amount.
            // For example, {"x", 4} adds 4.
            int count = 1;
            if (obj.Length > 1)
            {
                count = (int)obj[1];
            }

            SetProgress(GetProgress() + count);
        }
    }
}
