/*
 * A quest condition that can be polled, or announced between Start and Stop.
 */
namespace Elvevan.HM4.QuestSystem
{
	public interface IQuestRequirement
	{
		event RequirementPassedHandler RequirementPassed;

		bool IsRequirementPassed();
		void Start();
		void Stop();
	}
}
