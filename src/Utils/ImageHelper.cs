/*
 * Builds sprite names, or loads sprites, for map visuals: neutral and winter ground, road pieces,
 * buildings and their decoration or destroyed variants, tower levels and gold piles. Road names
 * combine a shape, chosen from which sides carry road, with an orientation suffix from the
 * lowercased CardRotation name. Building variants are derived by appending fixed suffixes to the
 * base name stored in the model. Sprites are loaded through AssetBundleLoader as required assets.
 * A few names are randomised with UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Enums;
using Core.Extensions;
using GameData;
using SceneMain;
using UnityEngine;

namespace Utils
{
    public static class ImageHelper
    {
        #region Base

        /// <summary>
        /// Winter gives "winter", and every other season gives "settled".
        /// </summary>
        public static String GetNeutralSettledSpriteName(Season season)
        {
            return season == Season.Winter ? "winter" : "settled";
        }

        /// <summary>
        /// Integer Random.Range excludes the upper bound, so rnd lies in [-20, count-1] and every
        /// negative value picks the default image. With 5 images, 20 of 25 outcomes give the
        /// default; with none, it is always the default.
        /// </summary>
        public static String GetNeutralSpriteImageName()
        {
            string image;
            int imagesCount = GameDataManager.Settings.NeutralSpriteImages.Count;
            int rnd = UnityEngine.Random.Range(-20, imagesCount);
            if (rnd < 0)
            {
                image = GameDataManager.Settings.DefaultSpriteImage;
            }
            else
            {
                image = GameDataManager.Settings.NeutralSpriteImages[rnd];
            }

            return image;
        }

        /// <summary>
        /// Returns null when no side is road. Otherwise the shape comes from the road count and the
        /// orientation from the first road side's index. For example, a single road at index 1
        /// gives orientation value 3, rotated by cardRotation, and the name "road_deadend_" plus
        /// that rotation's lowercased name.
        /// </summary>
        public static String GetDraftRoadSpriteName(CardRotation cardRotation, List<GroundType> sides)
        {
            if (sides.All(x => x != GroundType.Road))
            {
                return null;
            }

            var spriteOrientation = sides.IndexOf(GroundType.Road);
            // Indices 1 and 3 are swapped, while 0 and 2 keep their value, so the side order maps
            // onto the rotation order.
            switch (spriteOrientation)
            {
                case 1:
                    spriteOrientation = 3;
                    break;
                case 2:
                    spriteOrientation = 2;
                    break;
                case 3:
                    spriteOrientation = 1;
                    break;
            }

            // The cast uses the enum's underlying value, which is then turned by the card's own
            // rotation.
            CardRotation orientation = ((CardRotation) spriteOrientation).Rotate(cardRotation);
            var name = string.Empty;
            int roadsCount = sides.Count(x => x == GroundType.Road);
            switch (roadsCount)
            {
                case 1:
                    name = "road_deadend";
                    break;
                case 2:
                    // Two roads are straight only when the second lies opposite the first; any
                    // neighbours, the last and first sides too, make a curve.
                    if (sides[(sides.IndexOf(GroundType.Road) + 2) % sides.Count] != GroundType.Road)
                    {
                        name = "road_curved";
                    }
                    else
                    {
                        name = "road_straight";
                    }

                    break;
                case 3:
                    name = "road_crossway_x3";
                    break;
                // The early return rules out zero roads, so this case covers four or more.
                default:
                    name = "road_crossway_x4";
                    break;
            }

            // A four-way crossing looks the same from every side, so it gets no orientation
            // suffix.
            var orientationPostfix = roadsCount < 4 ? "_" + orientation.ToString().ToLower() : "";
            return name + orientationPostfix;
        }

        public static String GetBuildingSpriteName(IBuildingModel model, CardRotation cardRotation)
        {
            // Returns an empty string, not null, so the derived names become just "_decoration",
            // "_destroyed" or "_destroyed_decoration".
            if (!model.Images.ContainsKey(cardRotation))
            {
                return string.Empty;
            }

            return model.Images[cardRotation];
        }

        public static String GetBuildingDecorationSpriteName(IBuildingModel model, CardRotation cardRotation)
        {
            // The result is the base name plus "_decoration".
            return GetBuildingSpriteName(model, cardRotation).ToDecorationName();
        }

        public static String GetBuildingDestroyedSpriteName(IBuildingModel model, CardRotation cardRotation)
        {
            return GetBuildingSpriteName(model, cardRotation).ToDestroyedName();
        }

        public static String GetBuildingDestroyedDecorationSpriteName(IBuildingModel model, CardRotation cardRotation)
        {
            // The suffix order gives base + "_destroyed_decoration".
            return GetBuildingSpriteName(model, cardRotation).ToDestroyedName().ToDecorationName();
        }

        static string ToDestroyedName(this string mainSpriteName)
        {
            return mainSpriteName + "_destroyed";
        }

        static string ToDecorationName(this string mainSpriteName)
        {
            return mainSpriteName + "_decoration";
        }

        public static Sprite GetTowerSprite(int level)
        {
            // Levels 1 to 3 have their own sprites, and any other level, including 0 or negative,
            // falls to "tower_old". Every one is loaded as required, so a miss is logged as an
            // error.
            return level switch
            {
                1 => AssetBundleLoader.GetSprite("level01", false),
                2 => AssetBundleLoader.GetSprite("level02", false),
                3 => AssetBundleLoader.GetSprite("tower_default", false),
                _ => AssetBundleLoader.GetSprite("tower_old", false),
            };
        }


        /// <summary>
        /// Handles road parts with one or two sides. The shape comes from the unrotated sides, and
        /// the orientation comes from the first side after rotating by the tile's card rotation.
        /// For example, sides Top and Bottom, whose first side ends up Right, give
        /// "road_straight_rotation270", with "completed_" in front when the road is not under
        /// construction.
        /// </summary>
        public static String GetRoadSpriteName(RoadPart roadPart, CardRotation tileCardRotation, bool isInConstruction)
        {
            List<Direction> sides = roadPart.Model.Sides;
            if (sides.Count > 2)
            {
                // Three- and four-sided road parts are rejected with NotSupportedException.
                throw new NotSupportedException("Дороги больше двух сторон пока НЕ поддерживаем!");
            }

            List<Direction> rotatedRelativeToCard = tileCardRotation.RotateDirections(sides);
            CardRotation finalOrientation;
            // Top maps to 0, Right to 270, Bottom to 180, and any other direction to 90.
            if (rotatedRelativeToCard[0] == Direction.Top)
            {
                finalOrientation = CardRotation.Rotation0;
            }
            else if (rotatedRelativeToCard[0] == Direction.Right)
            {
                finalOrientation = CardRotation.Rotation270;
            }
            else if (rotatedRelativeToCard[0] == Direction.Bottom)
            {
                finalOrientation = CardRotation.Rotation180;
            }
            else
            {
                finalOrientation = CardRotation.Rotation90;
            }

            string roadType;
            if (sides.Count == 1)
            {
                roadType = "road_deadend";
            }
            else if (sides.Contains(Direction.Top) && sides.Contains(Direction.Bottom) ||
                     sides.Contains(Direction.Right) && sides.Contains(Direction.Left))
            {
                roadType = "road_straight";
            }
            else
            {
                roadType = "road_curved";
            }

            var sprName = roadType + "_" + finalOrientation.ToString().ToLower();
            // Finished roads use the "completed_" sprite set, and roads under construction use the
            // plain name.
            if (!isInConstruction)
            {
                return "completed_" + sprName;
            }

            return sprName;
        }

        public static Sprite GetWhiteTileBody()
        {
            return AssetBundleLoader.GetSprite("whiteTile");
        }

        public static String GetWinterSpriteName()
        {
            // Integer Random.Range excludes 4, so this gives "snow1", "snow2" or "snow3".
            return $"snow{UnityEngine.Random.Range(1, 4)}";
        }

        public static String GetDarkWinterSpriteName()
        {
            // Same range as above: "darksnow1" to "darksnow3".
            return $"darksnow{UnityEngine.Random.Range(1, 4)}";
        }

        public static Sprite GoldStatusSprite(float currentGold)
        {
            int maxGold = MainController.Instance.GoldController.CurrentMaxGold;
            // Float division by the int maximum. For example, 45 out of 100 gives 0.45 and pile3.
            // A maximum of 0 yields infinity for positive gold (pile5) or NaN for zero gold, which
            // matches no case and gives pile1.
            var goldRatio = currentGold / maxGold;
            switch (goldRatio)
            {
                // The bounds are strict, so exactly 0.8 gives pile4, not pile5.
                case > 0.8f:
                    return AssetBundleLoader.GetSprite("pile5");
                case > 0.6f:
                    return AssetBundleLoader.GetSprite("pile4");
                case > 0.4f:
                    return AssetBundleLoader.GetSprite("pile3");
                case > 0.2f:
                    return AssetBundleLoader.GetSprite("pile2");
                default:
                    return AssetBundleLoader.GetSprite("pile1");
            }
        }
        
        #endregion
    }
}
