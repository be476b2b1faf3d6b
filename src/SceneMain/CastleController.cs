/*
 * Keeps the scene-side state for castles: a CastlePrefab for each castle Id, and 2D castle-part
 * prefabs keyed by a code built from the tile location and the part's model code. Settle creates
 * the 2D part for each castle part on a tile and asks BuildingController to attach its 3D wall.
 * Upgrade later reads that wall's AimComponent to apply health and priority changes from activated
 * perks. The other methods handle selection, repair indicators, repair buttons and castle removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Extensions;
using SceneMain.Helpers;
using SceneMain.Messengers;
using SceneMain.Prefabs;
using SceneMain.Prefabs.Ui;
using UnityEngine;
using UnityEngine.Extensions;
using Utils;

namespace SceneMain
{
    public class CastleController : MonoBehaviour
    {
        public readonly Dictionary<Guid, CastlePrefab> Castles = new Dictionary<Guid, CastlePrefab>();
        public readonly Dictionary<string, BaseCastlePart2DPrefab> CastleParts2D = new Dictionary<string, BaseCastlePart2DPrefab>();

        public void Settle(Tile tileToSettle)
        {
            foreach (var item in tileToSettle.CastleParts)
            {
                var castlePart = MainController.Instance.CastlePartsContainer.Create(item, tileToSettle);
                // The same part model on different tiles gets distinct keys. Dictionary.Add throws
                // on a duplicate.
                var code = tileToSettle.Location.GetCode(item.Model.Code);
                CastleParts2D.Add(code, castlePart);

                // The 2D part is registered before its 3D wall is attached, and its Wall stays
                // unset if the obstacle prefab is missing.
                MainController.Instance.BuildingController.AddCastlePart3D(castlePart);
            }
        }

        public void Select(CastlePart castlePart)
        {
            // Parts that do not yet belong to a structure are ignored.
            if (castlePart.Structure == null)
            {
                return;
            }

            // The dictionary indexer throws KeyNotFoundException if the structure's Id was never
            // added through AddCastle.
            var castle = Castles[castlePart.Structure.Id];
            if (castle != null)
            {
                // Selection happens only if GlobalSelectObserver accepts it, using the hash of the
                // structure Id as its key.
                if (GlobalSelectObserver.TrySelect(castle, castlePart.Structure.Id.GetHashCode()))
                {
                    castle.Select();
                }
            }
        }

        public void Upgrade(Castle castle)
        {
            // Looks up the upgrade data for each activated perk. The indexer throws if a perk code
            // is not in GameDataManager.Perks.
            var perks = castle.ActivatedPerks.Select(x => GameDataManager.Perks[x].Upgrade).ToArray();

            foreach (var item in castle.CastleParts)
            {
                // Each part's wall AimComponent supplies the basic, current and maximum health
                // that the helper recomputes from the perks.
                var impactComponent = CastleParts2D[item.Code].Wall.AimComponent;
                var healthUpgradeRequest = new UpgradeHelper.UpgradeHealthRequestDto
                {
                    BasicHealth = impactComponent.BasicHealth,
                    CurrentHealth = impactComponent.CurrentHealth,
                    MaxHealth = impactComponent.Health
                };

                var healthResult = UpgradeHelper.CalcHealthUpgrade(castle.ActivatedPerks, healthUpgradeRequest);
                impactComponent.ApplyUpgradeHealth(healthResult.CurrentHealth, healthResult.MaxHealth);

                // Priority is recomputed from BasicPriority each time, so repeated upgrades do not
                // compound on earlier results.
                var priority = UpgradeHelper.CalculateUpgradePriority(perks, impactComponent.BasicPriority);
                impactComponent.ApplyUpgradePriority(priority);
            }
            // Distinct makes a tower that is shared by several parts check its upgrades only once.
            foreach (var item in castle.CastleParts.SelectMany(x => x.Towers).Distinct())
            {
                item.CheckUpgrades();
            }
        }

        public void AddCastle(Core.Castle castle)
        {
            var ui = new CastlePrefab(castle);
            Castles.Add(castle.Id, ui);

            // A castle that already has a destroyed part shows its repair indicator as soon as it
            // is added.
            if (castle.CastleParts.Any(x => x.IsDestroyed))
            {
                ui.ShowNeedRepair();
            }
        }

        public void OnCastlePartDestroyed(CastlePart castlePart)
        {
            // Parts under construction do not trigger the repair indicator.
            if (castlePart.IsInConstruction)
            {
                return;
            }

            Castles[castlePart.Structure.Id].ShowNeedRepair();
        }

        public SelectButtonPrefab GetRepairButtonPrefab(CastlePrefab castle)
        {
            // The button is parented to this controller and placed at the castle's central
            // position in map coordinates.
            var buttonPrefab = Instantiate(PrefabBundleLoader.GetPrefab<SelectButtonPrefab>("SelectButtons/RepairButtonPrefab"), transform);
            buttonPrefab.Init(castle);
            buttonPrefab.transform.localPosition = castle.Castle.CentralPosition.ConvertToMapPoint();
            return buttonPrefab;
        }

        public void RemoveCastle(Guid castleId)
        {
            // Removing an Id that is not registered does nothing.
            if (Castles.ContainsKey(castleId))
            {
                var castlePrefab = Castles[castleId];
                Castles.Remove(castleId);
                castlePrefab.Remove();
            }
        }

        public void DestroyRepairButtonPrefab(SelectButtonPrefab repairButtonPrefab)
        {
            Destroy(repairButtonPrefab.gameObject);
        }
    }
}
