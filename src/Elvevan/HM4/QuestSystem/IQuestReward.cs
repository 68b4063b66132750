/*
 * A quest reward that can be claimed and shown as amount text.
 */
namespace Elvevan.HM4.QuestSystem
{
	public interface IQuestReward
	{
		void ClaimReward();
		string GetAmountString();
	}
}
