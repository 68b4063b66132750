/*
 * Gives callers a Quest looked up by its number.
 */
namespace Elvevan.HM4.QuestSystem
{
	public interface IQuestProvider
	{
		Quest GetQuest(int no);
	}
}
