/*
 * A modal window that lists the mission's deck or discard pile as card prefabs. Opening it locks
 * the 2D camera, blocks selection and stops game time, and HideWindow undoes all three. Prefabs
 * are kept in a dictionary keyed by card guid and reused between openings. Each opening hides
 * every prefab, then shows only the cards of the chosen pile.
 */
using System;
using System.Collections.Generic;
using LocalizationData;
using SceneMain.Prefabs;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace SceneMain.Windows
{
    public class ShowCardsWindow : MonoBehaviour
    {
        private Dictionary<Guid, CardPrefab> _items;

        public Transform Container;
        public Text Title;
        public CardPrefab CardPrefab;
        public Transform SelectContainer;
        public Image TitleImage;

        /// <summary>
        /// Cards are instantiated lazily once, covering the deck, hand and discard lists at that
        /// moment; ShowCards makes the prefab of a card added to those lists later.
        /// </summary>
        private Dictionary<Guid, CardPrefab> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new Dictionary<Guid, CardPrefab>();
                    foreach (var cardGuid in MainController.Instance.Stage.DeckCards)
                    {
                        var cardPrefab = Instantiate(CardPrefab, Container);
                        cardPrefab.Init(MainController.Instance.Stage.MissionCards[cardGuid].CardModel, cardGuid, null);
                        // Add throws on a repeated guid, so at the first build each card may
                        // appear in only one of the deck, hand and discard lists.
                        _items.Add(cardGuid, cardPrefab);
                        // Built hidden, and ShowCards reveals the ones needed.
                        cardPrefab.gameObject.SetActive(false);
                    }
                    
                    foreach (var cardGuid in MainController.Instance.Stage.HandCards)
                    {
                        var cardPrefab = Instantiate(CardPrefab, Container);
                        cardPrefab.Init(MainController.Instance.Stage.MissionCards[cardGuid].CardModel, cardGuid, null);
                        _items.Add(cardGuid, cardPrefab);
                        cardPrefab.gameObject.SetActive(false);
                    }
                    
                    foreach (var cardGuid in MainController.Instance.Stage.DiscardedCards)
                    {
                        var cardPrefab = Instantiate(CardPrefab, Container);
                        cardPrefab.Init(MainController.Instance.Stage.MissionCards[cardGuid].CardModel, cardGuid, null);
                        _items.Add(cardGuid, cardPrefab);
                        cardPrefab.gameObject.SetActive(false);
                    }
                }
                return _items;
            }
        }

        public void ShowDeckCards()
        {
            // If the window is already open, a second call does nothing.
            if (gameObject.activeSelf)
            {
                return;
            }
            
            // An empty deck opens nothing.
            if (MainController.Instance.Stage.DeckCards.Count < 1)
            {
                return;
            }
            MainController.Instance.Camera2DController.LockPosition();
            MainController.Instance.IsSelectionBlocked = true;
            Title.text = LocalizationData.LocalizationDataManager.Translate(LocalizationData.LocalizationDataManager.Keys.DeckCards);
            TitleImage.sprite = AssetBundleLoader.GetSprite("deckTitle", false);
            // Game time stays stopped until HideWindow calls GlobalPlayGame.
            TimeController.GlobalStopGame();
            HideAll();
            ShowCards(MainController.Instance.Stage.DeckCards);
            gameObject.SetActive(true);
        }

        public void ShowDiscardedCards()
        {
            // Unlike ShowDeckCards, this has no check for an open window, so it can switch an open
            // deck view to the discard pile. An empty pile leaves the window as it is.
            if (MainController.Instance.Stage.DiscardedCards.Count < 1)
            {
                return;
            }
            MainController.Instance.Camera2DController.LockPosition();
            MainController.Instance.IsSelectionBlocked = true;

            Title.text = LocalizationData.LocalizationDataManager.Translate(LocalizationData.LocalizationDataManager.Keys.DiscardedCards);
            TitleImage.sprite = AssetBundleLoader.GetSprite("discardedTitle", false);
            TimeController.GlobalStopGame();
            HideAll();
            ShowCards(MainController.Instance.Stage.DiscardedCards);
            gameObject.SetActive(true);
        }
        
        public void HideWindow()
        {
            MainController.Instance.Camera2DController.UnlockPosition();
            MainController.Instance.IsSelectionBlocked = false;
            TimeController.GlobalPlayGame();
            gameObject.SetActive(false);
        }

        private void HideAll()
        {
            // The first access of Items here builds the prefab set for all current cards.
            foreach (var item in Items)
            {
                item.Value.gameObject.SetActive(false);
            }
        }
        
        private void ShowCards(List<Guid> cardToShowGuids)
        {
            foreach (var cardGuid in cardToShowGuids)
            {
                if (!Items.ContainsKey(cardGuid))
                {
                    // A card that was not present at the first build gets its prefab now, and that
                    // prefab is kept for later openings.
                    Items.Add(cardGuid, Instantiate(CardPrefab, Container));
                    Items[cardGuid].Init(MainController.Instance.Stage.MissionCards[cardGuid].CardModel, cardGuid, null);
                }
                Items[cardGuid].ShowCard();
            }
        }
    }
}
