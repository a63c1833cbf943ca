/*
 * Plain holder pairing one sprite with an array of sprites.
 */
using UnityEngine;

namespace Game.Common
{
    public class AtlasArgs
	{
		public Sprite sprite { get; set; }
	    public Sprite[] allSprites { get; set; }
	}
}
