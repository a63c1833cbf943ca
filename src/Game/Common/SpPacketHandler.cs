using System.Collections.Generic;
using UnityEngine;

namespace Game.Common
{
    /// <summary>
    /// Sprites of one atlas by name; loading another atlas replaces them.
    /// </summary>
    public class SpPacketHandler
    {
        private Dictionary<string, Sprite> _spriteMap = new Dictionary<string, Sprite>();

        public IEnumerator<float> InitSpPacket(string atlasName)
        {
            _spriteMap.Clear();

            foreach (Sprite sprite in Resources.LoadAll<Sprite>("Atlas/" + atlasName))
            {
                _spriteMap[sprite.name] = sprite;
            }
            yield break;
        }

        /// <summary>
        /// Returns null for a name the atlas does not hold.
        /// </summary>
        public Sprite GetSprite(string spriteName)
        {
            _spriteMap.TryGetValue(spriteName, out Sprite sprite);
            return sprite;
        }
    }
}
