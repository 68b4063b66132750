/*
 * A quest task reporting progress as number, text and ratio, and judging completion for a given
 * progress value.
 */
namespace Elvevan.HM4.QuestSystem
{
	public interface IQuestTask
	{
		event ProgressChangedHandler ProgressChanged;

		string GetDescription();
		int GetProgress();
		string GetProgressString();
		float GetProgressRatio();
		bool IsComplete(int progress);
		void Start();
		void Stop();
		bool ShouldRetainInComplete();
	}
}
