// Stand-in for the Bones2D skeleton renderer's Armature: the Animator beside it, and the textures put into its
// slots by name.
using System.Collections.Generic;
using UnityEngine;

namespace Bones2D
{
    public class Armature : MonoBehaviour
    {
        public readonly Dictionary<string, Texture2D> slots = new Dictionary<string, Texture2D>();

        public Animator animator { get { return GetComponent<Animator>(); } }

        public void ChangeSpriteFrame(string slot, Texture2D texture, Material material, bool keepSize)
        {
            slots[slot] = texture;
        }

        public void ChangeSpriteMesh(string slot, Texture2D texture, Material material, bool keepSize)
        {
            slots[slot] = texture;
        }
    }
}
