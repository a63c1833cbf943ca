/*
 * Defines the stuff and question records and builds each round's twenty items. The first nine
 * entries of a group always appear, and the remaining eleven are drawn at random, with repeats,
 * from the rest. The list is then dealt in random order into panel slots 0 to 19.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.FS
{
    public struct StuffData
    {
        public int sID;
        public string spStuffName;
        public bool isCorrectStuff;

        public StuffData(int _id, string _spStuffName, bool _isCorrectStuff)
        {
            sID = _id;
            spStuffName = _spStuffName;
            isCorrectStuff = _isCorrectStuff;
        }
    }

    public struct StuffQuestionData
    {
        public int sqID;
        public string question;

        public StuffQuestionData(int _id, string _question)
        {
            sqID = _id;
            question = _question;
        }
    }

    public class StuffSpawner
    {
        private List<StuffData> spawnDataPacket;

        private List<StuffQuestionData> spawnQuestionDataPacket;

        private List<StuffData> _curStuffDataList = new List<StuffData>();

        private int _stuffAmount = 20;

        public void Init(int group)
        {
            // Copies the group's lists; a group missing from either dictionary throws
            // KeyNotFoundException.
            spawnDataPacket = new List<StuffData>(Common.ArgDatabase.Instance.GameFSDataPacket[group]);

            spawnQuestionDataPacket = new List<StuffQuestionData>(Common.ArgDatabase.Instance.GameFSQDataPacket[group]);
        }

        public void DoSpawn()
        {
            CreateRandomStuffList();

            SpawnStuff();
        }

        public string GetQuestionData(int id)
        {
            // With no matching id, Find returns a default struct, whose question is null.
            return spawnQuestionDataPacket.Find(x => x.sqID == id).question;
        }

        private void CreateRandomStuffList()
        {
            _curStuffDataList.Clear();

            for (int i = 0; i < 9; i++)
            {
                _curStuffDataList.Add(spawnDataPacket[i]);
            }

            for (int i = 0; i < _stuffAmount - 9; i++)
            {
                // Needs at least ten entries; integer Random.Range draws indexes 9 to Count - 1.
                _curStuffDataList.Add(spawnDataPacket[Random.Range(9, spawnDataPacket.Count)]);
            }
        }

        private void SpawnStuff()
        {
            for (int i = 0; i < _stuffAmount; i++)
            {
                // Removing the chosen entry each time means no list position is drawn twice, so
                // all twenty are placed exactly once.
                int rand = Random.Range(0, _curStuffDataList.Count);

                Core.Panel.PanelManager.Instance.GetPanel<Core.Panel.PanelGameFS>("Panel_GameFS").SetStuffData(i, _curStuffDataList[rand]);

                _curStuffDataList.RemoveAt(rand);
            }
        }
    }
}
