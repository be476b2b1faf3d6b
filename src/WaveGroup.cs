/*
 * Pairs a list of OrxPrefab instances with their Wave data; the parameterless constructor starts
 * with an empty list and WaveInfo left unset.
 */
using GameData;
using SceneMain.Prefabs.Units;
using System.Collections.Generic;

public class WaveGroup
{
    public List<OrxPrefab> OrxGroup;
    public Wave WaveInfo;

    public WaveGroup()
    {
        OrxGroup = new List<OrxPrefab>();
    }

    public WaveGroup(List<OrxPrefab> orxs, Wave wave)
    {
        OrxGroup = orxs;
        WaveInfo = wave;
    }
}
