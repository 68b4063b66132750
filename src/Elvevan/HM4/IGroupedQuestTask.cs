/*
 * Returns a list of quest tasks that an implementer holds together.
 */
using Elvevan.HM4.QuestSystem;
using System.Collections.Generic;

namespace Elvevan.HM4
{
    public interface IGroupedQuestTask
    {
        List<IQuestTask> GetTasks();
    }
}
