/*
 * A castle made of castle parts that collects perks from three sources: area perks, fixed perks
 * from runes, and perks unlocked by level. AddRune feeds TryAddFixedPerk, which counts the rune
 * and calls TryUpgradeCastle; that raises CastleLevel, updates the registered towers and may add a
 * level perk. Level rules come from GameDataManager.CastleLevels, looked up at CastleLevel + 1.
 * Restoring destroyed parts costs one gold each, and when no part is Alive after a part is
 * destroyed, the main controller is asked to check for a loss.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Enums;
using Core.Helpers;
using GameData;
using SceneMain;
using UnityEngine;
using Utils;

namespace Core
{
    public class Castle: IStructure
    {
        public Guid Id { get; }
        /// <summary>
        /// Perks unlocked by reaching a castle level; only TryUpgradeCastle adds to this list.
        /// </summary>
        private readonly List<string> _levelPerks = new List<string>();
        public List<string> AreaPerks = new List<string>();

        /// <summary>
        /// Perks that come from runes; each perk added here also counts one rune toward the next
        /// level.
        /// </summary>
        public readonly List<string> FixedPerks = new List<string>();

        /// <summary>
        /// Running total of accepted runes. A level-up never resets it, so each level's requirement
        /// is compared against the whole total.
        /// </summary>
        private int _addedRuneCount;

        /// <summary>
        /// Set once in the constructor and not recalculated if CastleParts changes later.
        /// </summary>
        public Point CentralPosition;

        public Castle(Guid id, IList<CastlePart> castleParts)
        {
            Title = NameHelper.GetFreeCastleName();    
            CastleParts = castleParts;
            Id = id;
            CentralPosition = CalculateCentralPosition();
        }
        
        /// <summary>
        /// The loss check runs only once no part is Alive; parts in Draft do not count as alive.
        /// </summary>
        public void OnStructurePartDestroyed()
        {
            if (!IsAlive)
            {
                MainController.Instance.CheckLose(Id);
            }
        }
        public IList<CastlePart> CastleParts { get; }

        public string Title { get; set; }

        /// <summary>
        /// Null when the next level is missing from the table or the count already meets its
        /// requirement; otherwise the runes still needed. For example, a requirement of 5 with 3
        /// runes added gives 2.
        /// </summary>
        public int? RuneCountToNextLevel
        {
            get
            {
                int? result = null;
                
                var level = CastleLevel + 1;

                if (GameDataManager.CastleLevels.ContainsKey(level) )
                {
                    var levelModel = GameDataManager.CastleLevels[level];

                    if(levelModel.RequiredRuneCount>_addedRuneCount)
                        result = levelModel.RequiredRuneCount - _addedRuneCount;
                }

                return result;
            }
        }

        /// <summary>
        /// Starts at 1 and rises by at most one per TryUpgradeCastle call.
        /// </summary>
        public int CastleLevel = 1;

        /// <summary>
        /// True when CastleLevels has no entry for the next level.
        /// </summary>
        public bool IsMaxLevel
        {
            get
            {
                var level = CastleLevel + 1;
                return !GameDataManager.CastleLevels.ContainsKey(level);
            }
        }

        /// <summary>
        /// A new list is built on every read, in area, fixed, level order. Stacking perks can
        /// appear more than once.
        /// </summary>
        public List<string> ActivatedPerks
        {
            get
            {
                var result = new List<string>();
                result.AddRange(AreaPerks);
                result.AddRange(FixedPerks);
                result.AddRange(_levelPerks);

                return result;
            }
        }

        public bool IsAlive => CastleParts.Any(x => x.CurrentState == BuildingState.Alive);
        
        public bool CanAddRune(string runeCode)
        {
            var perkCode = GameDataManager.Runes[runeCode].PerkCode;
            var perk = GameDataManager.Perks[perkCode];

            return CanAddPerk(perk);
        }
        /// <summary>
        /// Returns what TryAddFixedPerk returns; on success the rune is counted and the castle may
        /// level up.
        /// </summary>
        public bool AddRune(string runeCode)
        {
            var perkCode = GameDataManager.Runes[runeCode].PerkCode;
            var perk = GameDataManager.Perks[perkCode];

            if(!TryAddFixedPerk(perk))
                return false;

            return true;
        }

        /// <summary>
        /// Unlike fixed perks, area perks do not count as runes and never trigger a level-up.
        /// </summary>
        public bool TryAddAreaPerk(PerkModel perkModel)
        {
            if (!CanAddPerk(perkModel))
            {
                return false;
            }

            AreaPerks.Add(perkModel.Code);

            return true;
        }
        /// <summary>
        /// One gold per destroyed part, capped by current gold, which matches how Restore spends
        /// it. For example, 4 destroyed parts with 3 gold gives 3.
        /// </summary>
        public int RestorePrice => Math.Min(CastleParts.Count(x => x.CurrentState == BuildingState.Destroyed), MainController.Instance.GoldController.CurrentGold);

        public void Restore()
        {
            // Each restored part costs 1 gold. Once gold reaches 0, the remaining destroyed parts
            // are skipped.
            foreach (var castlePart in CastleParts.Where(x=>x.CurrentState==BuildingState.Destroyed))
            {
                if (MainController.Instance.GoldController.CurrentGold>0)
                {
                    castlePart.Restore();
                    MainController.Instance.GoldController.Pay(1);
                }
            }
        }

      

        /// <summary>
        /// Merges the other castles' perks into this one, area perks first and fixed perks second.
        /// Perks that CanAddPerk rejects are dropped without notice. Each fixed perk that is
        /// accepted counts as a rune and can raise this castle's level.
        /// </summary>
        public void UnionCastlePerks(Castle[] castles)
        {
            foreach (var perkCode in castles.SelectMany(x => x.AreaPerks))
            {
                TryAddAreaPerk(GameDataManager.Perks[perkCode]);
            }

            foreach (var perkCode in castles.SelectMany(x => x.FixedPerks))
            {
                var perk = GameDataManager.Perks[perkCode];
                TryAddFixedPerk(perk);
            }
        }

        private bool CanAddPerk(PerkModel perk)
        {
            // Only castle perks pass, and a perk that cannot stack passes only if it is in none of
            // the three perk lists.
            return perk.IsCastlePerk && (perk.CanStack || !ActivatedPerks.Contains(perk.Code));
        }

        private Point CalculateCentralPosition()
        {
            // Picks the part whose model has the most sides; ties go to the earliest part in list
            // order. An empty parts list makes First throw, so a castle needs at least one part.
            return CastleParts.OrderByDescending(x => x.Model.Sides.Count).First().Location;
        }

        private void TryUpgradeCastle()
        {
            var level = CastleLevel + 1;

            if (GameDataManager.CastleLevels.ContainsKey(level))
            {
                var levelModel = GameDataManager.CastleLevels[level];
                
                if (levelModel.RequiredRuneCount <= _addedRuneCount)
                {
                    CastleLevel++;
                    
                    foreach (var part in CastleParts)
                    {
                        foreach (var tower in part.Towers)
                        {
                            // Only towers registered with the tower controller get the new level.
                            if (MainController.Instance.TowerController.Towers.ContainsKey(tower.Id))
                            {
                                MainController.Instance.TowerController.Towers[tower.Id].LevelUpdate(CastleLevel);
                            }
                        }
                    }
                    
                    Debug.LogWarning("Castle Level UP!");
                    var perkModel = GameDataManager.Perks[levelModel.PerkCode];

                    // The level perk is skipped if CanAddPerk rejects it, but the level is still
                    // gained.
                    if (CanAddPerk(perkModel))
                    {
                        _levelPerks.Add(perkModel.Code);
                    }
                }
            }
        }

        private bool TryAddFixedPerk(PerkModel perk)
        {
            if (!CanAddPerk(perk)) return false;

            FixedPerks.Add(perk.Code);
            
            // The count rises before the upgrade check, so the rune that reaches the threshold
            // triggers the level-up itself.
            _addedRuneCount++;
            
            TryUpgradeCastle();

            return true;
        }
    }
}
