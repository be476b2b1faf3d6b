// Stand-in for UnityEngine.LayerMask: a bit per layer; the layer names are the project's.
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] _names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "2D Tile Body", "2D Buildings", "2D Drafts", "3D Orx", "3D Buidings", "3D Warriors"
        };

        public int value;

        public static int NameToLayer(string layerName) => System.Array.IndexOf(_names, layerName);

        public static string LayerToName(int layer) => layer >= 0 && layer < _names.Length ? _names[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var n in layerNames)
            {
                var layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
