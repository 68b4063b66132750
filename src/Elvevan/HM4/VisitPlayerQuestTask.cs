namespace Elvevan.HM4
{
    public class VisitPlayerQuestTask : CounterAbstractQuestTask
    {
        MessageBus mb;
        // if null or empty, no matter who visited a player, it'll count as progress
        string playfabId;
        // friend only means as long as you visited your friend, it'll count as progress
        bool friendOnly;

        /// <summary>
        /// This constructor is private; the public ones choose which filters are used.
        /// </summary>
        VisitPlayerQuestTask(string playfabId, bool friendOnly, int targetCount, MessageBus mb) : base(targetCount)
        {
            this.mb = mb;
            this.playfabId = playfabId;
            this.friendOnly = friendOnly;
        }

        public VisitPlayerQuestTask(bool friendOnly, int targetCount, MessageBus mb)
            : this(string.Empty, friendOnly, targetCount, mb)
        {
        }

        /// <summary>
        /// Visiting a specific player needs only one visit.
        /// </summary>
        public VisitPlayerQuestTask(string playfabId, MessageBus mb) : this(playfabId, false, 1, mb)
        {
        }

        public VisitPlayerQuestTask(int targetCount, MessageBus mb) : this(string.Empty, false, targetCount, mb)
        {
        }

        public override void Start()
        {
            mb.Register("VISIT_PLAYER", MessageHandler);
        }

        public override void Stop()
        {
            mb.Unregister("VISIT_PLAYER", MessageHandler);
        }

        void MessageHandler(object[] obj)
        {
            // obj[0] is the visited player's id. It is only checked when an id filter is set.
            if (!string.IsNullOrEmpty(playfabId) && playfabId != (string)obj[0])
                return;
            // obj[2] marks whether the visited player is a friend.
            if (friendOnly && !(bool)obj[2])
                return;
            // Each visit that passes both filters adds one.
            SetProgress(GetProgress() + 1);
        }
    }
}
