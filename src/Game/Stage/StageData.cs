/*
 * Value type holding one stage's id, name, info text, rule text and type code. Its constructor
 * sets the five fields in that order.
 */
namespace Game.Stage {
    public struct StageData {
        public int stageID;
        public string stageName;
        public string stageInfo;
        public string stageRule;
        public int stageType;

        public StageData(int id, string name, string info, string rule, int type)
        {
            stageID = id;
            stageName = name;
            stageInfo = info;
            stageRule = rule;
            stageType = type;
        }
    }
}
