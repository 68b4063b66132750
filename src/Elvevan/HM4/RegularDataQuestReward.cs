using Elvevan.HM4.QuestSystem;
using System.Collections.Generic;

namespace Elvevan.HM4
{
    /// <summary>
    /// A reward written as regular text, for example "5 money". The text is parsed in amount-first
    /// form when built, so text that does not parse throws here. Claiming grants every parsed record;
    /// the first one is what is shown.
    /// </summary>
    public class RegularDataQuestReward : IQuestReward
    {
        private List<RegularData> regulars;
        private RegularData data;

        public RegularDataQuestReward(string regularText)
        {
            regulars = Utilities.ParseRegular(regularText, ParseRegularFormat.NormalWithAmount);
            data = regulars[0];
        }

        public void ClaimReward()
        {
            Utilities.AddRegular(regulars);
        }

        public string GetAmountString()
        {
            return data.amount.ToString();
        }

        public string GetTexture()
        {
            return data.texture;
        }

        public RegularType GetRewardType()
        {
            return data.type;
        }

        public string GetTitle()
        {
            return Utilities.ToTitleCase(data.name);
        }
    }
}
