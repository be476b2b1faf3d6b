using UnityEngine;

namespace SceneMain.Containers
{
    /// <summary>
    /// Scene-wide effects: the tile-set burst and the material sets DamageView picks from at random.
    /// </summary>
    public class EffectContainer : MonoBehaviour
    {
        public ParticleSystem TileSetEffect;
        public Material[] Smoke;
        public Material[] Boom;
        public Material[] SmallFire;
        public Material[] BigFire;
    }
}
