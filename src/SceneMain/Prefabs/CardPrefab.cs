/*
 * Builds and drives one card's UI. Init fills the title, art, price, rarity frame and type-based
 * background from a CardModel, then stacks description rows under DescriptionContainer. Pointer
 * events enlarge the card and, after a configured delay, open one tooltip window per tooltip key
 * through the shared TooltipsWindowController; leaving the card shrinks it and hides the windows.
 * The coroutines and the pointer handlers share _tooltipsPreparing and _tooltipsActive, so a
 * display that is still waiting can be cancelled. A card with a use count keeps its own row, which
 * UpdateDescription rewrites; when a mission Guid was given, that row reads the mission card's
 * remaining uses.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Enums;
using GameData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using System;
using LocalizationData;

namespace SceneMain.Prefabs
{
    public class CardPrefab : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        public CardModel CardModel;

        public Image TopBackGround;
        public Image BottomBackGround;
        public Image BlackBack;
        public Image Image;
        public Image TitleImage;
        public Text Title;
        public GameObject PriceContainer;
        public Text Price;
        public Image BackGround;
        public Button Button;
        public Sprite SelectForm;
        /// <summary>
        /// Holds the windows opened by the last tooltip display; HideTooltipsWindow deactivates
        /// them and empties the list, so it stays empty while no tooltips are shown.
        /// </summary>
        [HideInInspector]
        public List<TooltipsWindow> assignedWindows = new List<TooltipsWindow>();
        public ParticleSystem Trail;
        public HandCardUseCounter UseCounter;
        /// <summary>
        /// When true, all four pointer handlers below return without resizing the card or showing
        /// tooltips.
        /// </summary>
        [HideInInspector]
        public bool _inHand = false;

        public HandCardDescriptionPrefab HandCardDescriptionPrefab;
        public Transform DescriptionContainer;

        /// <summary>
        /// True from the start of a tooltip coroutine's wait until it shows its windows;
        /// PointerExitCardEvent clears it to cancel a pending display. _tooltipsActive is true
        /// while windows are shown and blocks a second display.
        /// </summary>
        private bool _tooltipsPreparing = false;
        private bool _tooltipsActive = false;
        /// <summary>
        /// Created only when the card has a use count; UpdateDescription checks it for null to
        /// decide whether there is a counter to refresh.
        /// </summary>
        private HandCardDescriptionPrefab _perkUseCountPrefab;
        /// <summary>
        /// Set only for mission cards; it selects the Stage.MissionCards entry whose remaining uses
        /// replace the model's UseCount.
        /// </summary>
        private Guid? _missionCardGuid;

        /// <summary>
        /// Each call instantiates new description rows and, when actionOnClick is given, adds
        /// another click listener rather than replacing one, so it is meant to run once per card
        /// instance.
        /// </summary>
        public virtual void Init(CardModel cardModel, Guid? missionCardGuid = null, UnityEngine.Events.UnityAction actionOnClick = null)
        {
            _missionCardGuid = missionCardGuid;
            CardModel = cardModel;

            Title.text = LocalizationDataManager.Translate(CardModel.TitleTranslation);

            Image.sprite = AssetBundleLoader.GetSprite(CardModel.Image);

            Price.text = CardModel.Price.ToString();

            // Only these four rarities set a title frame; any other value leaves TitleImage with
            // whatever sprite the prefab already has.
            switch (CardModel.CardRareType)
            {
                case CardRareType.Common:
                    TitleImage.sprite = AssetBundleLoader.GetSprite("card_title_common");
                    TitleImage.SetNativeSize();
                    break;
                case CardRareType.Rare:
                    TitleImage.sprite = AssetBundleLoader.GetSprite("card_title_rare");
                    TitleImage.SetNativeSize();
                    break;
                case CardRareType.Legendary:
                    TitleImage.sprite = AssetBundleLoader.GetSprite("card_title_legendary");
                    TitleImage.SetNativeSize();
                    break;
                case CardRareType.Curse:
                    TitleImage.sprite = AssetBundleLoader.GetSprite("card_title_curse");
                    TitleImage.SetNativeSize();
                    break;
            }

            // CardFormUpdate also sets SelectForm and BlackBack visibility as side effects, so it
            // must run after CardModel is assigned.
            TopBackGround.sprite = CardFormUpdate();
            TopBackGround.SetNativeSize();

            // The use-count row is instantiated first, so it comes before the text description and
            // perk rows, which Instantiate appends as later children of DescriptionContainer.
            if (CardModel.UseCount.HasValue)
            {
                _perkUseCountPrefab = Instantiate(HandCardDescriptionPrefab, DescriptionContainer);
                UseCounter.Init(CardModel.UseCount);
                UpdateDescription();
            }

            // тип описания
            if (!string.IsNullOrEmpty(CardModel.DescriptionTranslation))
            {
                var description = Instantiate(HandCardDescriptionPrefab, DescriptionContainer);
                description.Init(LocalizationDataManager.Translate(CardModel.DescriptionTranslation));
            }

            // Each info perk key is looked up in GameDataManager.Perks and gets its own row.
            foreach (var perkModel in CardModel.InfoPerks)
            {
                var perkCode = GameDataManager.Perks[perkModel];
                var description = Instantiate(HandCardDescriptionPrefab, DescriptionContainer);
                description.Init(perkCode);
            }

            // Without a click action, the Button's enabled state is left as the prefab set it.
            if (actionOnClick != null)
            {
                Button.enabled = true;
                Button.onClick.AddListener(actionOnClick);
            }
        }

        /// <summary>
        /// Returns the top background for the card type and assigns the matching outline sprite to
        /// SelectForm. BlackBack is shown first; tile cards and unrecognised types keep it, while
        /// spell, rune and curse cards hide it. Tile cards choose by their tile model's
        /// BuildingsTypeSorting: castle gives wall art, road gives road art, and anything else
        /// gives economy art. Only curse cards also replace the bottom background.
        /// </summary>
        private Sprite CardFormUpdate()
        {
            BlackBack.gameObject.SetActive(true);

            switch (CardModel.CardType)
            {
                case CardType.Tile:
                    var tileCode = CardModel.Code;
                    var tileModel = GameDataManager.Tiles[tileCode];
                    switch (tileModel.BuildingsTypeSorting())
                    {
                        case BuildingType.Castle:
                            SelectForm = AssetBundleLoader.GetSprite("outline_wall");
                            return AssetBundleLoader.GetSprite("wall_full");
                        case BuildingType.Road:
                            SelectForm = AssetBundleLoader.GetSprite("outline_road");
                            return AssetBundleLoader.GetSprite("road_full");
                        default:
                            SelectForm = AssetBundleLoader.GetSprite("outline_economy");
                            return AssetBundleLoader.GetSprite("economy_full");
                    }
                case CardType.Spell:
                    BlackBack.gameObject.SetActive(false);
                    SelectForm = AssetBundleLoader.GetSprite("outline_warriors");
                    return AssetBundleLoader.GetSprite("warrior");
                case CardType.Rune:
                    BlackBack.gameObject.SetActive(false);
                    SelectForm = AssetBundleLoader.GetSprite("outline_rune");
                    return AssetBundleLoader.GetSprite("rune");
                case CardType.Curse:
                    BlackBack.gameObject.SetActive(false);
                    SelectForm = AssetBundleLoader.GetSprite("outline_curse");
                    BottomBackGround.sprite = AssetBundleLoader.GetSprite("card_bottom_curse");
                    return AssetBundleLoader.GetSprite("curse");
                default:
                    SelectForm = AssetBundleLoader.GetSprite("outline_economy");
                    return AssetBundleLoader.GetSprite("economy_full");
            }
        }

        #region Tooltips

        /// <summary>
        /// Coroutine. If no tooltips are shown, it flags a pending display, waits
        /// UI_TooltipsDelaySec, and opens windows only if the flag survived the wait;
        /// PointerExitCardEvent clearing the flag in between cancels the display. Each key in
        /// CardModel.Tooltips yields one window whose text is the translated tooltip description.
        /// </summary>
        public IEnumerator ShowTooltips()
        {
            if (!_tooltipsActive)
            {
                _tooltipsPreparing = true;

                yield return new WaitForSeconds(GameDataManager.Settings.UI_TooltipsDelaySec);

                if (_tooltipsPreparing)
                {
                    foreach (var tooltip in CardModel.Tooltips)
                    {
                        var description = GameDataManager.Tooltips[tooltip];
                        var content = LocalizationDataManager.Translate(description.DescriptionTranslation);
                        assignedWindows.Add(MainController.Instance.TooltipsWindowController.ShowWindow(this, content));
                    }
                    _tooltipsActive = true;
                    _tooltipsPreparing = false;
                }
            }
        }

        /// <summary>
        /// Same flow as the overload above, except that scaleModif is passed on to each window it
        /// opens.
        /// </summary>
        public IEnumerator ShowTooltips(float scaleModif)
        {
            if (!_tooltipsActive)
            {
                _tooltipsPreparing = true;

                yield return new WaitForSeconds(GameDataManager.Settings.UI_TooltipsDelaySec);

                if (_tooltipsPreparing)
                {
                    foreach (var tooltip in CardModel.Tooltips)
                    {
                        var description = GameDataManager.Tooltips[tooltip];
                        var content = LocalizationDataManager.Translate(description.DescriptionTranslation);
                        assignedWindows.Add(MainController.Instance.TooltipsWindowController.ShowWindow(this, content, scaleModif));
                    }
                    _tooltipsActive = true;
                    _tooltipsPreparing = false;
                }
            }
        }

        /// <summary>
        /// Windows are only deactivated, not destroyed; _tooltipsActive is reset only when at least
        /// one window was recorded.
        /// </summary>
        public void HideTooltipsWindow()
        {
            if (assignedWindows.Count >= 1)
            {
                foreach (var card in assignedWindows)
                {
                    card.gameObject.SetActive(false);
                }
                _tooltipsActive = false;
                assignedWindows.Clear();
            }
        }

        /// <summary>
        /// Starts the delayed display only when none is already waiting and the card has at least
        /// one tooltip key.
        /// </summary>
        public void ShowTooltipsAction(float scale)
        {
            if (!_tooltipsPreparing)
                if (CardModel.Tooltips != null && CardModel.Tooltips.Count > 0)
                    StartCoroutine(ShowTooltips(scale));
        }
        public void ShowTooltipsAction()
        {
            if (!_tooltipsPreparing)
                if (CardModel.Tooltips != null && CardModel.Tooltips.Count > 0)
                    StartCoroutine(ShowTooltips());
        }
        #endregion

        /// <summary>
        /// Opens tooltips at the given scale without resizing the card, unlike the parameterless
        /// overload.
        /// </summary>
        public void PointerEnterCardEvent(float scale)
        {
            ShowTooltipsAction(scale);
        }
        /// <summary>
        /// Enlarges the card to UI_CardSelectSize and opens tooltips at UI_TooltipsScale.
        /// </summary>
        public void PointerEnterCardEvent()
        {
            transform.localScale = Vector3.one * GameDataManager.Settings.UI_CardSelectSize;
            ShowTooltipsAction(GameDataManager.Settings.UI_TooltipsScale);
        }

        /// <summary>
        /// Restores UI_CardStandartSize, cancels any pending tooltip wait and hides the open
        /// windows.
        /// </summary>
        public void PointerExitCardEvent()
        {
            transform.localScale = Vector3.one * GameDataManager.Settings.UI_CardStandartSize;
            _tooltipsPreparing = false;
            HideTooltipsWindow();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!_inHand)
            {
                PointerEnterCardEvent();
            }
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!_inHand)
            {
                PointerExitCardEvent();
            }
        }
        /// <summary>
        /// Press and release reuse the enter and exit handling, so holding the card down gives the
        /// same enlarged view and tooltips as hovering over it.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_inHand)
            {
                PointerEnterCardEvent();
            }
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!_inHand)
            {
                PointerExitCardEvent();
            }
        }

        /// <summary>
        /// Refreshes the use count before activation, so the card does not appear with an outdated
        /// number.
        /// </summary>
        public void ShowCard()
        {
            UpdateDescription();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The count shown is the model's UseCount or, for a mission card, that card's UseCountLeft
        /// in the current stage. It updates the counter widget and fills the localized
        /// ExhaustCardDescription template; for example, a template containing {0} with 2 uses left
        /// shows 2 in that place.
        /// </summary>
        private void UpdateDescription()
        {
            if (_perkUseCountPrefab != null)
            {
                var useCount = CardModel.UseCount.Value;
                if (_missionCardGuid != null)
                {
                    useCount = MainController.Instance.Stage.MissionCards[_missionCardGuid.Value].UseCountLeft.Value;
                }
                UseCounter.UpdateState(useCount);

                var description = LocalizationDataManager.Translate(LocalizationDataManager.Keys.ExhaustCardDescription);
                _perkUseCountPrefab.Init(string.Format(description, useCount));
            }
        }
    }
}
