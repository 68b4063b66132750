/*
 * Main quest: a base quest plus a character name, description and completion texts, and skipGem.
 */
using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    public class MainQuest : Quest
    {

        public string charName;
        public string descriptionText;
        public string completeText;
        public int skipGem;

        public MainQuest(int no, string questName) : base(no, questName) { }

    }
}
