using System;
using System.Collections.Generic;
using System.Linq;
using GameData;
using Utils;

namespace SceneMain.Helpers
{
    /// <summary>
    /// Castle part stats from the castle's activated perks. Percent values are whole percents
    /// (10 = +10%) and apply after the flat additions.
    /// </summary>
    public static class UpgradeHelper
    {
        public class UpgradeHealthRequestDto
        {
            public int BasicHealth { get; set; }
            public int CurrentHealth { get; set; }
            public int MaxHealth { get; set; }
        }

        /// <summary>
        /// New max health = (basic + flat) * (1 + percent / 100), rounded. Current health changes
        /// by as much as the max did, so damage taken is kept, e.g. 60 of 100 raised to 150 gives
        /// 110 of 150. Perks without an upgrade add nothing.
        /// </summary>
        public static (int CurrentHealth, int MaxHealth) CalcHealthUpgrade(List<string> activatedPerks, UpgradeHealthRequestDto request)
        {
            var upgrades = activatedPerks.Select(x => GameDataManager.Perks[x].Upgrade).Where(x => x != null).ToList();
            var flat = upgrades.Sum(x => x.AddHealthFlat ?? 0);
            var percent = upgrades.Sum(x => x.AddHealthPercent ?? 0);

            var maxHealth = (int)Math.Round((request.BasicHealth + flat) * (1 + percent / 100));
            var currentHealth = Math.Min(request.CurrentHealth + maxHealth - request.MaxHealth, maxHealth);
            return (currentHealth, maxHealth);
        }

        /// <summary>
        /// Basic priority plus every upgrade's AddPriority; perks without an upgrade are null here.
        /// </summary>
        public static int CalculateUpgradePriority(CastlePartUpgradeModel[] upgrades, int basicPriority)
        {
            return basicPriority + upgrades.Where(x => x != null).Sum(x => x.AddPriority ?? 0);
        }
    }
}
