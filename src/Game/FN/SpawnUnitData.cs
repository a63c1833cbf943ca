/*
 * Plain per-unit record filled from GameFN sheet rows by ArgDatabase.
 */
using System.Collections.Generic;

namespace Game.FN
{
    public class SpawnUnitData
    {
        public string spriteName;

        public List<string> slicedSpNameList;

        public string effect;

        public int score;

        public bool isCorrectUnit;
    }
}
