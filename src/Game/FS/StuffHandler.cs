/*
 * Represents one clickable item on the stuff-finding panel. SetData shows it with a random tint
 * and rotation. A click checks the item's correctness flag and reports to the panel; a correct
 * item is also hidden and lowers GameFSManager's remaining count, and a win is declared when that
 * count reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Audio;
using Game.Core.Panel;

namespace Game.FS
{
    public class StuffHandler : MonoBehaviour
    {
        private Image _spStuff;
        private StuffData _sData;

        public StuffData SData
        {
            get { return _sData; }
        }

        public void SetData(StuffData data)
        {
            _spStuff.sprite = GameFSManager.Instance.spHandler.GetSprite(data.spStuffName);
            _sData = data;
            // The integer range 0 to 3 picks one of the four tints in GetRandomColor.
            _spStuff.color = GetRandomColor(Random.Range(0, 4));
            _spStuff.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(0, 360f));
            gameObject.SetActive(true);
        }

        public void ResetHandler()
        {
            _spStuff.transform.localEulerAngles = Vector3.zero;
            // Clears only the rotation and sprite; the tint and active state stay as they were.
            _spStuff.sprite = null;
        }

        private void Awake()
        {
            if(_spStuff == null)
            {
                _spStuff = GetComponent<Image>();
            }

            // Registers the click handler once per object, so SetData can be called repeatedly
            // afterwards.
            EventTriggerListener.Get(gameObject).onClick = OnClickCheckStuff;
        }

        private void OnClickCheckStuff(GameObject btn)
        {
            if(_sData.isCorrectStuff)
            {
                PanelManager.Instance.GetPanel<PanelGameFS>("Panel_GameFS").ShowGetCorrectStuff(_sData.spStuffName);

                gameObject.SetActive(false);

                // Reaching zero here triggers GameFSWin below; a wrong click leaves the count
                // unchanged, but the zero check still runs.
                GameFSManager.Instance.CurLeftStuffAmount--;
            }
            else
            {
                PanelManager.Instance.GetPanel<PanelGameFS>("Panel_GameFS").ShowGetWrongStuff();
            }

            if(GameFSManager.Instance.CurLeftStuffAmount == 0)
            {
                GameFSManager.Instance.GameFSWin();
            }
        }

        private Color GetRandomColor(int id)
        {
            Color c = Color.white;

            // Any id outside 0 to 3 keeps white.
            if (id == 0)
            {
                c = new Color32(160, 11, 11, 255);
            }
            else if (id == 1)
            {
                c = new Color32(0, 111, 27, 255);
            }
            else if (id == 2)
            {
                c = new Color32(65, 137, 224, 255);
            }
            else if (id == 3)
            {
                c = new Color32(193, 67, 17, 255);
            }

            return c;
        }
    }
}
