/*
 * Completes the task through SetProgress(1) when the Facebook manager raises its login event. It
 * listens for that event only between Start and Stop.
 */
namespace Elvevan.HM4
{
    /// <summary>
    /// Completes on the first Facebook login.
    /// </summary>
    public class FacebookConnectQuestTask : TriggerOnceAbstractQuestTask
    {
        FacebookManager fbm;

        public FacebookConnectQuestTask(FacebookManager fbm)
        {
            this.fbm = fbm;
        }

        public override void Start()
        {
            fbm.LoggedIn += LoggedInHandler;
        }

        public override void Stop()
        {
            fbm.LoggedIn -= LoggedInHandler;
        }

        /// <summary>
        /// The Facebook ID passed in is not used.
        /// </summary>
        void LoggedInHandler(string fbId)
        {
            SetProgress(1);
        }
    }
}
