/*
 * A castle part that carries towers and passes its destroy, restore and group-finished events on
 * to them after the base handling runs. SetCastle links the part to its owning castle through the
 * inherited Structure member.
 */
using System.Collections.Generic;
using Core.Enums;
using Core.Helpers;
using Core.Interfaces;
using GameData;
using UnityEngine;

namespace Core
{
    public class CastlePart : StructurePart<Castle>
    {
        public CastlePart(Point location, BuildingModel model, bool isDraft = false) : base(location, model, isDraft)
        {
            
        }
        /// <summary>
        /// Towers standing on this part; AddTower is the only way this class adds to the list.
        /// </summary>
        public readonly List<Tower> Towers = new List<Tower>();


        public void AddTower(Tower tower)
        {
            Towers.Add(tower);
        }
        public override void OnDestroyed()
        {
            base.OnDestroyed();
            // Every attached tower is told which part was destroyed, after the base state update.
            foreach (var tower in Towers)
            {
                tower.CastlePartDestroyed(this);
            }
        }

        public override void Restore()
        {
            base.Restore();
            // Towers are notified only after the base restore has run.
            foreach (var tower in Towers)
            {
                tower.OnCastlePartRestored(this);
            }
            
        }

        public override void OnGroupFinished(Stage stage, Castle structure)
        {
            base.OnGroupFinished(stage, structure);
            
            // Tower updates for a finished castle run after the base group-finished handling.
            TowerHelper.UpdateTowersOnCastleFinished(stage, this);
        }

        public void SetCastle(Castle castle)
        {
            Structure = castle;
        }
    }
}
