/*
 * Holds one stage's skill tutorial content. skillModel, skillIcon and skillStepIcon are sprite
 * names that PanelSkillInfo resolves through SpPacketHandler.
 */
using System.Collections.Generic;

namespace Game.Core.Panel
{
    public class SkillInfoData
    {
        public struct SkillStep
        {
            public string skillStepIcon;
            public string skillStepInfo;

            public SkillStep(string _skillStepIcon, string _skillStepInfo)
            {
                skillStepIcon = _skillStepIcon;
                skillStepInfo = _skillStepInfo;
            }
        }

        public string skillName;
        public string skillModel;
        public string skillInfo;
        public string skillIcon;

        public string GameInfo;

        /// <summary>
        /// List order sets the step pages: entry 0 is page 1.
        /// </summary>
        public List<SkillStep> skillStepList;
    }
}
