namespace Elvevan.HM4
{
    /// <summary>
    /// A task that offers the player a button; GetAction is what the button runs.
    /// </summary>
    public interface IQuestTaskWithAction
    {
        System.Action GetAction();
        string GetActionLabel();
    }
}
