using System.Collections.Generic;
using Core.Enums;
using SceneMain.Prefabs;
using UnityEngine;
using Utils;

namespace SceneMain.Windows
{
    /// <summary>
    /// Vault reward: offers the stage's cards for the vault type with the game stopped; the picked
    /// card flies from the vault into the hand.
    /// </summary>
    public class CardSelectWindow : MonoBehaviour
    {
        public Transform Container;
        public CardPrefab CardPrefab;

        private readonly List<CardPrefab> _items = new List<CardPrefab>();

        public void Show(BuildingType vaultType)
        {
            MainController.Instance.Camera2DController.LockPosition();
            MainController.Instance.IsSelectionBlocked = true;
            TimeController.GlobalStopGame();

            // CardPrefab.Init is meant to run once, so each opening makes fresh cards.
            foreach (var item in _items)
            {
                Destroy(item.gameObject);
            }
            _items.Clear();

            foreach (var card in MainController.Instance.Stage.GetCardsToSelect(vaultType))
            {
                var cardPrefab = Instantiate(CardPrefab, Container);
                cardPrefab.Init(card, null, () => Select(card.Code));
                _items.Add(cardPrefab);
            }

            gameObject.SetActive(true);
        }

        private void Select(string cardCode)
        {
            MainController.Instance.Camera2DController.UnlockPosition();
            MainController.Instance.IsSelectionBlocked = false;
            TimeController.GlobalPlayGame();
            gameObject.SetActive(false);

            var vaultPosition = Map2DHelper.ConvertToMapPoint(MainController.Instance.LastVaultOpen.Location);
            MainController.Instance.AnimatedAddCard(cardCode, vaultPosition, true);
        }
    }
}
