/*
 * Adds each invitation's friend count to the stored counter while started. Listeners hear of it
 * only when the total changes.
 */
namespace Elvevan.HM4
{
    /// <summary>
    /// Counts friends invited, adding the size of each invitation.
    /// </summary>
    public class FacebookInviteQuestTask : CounterAbstractQuestTask
    {
        FacebookManager fbm;

        public FacebookInviteQuestTask(int targetCount, FacebookManager fbm) : base(targetCount)
        {
            this.fbm = fbm;
        }

        public override void Start()
        {
            fbm.InvitedFriends += InvitedFriendsHandler;
        }

        public override void Stop()
        {
            fbm.InvitedFriends -= InvitedFriendsHandler;
        }

        /// <summary>
        /// An invitation of 3 friends moves progress from 2 to 5, and a count of 0 raises nothing.
        /// </summary>
        void InvitedFriendsHandler(int invitationCount)
        {
            SetProgress(GetProgress() + invitationCount);
        }
    }
}
