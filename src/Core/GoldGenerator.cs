/*
 * Pays out gold per tick from a budget, set either by a building's gold spec or by a fixed count.
 * Payouts stop once the budget runs out or the building is not alive.
 */
using Core.Enums;
using Core.Extensions;
using GameData;
using SceneMain;
using UnityEngine;
using Utils;

namespace Core
{
    public class GoldGenerator
    {
        private int? _goldLeft;
        private readonly IBuilding _building;
        /// <summary>
        /// Stays 1 when the count constructor is used.
        /// </summary>
        private int _goldPerTick = 1;

        public GoldGenerator(IBuilding building)
        {
            _building = building;

            var cardGoldSpec = GameDataManager.CardGoldSpecs[building.Model.GoldSpecCode];

            _goldPerTick = cardGoldSpec.GoldPerTick;
            _goldLeft = cardGoldSpec.TotalGold;
        }

        public GoldGenerator(int goldCount)
        {
            _goldLeft = goldCount;
        }
        
        public int ProduceGold()
        {
            if (_building != null && !_building.IsAlive())
            {
                return 0;
            }

            if (_goldLeft.HasValue && _goldLeft.Value <= 0)
            {
                return 0;
            }

            // The budget drops by 1 per tick, not by the amount paid. For example, a total of 3
            // with 2 per tick yields 2, 2, 2, then 0. A null budget never runs out, because null
            // minus 1 stays null.
            _goldLeft = _goldLeft - 1;

            return _goldPerTick;
        }

        public int GetGoldLeft()
        {
            // An unlimited (null) budget reports 0 here.
            return _goldLeft.HasValue ? _goldLeft.Value : 0;
        }
    }
}
