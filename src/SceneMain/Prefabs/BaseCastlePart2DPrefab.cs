/*
 * Presents one part of a castle. Clicks are routed to the castle controller, and each highlight
 * call is applied both to the part and to every tower the part holds, looked up by id in the tower
 * controller. Dragged rune cards are accepted only when the part's castle structure exists and can
 * take the rune. Confirming adds the rune, upgrades the structure, plays the card and starts rune
 * effects at the mouse position.
 */
using System.Linq;
using Core;
using Core.Enums;
using GameData;
using SceneMain.Messengers;
using SceneMain.Helpers;
using UnityEngine;

namespace SceneMain.Prefabs
{
    public class BaseCastlePart2DPrefab : BaseDestructibleBuildingPrefab
    {
        private CastlePart _castlePart;

        public void Init(Tile tile, CastlePart castlePart, string prefabName)
        {
            // This is stored before base.Init, so the UpdateView that base.Init triggers already
            // sees the part and its towers.
            _castlePart = castlePart;
            base.Init(tile, castlePart, prefabName);
        }
        
        public override void OnClick_Selected()
        {
            // Selection is handed entirely to the castle controller, and the base Select path is
            // not used for castle parts.
            MainController.Instance.CastleController.Select(_castlePart);
        }
        
        public override void TurnSelectedEffectOn(int colorCode)
        {
            base.TurnSelectedEffectOn(colorCode);
            // _castlePart is null until this class's Init has run. Until then only the part's own
            // images change.
            if (_castlePart != null)
            {
                foreach (var tower in _castlePart.Towers)
                {
                    MainController.Instance.TowerController.Towers[tower.Id].TurnSelectedEffectOn(colorCode);
                }
            }
        }

        public override void TurnSelectedEffectOff()
        {
            base.TurnSelectedEffectOff();
            
            if (_castlePart != null)
            {
                foreach (var tower in _castlePart.Towers)
                {
                    // Towers not registered in the tower controller are skipped here. The other
                    // effect methods look each tower up without this check.
                    if (MainController.Instance.TowerController.Towers.ContainsKey(tower.Id))
                    {
                        MainController.Instance.TowerController.Towers[tower.Id].TurnSelectedEffectOff();
                    }
                }
            }
        }

        public override void TurnAreaEffectOn(int i)
        {
            base.TurnAreaEffectOn(i);
            
            if (_castlePart != null)
            {
                foreach (var tower in _castlePart.Towers)
                {
                    MainController.Instance.TowerController.Towers[tower.Id].TurnAreaEffectOn(i);
                }
            }
        }
        
        public override void TurnAreaEffectOn()
        {
            base.TurnAreaEffectOn();

            if (_castlePart != null)
            {
            foreach (var tower in _castlePart.Towers)
            {
                MainController.Instance.TowerController.Towers[tower.Id].TurnAreaEffectOn();
            }
            }
        }

        public override void TurnAreaEffectOff()
        {
            base.TurnAreaEffectOff();
            
            if (_castlePart != null)
            {
                foreach (var tower in _castlePart.Towers)
                {
                    MainController.Instance.TowerController.Towers[tower.Id].TurnAreaEffectOff();
                }
            }
        }

        public override void Die()
        {
            // The castle controller learns of the loss before the model is marked destroyed.
            MainController.Instance.CastleController.OnCastlePartDestroyed(_castlePart);
            base.Die();
        }

        protected override void UpdateView()
        {
            base.UpdateView();
        }

        public override IAutoConfirmable TrySelectOnDrag(CardModel card)
        {
            // Only rune cards can be dropped on a castle part.
            if (card.CardType != CardType.Rune)
            {
                return null;
            }
            if (_castlePart.Structure == null)
            {
                //Castle not constructed
                return null;
            }

            // The structure decides whether this rune can be added. Only then is the castle
            // highlighted and this part returned as the target.
            if (_castlePart.Structure.CanAddRune(card.RuneCode))
            {
                HighlightController.HighlightByRuneSelectedCastle(_castlePart.Structure.Id);
                return this;
            }

            return null;
        }

        public override bool TryAutoConfirm(CardModel card)
        {
            if (_castlePart.Structure == null)
            {
                // Confirming without a structure throws, so this expects TrySelectOnDrag to have
                // accepted the card.
                throw new System.NotImplementedException("Castle is NOT finished");
            }
            
            // When AddRune refuses the rune, false is returned and the card is not played.
            if (_castlePart.Structure.AddRune(card.RuneCode))
            {
                MainController.Instance.CastleController.Upgrade(_castlePart.Structure);
                MainController.Instance.PlayCard();
                
                // The effect is placed at the cursor, converted to world space with the main
                // camera, rather than at the part.
                Vector2 position2d = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                MainController.Instance.RuneEffect.PlayEffect(position2d, card.Code);
                StartCoroutine(HighlightController.AnimatedHighlightByRuneSelectedCastle(_castlePart.Structure.Id, card));
                return true;
            }

            return false;
        }
    }
}
