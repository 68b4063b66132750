namespace Elvevan.HM4.QuestSystem
{
	/// <summary>
	/// For tasks whose progress is saved as text rather than a single number.
	/// </summary>
	public interface ICompositeProgressSetForQuestTask
	{
		string GetCompositeProgress();
		void SetCompositeProgress(string progress);
	}
}
