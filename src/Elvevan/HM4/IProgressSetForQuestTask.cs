using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// A task whose progress is one number that the quest managers save and put back.
    /// </summary>
    public interface IProgressSetForQuestTask : IQuestTask
    {
        void SetProgress(int progress);
    }
}
