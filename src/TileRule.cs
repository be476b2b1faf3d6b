/*
 * Holds a tile preset name and its code lists; GetRandomArrayItem returns a uniform random element
 * of the given array and throws on an empty one.
 */
using UnityEngine;

public class TileRule
{
    /// <summary>
    /// Base Tile
    /// </summary>
    public string PresetName { get; set; }

    /// <summary>
    /// Tile Package
    /// </summary>
    public string[] Code { get; set; }

    public string[] OneSideLinkTile { get; set; }
    public string[] TwoSideLinkTile { get; set; }
    public string[] ThreeSideLinkTile { get; set; }
    
    public string GetRandomArrayItem(string[] array)
    {
        return array[Random.Range(0, array.Length)];
    }

}
