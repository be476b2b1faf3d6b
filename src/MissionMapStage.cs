/*
 * One stage's mission slots plus its corruption sprite; the constructor leaves Corruption null.
 */
using System;
using UnityEngine;

[Serializable]
public struct MissionMapStage
{
    public MissionCase[] map;

    /// <summary>
    /// Sprite
    /// </summary>
    public SpriteRenderer Corruption;

    #region Constructor region

    public MissionMapStage(MissionCase[] maps)
    {
        map = maps;
        Corruption = null;
    }

    #endregion
}
