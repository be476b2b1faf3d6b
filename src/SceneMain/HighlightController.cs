/*
 * Tracks which castle parts, buildings and camps are visually highlighted, in static lists shared
 * by all callers. The Highlight methods switch on an outline (a selected effect with a colour
 * code) or an area effect and record each item in _outlinedItems, so that Clear can switch them
 * off later. The animated rune highlight records its castle parts in _animatedItems instead. Clear
 * leaves those untouched, and the coroutine switches them off and empties that list when its pulse
 * ends. Every lookup goes through MainController's singleton controllers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Events;
using Core.Extensions;
using Effects;
using GameData;
using SceneMain.Prefabs;
using SceneMain.Prefabs.Ui;
using UnityEngine;
using Utils;

namespace SceneMain
{
    public static class HighlightController
    {
        /// <summary>
        /// Items switched on by the Highlight methods. As a list it can hold the same item more
        /// than once, and Clear switches off each entry.
        /// </summary>
        private static readonly List<IHighlight> _outlinedItems = new List<IHighlight>();
        private static readonly List<IHighlight> _animatedItems = new List<IHighlight>();
        public static void Clear()
        {
            foreach (var item in _outlinedItems)
            {
                // Skipping animated items keeps Clear from cutting the pulse short. They are still
                // dropped from this list below, so only the coroutine switches them off.
                if(_animatedItems.Contains(item) == false)
                {
                    item.TurnAreaEffectOff();
                    item.TurnSelectedEffectOff();
                }
            }

            _outlinedItems.Clear();
        }


        public static void HighlightCastleSelect(Castle castle)
        {
            // Colour code 0 here, whereas the rune highlight uses 1 for castles that accept the
            // rune.
            HighlightCastle(castle, 0);

            var effect = new AreaEffect();
            // Combines every tower's area into one effect. Tower coordinates are truncated to int,
            // so 3.7 becomes 3.
            foreach (var castlePart in castle.CastleParts)
            {
                foreach (var tower in castlePart.Towers)
                {
                    effect.AddArea(MainController.Instance.Stage.GetAreaEffectLocations(
                        new Point((int)tower.X, (int)tower.Y)
                        , tower.Radius).Locations);
                }
            }
            // The tile highlight is not recorded in _outlinedItems, so Clear does not remove it.
            MainController.Instance.TileController.HighlightAreaEffectLocations(effect);
        }

        public static void HighlightByRune(CardModel card)
        {
            // Only this method clears first; HighlightForCardTrade and HighlightSelectedBuilding
            // add to whatever is already lit.
            Clear();
            foreach (var castle in MainController.Instance.Stage.Castles.Values)
            {
                // Dead castles and castles that refuse the card's rune are left unlit.
                if (castle.IsAlive && castle.CanAddRune(card.RuneCode))
                {
                    HighlightCastle(castle, 1);
                }
            }

            // Every settled camp is outlined whatever the card is.
            var camps = MainController.Instance.CampsContainer.Items.Where(x => x.IsSettled);

            foreach (var item in camps)
            {
                _outlinedItems.Add(item);
                OutlineGreen(item);
            }
        }


        public static void HighlightForCardTrade(CardModel card)
        {
            foreach (var building in MainController.Instance.Stage.Buildings.Values)
            {
                if (building.IsAlive() == false)
                {
                    continue;
                }

                // A building qualifies if any one of its perks is flagged as a card-trade perk.
                var isCardTrade = building.Model.Perks.Any(x => GameDataManager.Perks[x].IsCardTradePerk);

                if (isCardTrade == false)
                {
                    continue;
                }

                // The building's view is looked up by the building's code.
                var buildingPrefab = MainController.Instance.BuildingController.Buildings[building.Code];
                _outlinedItems.Add(buildingPrefab);
                OutlineGreen(buildingPrefab);
            }

            var camps = MainController.Instance.CampsContainer.Items.Where(x => x.IsSettled);
            foreach (var item in camps)
            {
                _outlinedItems.Add(item);
                OutlineGreen(item);
            }
        }


        public static void HighlightSelectedBuilding(string buildingCode)
        {
            var item = MainController.Instance.BuildingController.Buildings[buildingCode];
            _outlinedItems.Add(item);
            OutlineGreen(item);
            OverlayGreen(item);
        }

        public static void HighlightByRuneSelectedCastle(Guid? castleId)
        {
            foreach (var castle in MainController.Instance.Stage.Castles.Values)
            {
                // A null castleId sends every castle to the else branch, which switches all castle
                // area effects off.
                if (castleId != null && castle.Id == castleId)
                {
                    foreach (var castlePart in castle.CastleParts)
                    {
                        var selectedItem = MainController.Instance.CastleController.CastleParts2D[castlePart.Code];
                        _outlinedItems.Add(selectedItem);
                        // Only the selected castle's parts are recorded; the others are switched
                        // off directly without being tracked.
                        selectedItem.TurnAreaEffectOn();
                    }
                }
                else
                {
                    foreach (var castlePart in castle.CastleParts)
                    {
                        MainController.Instance.CastleController.CastleParts2D[castlePart.Code].TurnAreaEffectOff();
                    }
                }
            }
        }

        public static void HighlightCamp(CampPrefab camp, int colorCode)
        {
            _outlinedItems.Add(camp);
            camp.TurnSelectedEffectOn(colorCode);
        }

        private static Color GetRuneHighlightColor(CardModel model)
        {
            // A missing channel counts as 0, and all three at 0 falls back to the default colour.
            // For example, R 1, G null and B 0 gives pure red.
            var r = model.RuneHighlightColor_R ?? 0;
            var g = model.RuneHighlightColor_G ?? 0;
            var b = model.RuneHighlightColor_B ?? 0;

            if(r == 0 && g == 0 && b == 0)
            {
                return Constants.Colours.DefaultRuneHighlightColor;
            }

            return new Color(r, g, b);
        }


        /// <summary>
        /// Meant to be run with StartCoroutine. The selected castle's pulse runs to completion
        /// before any castle later in Values is processed.
        /// </summary>
        public static IEnumerator AnimatedHighlightByRuneSelectedCastle(Guid? castleID, CardModel model)
        {
            foreach (var castle in MainController.Instance.Stage.Castles.Values)
            {
                if (castleID != null && castle.Id == castleID)
                {
                    foreach (var castlePart in castle.CastleParts)
                    {
                        var selectedItem = MainController.Instance.CastleController.CastleParts2D[castlePart.Code];
                        _animatedItems.Add(selectedItem);
                        selectedItem.TurnAreaEffectOn(2);
                    }
                    float upTimer = 0;
                    bool up = true;
                    float time = 1f;
                    OverlayEffect.Instance.fillAmount = 0f;
                    OverlayEffect.Instance.lineColor2 = GetRuneHighlightColor(model);
                    // upTimer rises in game time to 1 and then falls until it drops below 0.
                    // SmoothStep clamps its input to [0,1], so the fill eases from 0 up to 0.2 and
                    // back down, taking about two seconds at GameSpeed 1.
                    while (upTimer >= 0)
                    {
                        if (up == true)
                        {
                            OverlayEffect.Instance.fillAmount = Mathf.SmoothStep(0f, 0.2f, upTimer);
                            upTimer += Time.deltaTime * MainController.Instance.GameSpeed;
                            if (upTimer >= time)
                                up = false;
                            // Waits roughly one frame's length of scaled time between steps.
                            yield return new UnityEngine.WaitForSeconds(Time.deltaTime);
                        }
                        else
                        {
                            OverlayEffect.Instance.fillAmount = Mathf.SmoothStep(0f, 0.2f, upTimer);
                            upTimer -= Time.deltaTime * MainController.Instance.GameSpeed;
                            yield return new UnityEngine.WaitForSeconds(Time.deltaTime);
                        }
                    }
                }
                else
                {
                    foreach (var castlePart in castle.CastleParts)
                    {
                        MainController.Instance.CastleController.CastleParts2D[castlePart.Code].TurnAreaEffectOff();
                    }
                }
            }
            // Animated parts never stay in _outlinedItems after a Clear, so this loop is what
            // switches their effects off.
            foreach (var item in _animatedItems)
            {
                item.TurnAreaEffectOn(1);
                item.TurnAreaEffectOff();
                item.TurnSelectedEffectOff();
            }
            // The overlay fill is left at 0.15, not at the 0 where the pulse ends.
            OverlayEffect.Instance.fillAmount = 0.15f;
            _animatedItems.Clear();
        }

        /// <summary>
        /// Records every part of the castle and outlines it with the given colour code, without
        /// clearing existing highlights.
        /// </summary>
        private static void HighlightCastle(Castle castle, int colorCode)
        {
            foreach (var castlePart in castle.CastleParts)
            {
                var selectedItem = MainController.Instance.CastleController.CastleParts2D[castlePart.Code];
                _outlinedItems.Add(selectedItem);
                selectedItem.TurnSelectedEffectOn(colorCode);
            }
        }


        /// <summary>
        /// Uses selected-effect colour code 1.
        /// </summary>
        private static void OutlineGreen(IHighlight item)
        {
            item.TurnSelectedEffectOn(1);
        }

        /// <summary>
        /// Calls the parameterless TurnAreaEffectOn overload, unlike the animation, which passes 2.
        /// </summary>
        private static void OverlayGreen(IHighlight item)
        {
            item.TurnAreaEffectOn();
        }
    }
}
