/*
 * Drives one card in the player's hand through a small state machine. The card eases toward a
 * position, rotation and scale set by MoveCard, lifts when hovered, and shows an arrow while
 * dragged. It then plays, waits for confirmation, exhausts or flies to the discard pile. Update
 * recolours the price every frame and, depending on the state, calls LerpHandCard or DragHandCard,
 * while ChangeState applies each state's cursor, arrow, container and raycast settings. During a
 * drag, DragOverObject stores the tile or building under the mouse that accepts the card in
 * _entityToConfirm and _selectedHitId, and Event_EndDrag plays the card on it. Init must run
 * first: it sets the speed and enters ForcedMovement, which refuses dragging until the card
 * reaches its slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SceneMain.Messengers;
using SceneMain.UI.Hand;
using Core;
using Core.Buildings;
using Core.Enums;
using SceneMain.UI.Tile;
using GameData;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace SceneMain.Prefabs
{
    public class HandCardPrefab : MonoBehaviour, IGlobalSelectable
    {
        /// <summary>
        /// Easing rate per second, multiplied by Time.deltaTime each frame; at 10 and 60 fps the
        /// card closes about a sixth of the remaining gap per frame.
        /// </summary>
        private float _speed;

        /// <summary>
        /// Null means that channel is not being eased; LerpHandCard sets each one back to null once
        /// it is within tolerance.
        /// </summary>
        private Vector3? _targetPosition;
        private Quaternion? _targetQuaternion;
        private Vector3? _targetScale;
        private State _currentState;
        /// <summary>
        /// Tile or building that accepted the dragged card; Event_EndDrag plays the card on it, and
        /// entering ForcedMovement, InHand or Selected clears it.
        /// </summary>
        private IAutoConfirmable _entityToConfirm;
        /// <summary>
        /// Instance id of the hit transform that produced _entityToConfirm; while that transform
        /// stays under the mouse the target is not recomputed.
        /// </summary>
        private int? _selectedHitId;

        public CardPrefab CardPrefab;
        public GameObject CardContainer;
        public GameObject ArrowContainer;
        public Image SelectedImage;
        public Animator Animator;
        public Image ButtonImage;
        public TrailRenderer Trail;
        public RectTransform RectTransform;
        public CurveFly CurveFly;
        /// <summary>
        /// Starts true so a new card cannot be dragged; only entering InHand clears it and entering
        /// ForcedMovement sets it again.
        /// </summary>
        private bool _selectBlock = true;

        /// <summary>
        /// Drag means no accepting target under the mouse and DragSuitable means one was found;
        /// WaitingForConfirm also turns off the button's raycasts.
        /// </summary>
        private enum State
        {
            InHand,
            Selected,
            Drag,
            DragSuitable,
            WaitingForConfirm,
            Exausting,
            ForcedMovement
        }

        private CardModel CardModel => CardPrefab.CardModel;
        /// <summary>
        /// Free cards are always playable, and priced cards need at least that much gold; with
        /// price 3 and 2 gold the price turns red and Event_BeginDrag refuses. A negative price is
        /// never playable.
        /// </summary>
        private bool IsPlayable => CardModel.Price == 0 || (CardModel.Price > 0 && MainController.Instance.GoldController.CurrentGold >= CardModel.Price);

        public Guid Guid { get; private set; }

        public void Init(Guid guid, CardModel cardModel)
        {
            CardPrefab.Init(cardModel, guid);
            CardPrefab._inHand = true;
            SelectedImage.sprite = CardPrefab.SelectForm;
            Guid = guid;
            _speed = GameDataManager.Settings.UI_HandCardLerpSpeed;
            ChangeState(State.ForcedMovement);
        }

        public void Update()
        {
            // Recomputed every frame, so the colours follow gold changes without any event.
            CardPrefab.Price.color = IsPlayable ? Constants.Colours.WhiteText : Constants.Colours.RedText;
            SelectedImage.color = IsPlayable ? Constants.Colours.GreenSleectedObject : Constants.Colours.RedText;

            switch (_currentState)
            {
                case State.InHand:
                case State.Selected:
                case State.ForcedMovement:
                    LerpHandCard();
                    break;
                case State.Drag:
                case State.DragSuitable:
                    DragHandCard();
                    break;
                // Only the container's rotation is straightened back to identity here; position
                // and scale are not eased in this state.
                case State.Exausting:
                    float march = _speed * Time.deltaTime;
                    var identity = Quaternion.identity;
                    CardContainer.transform.localRotation = Quaternion.Lerp(CardContainer.transform.localRotation, identity, march);
                    if (Quaternion.Angle(CardContainer.transform.localRotation, identity) < 0.001f)
                    {
                        _targetQuaternion = null;
                    }
                    break;
                // The card stays still until some other call changes its state.
                case State.WaitingForConfirm:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// Side effects run on every call, even when the state is unchanged, and DragOverObject
        /// calls this each time it re-evaluates the target.
        /// </summary>
        private void ChangeState(State newState)
        {
            _currentState = newState;
            // While a target awaits confirmation the card cannot be clicked or dragged again.
            ButtonImage.raycastTarget = _currentState != State.WaitingForConfirm;
            switch (_currentState)
            {
                case State.ForcedMovement:
                    Cursor.visible = true;
                    _selectBlock = true;
                    CardContainer.SetActive(true);
                    ArrowContainer.SetActive(false);
                    _entityToConfirm = null;
                    break;
                case State.InHand:
                    Cursor.visible = true;
                    _selectBlock = false;
                    CardContainer.SetActive(true);
                    ArrowContainer.SetActive(false);
                    _entityToConfirm = null;
                    break;
                case State.Selected:
                    Cursor.visible = true;
                    // Moving the card to the end of its parent draws it above its siblings.
                    gameObject.transform.SetAsLastSibling();
                    CardContainer.SetActive(true);
                    ArrowContainer.SetActive(false);
                    _entityToConfirm = null;
                    break;
                case State.Drag:
                    Cursor.visible = false;
                    ArrowContainer.SetActive(true);
                    CardPrefab.HideTooltipsWindow();
                    break;
                case State.DragSuitable:
                    Cursor.visible = false;
                    ArrowContainer.SetActive(false);
                    break;
                case State.WaitingForConfirm:
                    Cursor.visible = true;
                    ArrowContainer.SetActive(false);
                    break;
                case State.Exausting:
                    Cursor.visible = true;
                    CardContainer.SetActive(true);
                    ArrowContainer.SetActive(false);
                    SelectedImage.gameObject.SetActive(false);
                    // Lifts the card one level up the hierarchy, out of its current parent.
                    transform.SetParent(transform.parent.parent);
                    MainController.Instance.AudioSFX_Controller.PlayCardExhaust();
                    Animator.SetTrigger("Exhaust");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void ExhaustCard()
        {
            ChangeState(State.Exausting);
        }

        /// <summary>
        /// Update calls this only for the two drag states; the guard returns for the states in
        /// which the card must not track the mouse.
        /// </summary>
        private void DragHandCard()
        {
            if (_currentState == State.WaitingForConfirm || _currentState == State.ForcedMovement)
            {
                return;
            }

            DragOverObject(CardModel.CardType);

            // The arrow follows the mouse in screen coordinates, while the card itself stays where
            // it is.
            ArrowContainer.transform.position = Input.mousePosition;
        }

        private void DragOverObject(CardType cardType)
        {
            // A zero-length cast at the mouse's world point returns every collider on the tile and
            // building layers that overlaps that point.
            var rayPos = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
            var mask = LayerMask.GetMask("2D Tile Body", "2D Buildings");
            var checkedHits = new List<RaycastHit2D>();
            var contactFilter = new ContactFilter2D { layerMask = mask };
            Physics2D.Raycast(rayPos, Vector2.zero, contactFilter, checkedHits, Mathf.Infinity);

            IAutoConfirmable entity = null;
            int? hitId = null;
            if (checkedHits.Any())
            {
                // The target is recomputed only when nothing is held or the chosen transform is no
                // longer under the mouse; otherwise the current target and state are kept and
                // TrySelectOnDrag is not asked again.
                if (_entityToConfirm == null || checkedHits.All(x => x.transform.GetInstanceID() != _selectedHitId))
                {
                    // Hits are checked in the order the cast returns them, and the first building
                    // or tile that accepts the card ends the loop.
                    foreach (var hit in checkedHits)
                    {
                        if (hit.transform.gameObject.layer == LayerMask.NameToLayer("2D Buildings"))
                        {
                            var building = hit.transform.GetComponentInParent<BaseBuildingPrefab>();
                            if (building != null)
                            {
                                // A building that is already the target is reused without asking
                                // again, and any other building may refuse by returning null.
                                if (_entityToConfirm == null || building.GetInstanceID() != _entityToConfirm.GetInstanceID())
                                {
                                    entity = building.TrySelectOnDrag(CardModel);
                                }
                                else if (building.GetInstanceID() == _entityToConfirm.GetInstanceID())
                                {
                                    entity = building;
                                }
                                if (entity != null)
                                {
                                    hitId = hit.transform.GetInstanceID();
                                    break;
                                }
                            }
                        }

                        if (hit.transform.gameObject.layer == LayerMask.NameToLayer("2D Tile Body"))
                        {
                            var tile = hit.transform.GetComponentInParent<TilePrefab>();
                            if (tile != null)
                            {

                                // Tiles follow the same rule as buildings: the held tile is reused
                                // and any other tile is asked.
                                if (_entityToConfirm == null || tile.GetInstanceID() != _entityToConfirm.GetInstanceID())
                                {
                                    entity = tile.TrySelectOnDrag(CardModel);
                                }
                                else if (tile.GetInstanceID() == _entityToConfirm.GetInstanceID())
                                {
                                    entity = tile;
                                }

                                if (entity != null)
                                {
                                    hitId = hit.transform.GetInstanceID();
                                    break;
                                }
                            }
                        }
                    }

                    // If nothing accepts the card, both fields become null and the state returns
                    // to Drag.
                    _entityToConfirm = entity;
                    _selectedHitId = hitId;
                    if (_entityToConfirm != null)
                    {
                        ChangeState(State.DragSuitable);
                    }
                    else
                    {
                        ChangeState(State.Drag);
                    }
                }
            }
            else
            {
                // Off every tile and building the card has no target.
                _entityToConfirm = null;
                _selectedHitId = null;
                ChangeState(State.Drag);
            }

            // With no target, the selection shown for the last one is cleaned up.
            if (_entityToConfirm == null)
            {
                // Rune cards clear the castle highlight, and all other card types clear the tile
                // selection and the area-effect marks.
                if (cardType == CardType.Rune)
                {
                    HighlightController.HighlightByRuneSelectedCastle(null);
                }
                else
                {
                    MainController.Instance.TileController.LocalSelectObserver.ClearSelection();
                    MainController.Instance.TileController.ClearAreaEffectLocations();
                }
            }
        }


        /// <summary>
        /// The position, rotation and scale channels are eased independently, and each one stops
        /// once its own tolerance is met.
        /// </summary>
        private void LerpHandCard()
        {
            if (_targetPosition.HasValue)
            {
                float march = _speed * Time.deltaTime;
                transform.localPosition = Vector3.Lerp(transform.localPosition, _targetPosition.Value, march);

                // Forced movement ends once the card is within 0.5 local units of its target; the
                // switch to InHand also allows dragging again.
                if (_currentState == State.ForcedMovement && Vector3.Distance(RectTransform.localPosition, _targetPosition.Value) < 0.5f)
                {
                    ChangeState(State.InHand);
                }

                if (Vector3.Distance(transform.position, _targetPosition.Value) < 0.001f)
                {
                    _targetPosition = null;
                }
            }


            if (_targetQuaternion.HasValue)
            {
                float march = _speed * Time.deltaTime;
                CardContainer.transform.localRotation = Quaternion.Lerp(CardContainer.transform.localRotation, _targetQuaternion.Value, march);

                if (Quaternion.Angle(CardContainer.transform.localRotation, _targetQuaternion.Value) < 0.001f)
                {
                    _targetQuaternion = null;
                }
            }

            if (_targetScale.HasValue)
            {
                float march = _speed * Time.deltaTime;
                transform.localScale = Vector3.Lerp(transform.localScale, _targetScale.Value, march);

                if (Vector3.Distance(transform.localScale, _targetScale.Value) < 0.001f)
                {
                    _targetScale = null;
                }
            }
        }

        /// <summary>
        /// Easing starts on the next Update in which the state lerps.
        /// </summary>
        public void MoveCard(Vector3 targetPosition, Quaternion targetQuaternion, Vector3 targetScale)
        {
            _targetPosition = targetPosition;
            _targetQuaternion = targetQuaternion;
            _targetScale = targetScale;
        }

        /// <summary>
        /// Must be run as a coroutine; the targets are set only after delay seconds.
        /// </summary>
        public IEnumerator MoveCard(Vector3 targetPosition, Quaternion targetQuaternion, Vector3 targetScale, float delay)
        {
            yield return new WaitForSeconds(delay);
            _targetPosition = targetPosition;
            _targetQuaternion = targetQuaternion;
            _targetScale = targetScale;
        }

        /// <summary>
        /// Hovering selects the card only from InHand, and only when selection is not globally
        /// blocked.
        /// </summary>
        public void Event_OnMouseOver()
        {
            if (_currentState == State.ForcedMovement)
            {
                return;
            }

            if (!MainController.Instance.IsSelectionBlocked)
            {
                if (_currentState == State.InHand)
                {
                    Select();
                }
            }
        }

        /// <summary>
        /// Leaving the card during a drag, a confirmation or a forced move keeps the current
        /// selection.
        /// </summary>
        public void Event_OnMouseExit()
        {
            if (_currentState == State.Drag || _currentState == State.DragSuitable || _currentState == State.WaitingForConfirm || _currentState == State.ForcedMovement)
            {
                return;
            }
            MainController.Instance.HandController.UnblockAllCardInHand();
            GlobalSelectObserver.ClearSelection();
        }

        /// <summary>
        /// Unaffordable or blocked cards cannot be dragged; otherwise the other cards, identified
        /// by this Guid, are blocked.
        /// </summary>
        public void Event_BeginDrag()
        {
            if (!IsPlayable || _selectBlock)
            {
                return;
            }
            MainController.Instance.HandController.BlockAnotherCard(Guid);
            ChangeState(State.Drag);
        }


        /// <summary>
        /// On release over an accepting target the card is auto-confirmed; without a target it goes
        /// back to InHand.
        /// </summary>
        public void Event_EndDrag()
        {
            if (_currentState == State.ForcedMovement)
            {
                return;
            }
            MainController.Instance.HandController.UnblockAllCardInHand();
            if (_currentState == State.DragSuitable)
            {

                var cardPlay = MainController.Instance.Stage.MissionCards[Guid];

                // TryAutoConfirm runs first, and CanExhaust is checked only if it succeeds; if
                // either is false the card waits for confirmation and the camera is unlocked.
                if (_entityToConfirm.TryAutoConfirm(CardModel) && cardPlay.CanExhaust)
                {
                    ChangeState(State.Exausting);
                }
                else
                {
                    ChangeState(State.WaitingForConfirm);
                    MainController.Instance.Camera2DController.UnlockPosition();
                }
            }
            else
            {
                ChangeState(State.InHand);
                GlobalSelectObserver.ClearSelection();
            }
        }

        public void OnClick_Select()
        {
        }

        /// <summary>
        /// The tooltip is shown even when TrySelect fails, unless the card is exhausting or being
        /// moved.
        /// </summary>
        public void Select()
        {
            if (_currentState == State.Exausting || _currentState == State.ForcedMovement)
            {
                return;
            }

            if (GlobalSelectObserver.TrySelect(this, GetInstanceID()))
            {
                ChangeState(State.Selected);
                SelectedImage.gameObject.SetActive(true);
                MainController.Instance.HandController.OnHandCardSelected(Guid);
            }

            CardPrefab.ShowTooltipsAction();
        }

        /// <summary>
        /// Tile marks and highlights are cleared in every state, but an exhausting card is not
        /// pulled back to InHand.
        /// </summary>
        public void Deselect()
        {
            MainController.Instance.TileController.ClearSuitableLocations();
            MainController.Instance.TileController.ClearAreaEffectLocations();
            HighlightController.Clear();
            if(_currentState == State.Exausting)
                return;

            ChangeState(State.InHand);
            SelectedImage.gameObject.SetActive(false);
            MainController.Instance.HandController.OnHandCardDeselected();
            CardPrefab.PointerExitCardEvent();
        }

        /// <summary>
        /// Clearing the position target stops the card where it is; it exhausts only when exhaust
        /// is both requested and allowed, and otherwise Deactivate runs.
        /// </summary>
        public void TryDiscard(bool withExhaust)
        {
            var cardPlay = MainController.Instance.Stage.MissionCards[Guid];

            _targetPosition = null;
            if (withExhaust && cardPlay.CanExhaust)
            {
                ChangeState(State.Exausting);
            }
            else
            {
                Deactivate();
            }
        }


        /// <summary>
        /// ForcedMovement blocks input; a card that neither can nor must exhaust flies with its
        /// trail on, using CurveFly set up with the discard deck position, its own position and the
        /// configured time, and any other card is hidden at once.
        /// </summary>
        public void Deactivate()
        {
            var cardPlay = MainController.Instance.Stage.MissionCards[Guid];

            ChangeState(State.ForcedMovement);

            if (!cardPlay.CanExhaust && !cardPlay.ForcedExhaust)
            {
                CurveFly.modif_Scale(GameDataManager.Settings.CardEffect_EndScaleValue);
                CurveFly.modif_EndObjectEnable(false);
                CurveFly.Init(MainController.Instance.UI_Manager.DiscardDeck.position, GetComponent<RectTransform>().position, GameDataManager.Settings.CardEffect_FlyTimeToDisCardDeckSec, true);
                CardPrefab.Trail.gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
