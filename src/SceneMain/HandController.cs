/*
 * Keeps the hand's card views in step with Stage.HandCards. While drawing is allowed, Update
 * counts a cooldown and draws one card when it expires. UpdateCards discards views whose card has
 * left the hand and spawns views for new cards one after another through a delayed coroutine.
 * UpdateView refreshes the deck and discard counters and lays the cards out in a fan from
 * HandHelper. Selecting a card lifts and enlarges it and pushes its neighbours aside, and
 * deselecting restores the layout.
 */
using Core;
using Core.Extensions;
using SceneMain.Helpers;
using SceneMain.Prefabs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace SceneMain
{
    public class HandController : MonoBehaviour
    {
        /// <summary>
        /// The selected card's y position is replaced by this value, and its rotation is reset.
        /// </summary>
        private const float CardSelectedVerticalShift = 87.5f;
        /// <summary>
        /// Cards before the selected card move left by this amount, and cards after it move right.
        /// </summary>
        private const float CardSelectedHorizontalShift = 75;
        /// <summary>
        /// Game-time seconds until the next timed draw.
        /// </summary>
        private float _drawCardCdTimeLeftSec = 0;


        public Transform Container;
        public HandCardPrefab HandCardPrefab;
        public Image DeckImage;
        public Text CardsLeftCount;
        public Image CardTakeProgressBar;
        public Image DiscardImage;
        public Text DiscardedCardsCount;
        /// <summary>
        /// A card enters Items only when its delayed spawn runs, so a card can already be in
        /// Stage.HandCards without a view. Both layout loops skip such cards.
        /// </summary>
        public Dictionary<Guid, HandCardPrefab> Items { get; set; } = new Dictionary<Guid, HandCardPrefab>();

        public void Init()
        {
            _drawCardCdTimeLeftSec = Utils.GameDataManager.Settings.DrawCardFrequencySec;

            UpdateCards();
        }

        public void Update()
        {
            // The countdown pauses, keeping its remaining time, while the hand is full or the deck
            // and discard pile are both empty.
            if (CanDrawCard())
            {
                if (_drawCardCdTimeLeftSec > 0)
                {
                    _drawCardCdTimeLeftSec -= Time.deltaTime * MainController.Instance.GameSpeed;
                }

                if (_drawCardCdTimeLeftSec <= 0)
                {
                    MainController.Instance.Stage.DrawCards(1);
                    UpdateCards();

                    // Adding the period back keeps any overshoot. With a period of 4 and -0.1
                    // left, the next draw comes in 3.9 seconds.
                    _drawCardCdTimeLeftSec += Utils.GameDataManager.Settings.DrawCardFrequencySec;
                }
            }
        }

        public void UpdateView()
        {
            CardsLeftCount.text = MainController.Instance.Stage.DeckCards.Count.ToString();
            DiscardedCardsCount.text = MainController.Instance.Stage.DiscardedCards.Count.ToString();

            CardTakeProgressBar.gameObject.SetActive(Utils.GameDataManager.Settings.GetCardByTimer);
            if (CanDrawCard())
            {
                // Shows the fraction of the cooldown that remains. With 1 of 4 seconds left, the
                // bar is at 0.25 and empties as the draw approaches.
                CardTakeProgressBar.fillAmount = _drawCardCdTimeLeftSec / Utils.GameDataManager.Settings.DrawCardFrequencySec;
            }

            // The deck and discard images are greyed out while their piles are empty.
            DeckImage.color = MainController.Instance.Stage.DeckCards.Count == 0 ? new Color(0.5f, 0.5f, 0.5f) : new Color(1, 1, 1);
            DiscardImage.color = MainController.Instance.Stage.DiscardedCards.Count == 0 ? new Color(0.5f, 0.5f, 0.5f) : new Color(1, 1, 1);

            var handCards = MainController.Instance.Stage.HandCards.ToArray();
            for (int i = 0; i < handCards.Length; i++)
            {
                var handCard = handCards[i];
                // Takes a 1-based position and the hand size. The x and y of the result become the
                // card's offset, and z becomes its rotation angle.
                var shift = HandHelper.GetCardShift(i + 1, handCards.Length);
                if (Items.ContainsKey(handCard))
                {
                    // Matching the sibling order to the hand order means later cards draw over
                    // earlier ones.
                    Items[handCard].transform.SetSiblingIndex(i);
                    Items[handCard].MoveCard(new Vector3(shift.x, shift.y, 0), Quaternion.Euler(0, 0, shift.z), Vector3.one * Utils.GameDataManager.Settings.UI_HandCardStandartSize);
                }
            }
        }

        public void OnHandCardSelected(Guid guid)
        {
            MainController.Instance.AudioSFX_Controller.PlaySelectCard();

            //Process card actions
            MainController.Instance.OnHandCardSelected(guid);

            var handCards = MainController.Instance.Stage.HandCards.ToList();
            // IndexOf returns -1 for a card that is not in the hand. No card is then lifted, and
            // every card shifts right.
            var selectedCardIndex = handCards.IndexOf(guid);

            for (int i = 0; i < handCards.Count; i++)
            {
                var handCard = handCards[i];

                var shift = HandHelper.GetCardShift(i + 1, handCards.Count);
                var shiftSideways = CardSelectedHorizontalShift;
                var scale = Vector3.one * Utils.GameDataManager.Settings.UI_HandCardStandartSize;

                // For example, with 5 cards and index 2 selected: cards 0 and 1 shift 75 left,
                // card 2 rises to y 87.5 upright at select size, and cards 3 and 4 shift 75 right.
                if (selectedCardIndex == i)
                {
                    scale = Vector3.one * Utils.GameDataManager.Settings.UI_HandCardSelectSize;
                }
                if (selectedCardIndex > i)
                {
                    shiftSideways = -CardSelectedHorizontalShift;
                }

                if (Items.ContainsKey(handCard))
                {
                    if (i == selectedCardIndex)
                    {
                        //Selected card
                        Items[handCard].MoveCard(new Vector3(shift.x, CardSelectedVerticalShift, 0), Quaternion.Euler(0, 0, 0), scale);
                    }
                    else
                    {
                        //SideCards
                        Items[handCard].MoveCard(new Vector3(shift.x + shiftSideways, shift.y, 0), Quaternion.Euler(0, 0, shift.z), scale);
                    }
                }
            }
        }

        public void OnHandCardDeselected()
        {
            UpdateView();
        }

        private bool CanDrawCard()
        {
            // Discarded cards count toward drawable cards, so timed draws go on after the deck
            // runs out as long as the discard pile is not empty.
            return Utils.GameDataManager.Settings.GetCardByTimer &&
                (MainController.Instance.Stage.DeckCards.Count + MainController.Instance.Stage.DiscardedCards.Count) > 0 &&
                MainController.Instance.Stage.HandCards.Count < Utils.GameDataManager.Settings.MaxHandCardCount;
        }

        /// <summary>
        /// Hides the button image of every hand card except the given one. UnblockAllCardInHand
        /// shows them all again.
        /// </summary>
        public void BlockAnotherCard(Guid cardGuid)
        {
            foreach (var item in Items.Keys)
            {
                if (cardGuid != item)
                {
                    Items[item].ButtonImage.gameObject.SetActive(false);
                }
            }
        }

        public void UnblockAllCardInHand()
        {
            foreach (var item in Items.Keys)
            {
                Items[item].ButtonImage.gameObject.SetActive(true);
            }
        }

        public void UpdateCards(bool isReset = false)
        {
            // Cancels any delayed spawns still pending from an earlier call. Those cards are not
            // yet in Items, so the loop below schedules them again with fresh delays.
            StopAllCoroutines();

            var cardForDelete = new List<Guid>();
            foreach (var handCard in Items.Keys)
            {
                // With isReset, every view is discarded, including views of cards still in the
                // hand; those cards are then respawned below.
                if (isReset || !MainController.Instance.Stage.HandCards.Contains(handCard))
                {
                    cardForDelete.Add(handCard);
                }
            }

            foreach (var handCardToDelete in cardForDelete)
            {
                // Passes false on a reset and true when the card has simply left the hand.
                Items[handCardToDelete].TryDiscard(!isReset);
                Items.Remove(handCardToDelete);
            }

            // Refresh with effect

            float spawnSeries = Utils.GameDataManager.Settings.CardEffect_SpawnCardDelaySec;
            // Delays add up so that new cards appear one at a time. With a step of 0.2 and three
            // missing cards, they spawn at 0.2, 0.4 and 0.6 seconds. WaitForSeconds follows
            // Unity's time scale, not GameSpeed.
            float defaultStep = 0;
            foreach (var card in MainController.Instance.Stage.HandCards)
            {
                if (!Items.ContainsKey(card))
                {
                    defaultStep = defaultStep + spawnSeries;
                    StartCoroutine(AddHandCardDelay(card, defaultStep));
                }
            }

            // The new-hand sound plays on every call, even when no card changed.
            MainController.Instance.AudioSFX_Controller.PlayNewHand();
        }

        private void AddHandCard(Guid missionCardGuid)
        {
            var handCard = Instantiate(HandCardPrefab, Container);
            handCard.Init(missionCardGuid, MainController.Instance.Stage.MissionCards[missionCardGuid].CardModel);
            // Starts at a fixed local point before UpdateView issues MoveCard to the card's place
            // in the fan.
            handCard.transform.localPosition = new Vector3(-650, -100, 0);

            Items.Add(missionCardGuid, handCard);

            UpdateView();
        }

        private IEnumerator AddHandCardDelay(Guid missionCardGuid, float delay)
        {
            yield return new WaitForSeconds(delay);
            AddHandCard(missionCardGuid);
            yield return null;
        }

        public void ResetHand()
        {
            UpdateCards(true);
        }
        
        /// <summary>
        /// Returns a view that is not added to Items, so UpdateCards and the layout methods ignore
        /// it.
        /// </summary>
        public HandCardPrefab CreateCard()
        {
            return Instantiate(HandCardPrefab, Container);
        }
    }
}
