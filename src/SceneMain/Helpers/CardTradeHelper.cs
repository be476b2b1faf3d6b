using System.Linq;
using Core;
using Core.Enums;
using GameData;
using Utils;

namespace SceneMain.Helpers
{
    public static class CardTradeHelper
    {
        /// <summary>
        /// Trades the card dropped on a building with a card-trade perk for another card, drawn
        /// as a vault offer is (any card not excluded from vaults, other than the traded one). The
        /// new card flies into the hand from the building; the caller then plays the traded card.
        /// Every card-trade perk trades the same way.
        /// </summary>
        public static void Trade(CardModel card, string perkCode, Point location)
        {
            var offer = MainController.Instance.Stage.GetCardsToSelect(BuildingType.Vault)
                .FirstOrDefault(x => x.Code != card.Code);
            if (offer != null)
            {
                MainController.Instance.AnimatedAddCard(offer.Code, Map2DHelper.ConvertToMapPoint(location), true);
            }
        }
    }
}
