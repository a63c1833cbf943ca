/*
 * Builds a random list of card types from GameFCManager and spawns CardAmount pooled cards under
 * the game panel's grid root; ResetSpawn returns them all to the pool.
 */
using System.Collections.Generic;
using Game.Core.Panel;
using UnityEngine;


namespace Game.FC
{
    public class CardSpawner
    {
        public int CardAmount {
            get => _cardAmount;
            set => _cardAmount = value;
        }

        private List<int> _cardTypeList = new List<int>();
        private int _cardAmount = 10;


        public void DoSpawn()
        {
            PanelManager.Instance.GetPanel<PanelGameFC>("Panel_GameFC").AddSwitchGridListener();
            CreateRandomCardList();
            SpawnCards();
        }

        public void ResetSpawn()
        {
            GameFCManager.Instance.spawnPool.DespawnAll();
        }

        private void CreateRandomCardList()
        {
            _cardTypeList.Clear();

            _cardTypeList.AddRange(GameFCManager.Instance.GetRandomTwiceSequence(_cardAmount));
        }

        private void SpawnCards()
        {
            var spawnPos = PanelManager.Instance.GetPanel<PanelGameFC>("Panel_GameFC").gridCardRoot;

            for (var i = 0; i < _cardAmount; i++)
            {
                // Drawing a random remaining index and removing it shuffles without replacement.
                // The list needs at least CardAmount entries, because on an empty list
                // Random.Range gives 0 and the lookup throws.
                var randomIndex = Random.Range(0, _cardTypeList.Count);
                var cardData = GameFCManager.Instance.GetSpawnCardData(_cardTypeList[randomIndex]);
                _cardTypeList.RemoveAt(randomIndex);

                // cardData goes along with the spawn as the parameter CardHandler casts back to
                // CardData.
                var card = GameFCManager.Instance.spawnPool.Spawn(spawnPos.position, spawnPos.rotation, spawnPos, cardData);
                card.transform.localScale = Vector3.one;
            }
        }
    }
}
