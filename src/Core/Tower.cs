using System;
using System.Collections.Generic;
using System.Linq;
using Core.Extensions;
using Utils;

namespace Core
{
    /// <summary>
    /// A tower at a tile corner where a castle wall ends, shared by the finished castle parts that
    /// meet there. It stands while one of its parts is alive, and its stats are the start bullet's
    /// plus the upgrades of the castle's activated perks.
    /// </summary>
    public class Tower
    {
        public enum State
        {
            Active,
            Destroyed
        }

        public Tower(string id, float x, float y)
        {
            Id = id;
            X = x;
            Y = y;
            CheckUpgrades();
        }

        public string Id { get; }

        /// <summary>
        /// Map position of the corner, half a cell from the tile centres.
        /// </summary>
        public float X { get; }
        public float Y { get; }

        public State CurrentState { get; private set; } = State.Active;

        /// <summary>
        /// Finished castle parts only, so each has its castle set.
        /// </summary>
        public readonly List<CastlePart> CastleParts = new List<CastlePart>();

        public string BulletCode { get; private set; }
        public int Radius { get; private set; }
        public float Damage { get; private set; }
        public float AttackCdRpm { get; private set; }
        public int ArrowCount { get; private set; }

        /// <summary>
        /// Flat additions first, then percents (20 means +20%), summed over every activated perk of
        /// the castle; stacked perks count each time.
        /// </summary>
        public void CheckUpgrades()
        {
            var settings = GameDataManager.Settings;
            var bullet = GameDataManager.Bullets[settings.StartBulletCode];
            var upgrades = CastleParts.Any()
                ? CastleParts.First().Structure.ActivatedPerks.Select(x => GameDataManager.Perks[x].Upgrade).Where(x => x != null).ToList()
                : new List<GameData.CastlePartUpgradeModel>();

            BulletCode = bullet.Code;
            Damage = (bullet.Damage + upgrades.Sum(x => x.AddDamageFlat ?? 0)) * (1 + upgrades.Sum(x => x.AddDamagePercent ?? 0) / 100);
            AttackCdRpm = (bullet.AttackRpm + upgrades.Sum(x => x.AddRpmFlat ?? 0)) * (1 + upgrades.Sum(x => x.AddRpmPercent ?? 0) / 100);
            Radius = (int)Math.Round((bullet.Radius + upgrades.Sum(x => x.AddDistanceFlat ?? 0)) * (1 + upgrades.Sum(x => x.AddDistancePercent ?? 0) / 100));
            ArrowCount = settings.BaseArrowCount + upgrades.Sum(x => x.AddArrowCountFlat ?? 0);
        }

        /// <summary>
        /// The tower falls when none of its parts is alive any more.
        /// </summary>
        public void CastlePartDestroyed(CastlePart castlePart)
        {
            UpdateState();
        }

        public void OnCastlePartRestored(CastlePart castlePart)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            CurrentState = CastleParts.Any(x => x.IsAlive()) ? State.Active : State.Destroyed;
        }
    }
}
