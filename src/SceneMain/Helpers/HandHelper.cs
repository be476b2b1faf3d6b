using UnityEngine;

namespace SceneMain.Helpers
{
    /// <summary>
    /// Lays the hand out as a fan around the hand container's centre.
    /// </summary>
    public static class HandHelper
    {
        private const float CardStep = 100f;
        private const float CardAngleDeg = 4f;
        private const float CardDrop = 6f;

        /// <summary>
        /// Offset of the card at 1-based position among count cards: x and y in the container, z
        /// the card's tilt in degrees. The middle card sits at (0, 0) upright; cards further out
        /// sit lower and lean outwards, e.g. card 1 of 3 gives (-100, -6, 4). A position past the
        /// count lands further right.
        /// </summary>
        public static Vector3 GetCardShift(int position, int count)
        {
            var offset = position - (count + 1) / 2f;
            return new Vector3(offset * CardStep, -offset * offset * CardDrop, -offset * CardAngleDeg);
        }
    }
}
