/*
 * Deals up to three random, non-repeating difference questions from one group of ArgDatabase data,
 * and raises AllFinished when the quota or the group runs out.
 */
using System.Collections.Generic;
using Game.Common;
using UnityEngine;

namespace Game.FD
{
    public class DifferenceHandler
    {
        public bool AllFinished => _allFinished;

        private bool _allFinished;
        private const int totalQuestions = 3;

        private List<DifferenceData> spawnDataPacket;
        private int _curQuestionAmount;


        public void Init(int group)
        {
            // Copying the group's list keeps the removals below from changing the database's own
            // list.
            spawnDataPacket = new List<DifferenceData>(ArgDatabase.Instance.GameFDDataPacket[group]);
            _curQuestionAmount = totalQuestions;
            _allFinished = false;
        }

        public DifferenceData GetSpawnQuestionData()
        {
            var randomIndex = Random.Range(0, spawnDataPacket.Count);
            var packet = spawnDataPacket[randomIndex];
            spawnDataPacket.RemoveAt(randomIndex);
            _curQuestionAmount--;

            // With five questions in the group, the flag is set on the third draw; with two, it is
            // set on the second. A draw from an empty list throws, so callers should stop once
            // AllFinished is true.
            if (spawnDataPacket.Count <= 0 || _curQuestionAmount <= 0) _allFinished = true;
            return packet;
        }
    }
    
    public class DifferenceData
    {
        public int dID;
        public string spriteCorrectName;
        public string spriteWrongName;
        public List<Vector2> posList;
    }
}
