/*
 * Loads a sprite by path from Unity's Resources folders and returns it. If the sprite is absent,
 * the result is null, and the miss is logged as an error for required sprites or as a plain
 * message for optional ones. If loading throws, required sprites log and rethrow, while optional
 * ones return null.
 */
using System;
using UnityEngine;

namespace Utils
{
    public class AssetBundleLoader
    {
        public static Sprite GetSprite(string assetName, bool optional = false)
        {
            try
            {
                var sprite = Resources.Load<Sprite>(assetName);

                if (sprite == null)
                {
                    if (!optional)
                    {
                        Debug.LogError("Image " + assetName + " missing");
                    }
                    else
                    {
                        Debug.Log("Image " + assetName + " missing");
                    }
                }

                return sprite;
            }
            catch (Exception)
            {
                if (!optional)
                {
                    Debug.LogError("Image " + assetName + " missing");
                    throw;
                }

                return null;
            }
        }
    }
}
