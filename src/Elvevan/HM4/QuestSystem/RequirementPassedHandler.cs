/*
 * Callback raised with the requirement whose condition has passed.
 */
namespace Elvevan.HM4.QuestSystem
{
	public delegate void RequirementPassedHandler(IQuestRequirement requirement);
}
