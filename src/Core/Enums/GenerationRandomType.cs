/*
 * Two random generation kinds, with Cave as the default zero value.
 */
namespace Core.Enums
{
    public enum GenerationRandomType
    {
        Cave,
        Perlin
    }
}
