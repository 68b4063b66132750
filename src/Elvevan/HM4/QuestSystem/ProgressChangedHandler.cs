/*
 * Callback for task progress changes, carrying the progress before the change.
 */
namespace Elvevan.HM4.QuestSystem
{
	public delegate void ProgressChangedHandler(IQuestTask task, int prevProgress);
}
