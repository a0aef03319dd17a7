using System;
using System.Collections;
using UnityEngine;

namespace WFrame
{
    /// <summary>
    /// Loads the game's art by path as coroutines; the asset reaches the callback one frame later.
    /// </summary>
    public static class AssetKit
    {
        public static IEnumerator LoadSpriteAsync(string path, Action<Sprite> callback)
        {
            yield return null;
            callback(Resources.Load<Sprite>(path));
        }

        public static IEnumerator LoadTextureAsync(string path, Action<Texture2D> callback)
        {
            yield return null;
            callback(Resources.Load<Texture2D>(path));
        }
    }
}
