/*
 * Holds fixed values as static read-only fields in nested classes; Colours builds its Color values
 * once, on first use. Components run from 0 to 1, and alpha is 1 unless a fourth value is given.
 */
using UnityEngine;

namespace SceneMain
{
    public static class Constants
    {
        /// <summary>
        /// Fixed colours of the battle screen.
        /// </summary>
        public static class Colours
        {
            public static readonly Color WhiteText = new Color(1f, 1f, 1f);
            public static readonly Color RedText = new Color(1f, 0.3f, 0.3f);
            public static readonly Color GreenSleectedObject = new Color(0.4f, 1f, 0.4f);
            public static readonly Color DefaultRuneHighlightColor = new Color(0.3f, 0.7f, 1f);
            /// <summary>
            /// White at alpha 0.5, so whatever it tints is drawn at half opacity with its own
            /// colours kept.
            /// </summary>
            public static readonly Color UnfinishedCastle = new Color(1f, 1f, 1f, 0.5f);
            public static readonly Color Winter = new Color(1f, 1f, 1f, 0.8f);
            /// <summary>
            /// Same alpha as Winter, with red and green lowered, so it tints towards a darker
            /// blue-grey.
            /// </summary>
            public static readonly Color WinterDark = new Color(0.7f, 0.75f, 0.85f, 0.8f);
            /// <summary>
            /// Both overlays use alpha 0.5, so the scene stays half visible under them.
            /// </summary>
            public static readonly Color BlackOverlay = new Color(0f, 0f, 0f, 0.5f);
            public static readonly Color RedOverlay = new Color(1f, 0f, 0f, 0.5f);

            /// <summary>
            /// Flag colour by castle level (index = level, levels 1 to 5).
            /// </summary>
            public static readonly Color[] TowerFlags =
            {
                new Color(1f, 1f, 1f),
                new Color(1f, 1f, 1f),
                new Color(0.3f, 0.5f, 1f),
                new Color(0.6f, 0.3f, 0.9f),
                new Color(1f, 0.8f, 0.2f),
                new Color(0.9f, 0.2f, 0.2f)
            };
        }
    }
}
