/*
 * Drives the 2D view of a placed building. It polls the bound building model each frame for state
 * changes, refreshes highlight and seasonal sprites, and handles selection, area-effect
 * highlighting, destruction and card drops. Init must run first, since Update, selection and drag
 * handling all read Building and Tile. Selection goes through GlobalSelectObserver and the tile
 * controller's area-effect highlight, and each visual effect call is forwarded to every
 * HighlightComponent found under this object. A dragged card is accepted when the building has a
 * card-trade perk, and TryAutoConfirm then trades the card and plays it.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Enums;
using Core.Extensions;
using GameData;
using SceneMain.Messengers;
using SceneMain.Components;
using SceneMain.Helpers;
using SceneMain.Prefabs._3D;
using UnityEngine;
using Utils;
using Utils.UtilComponents;

namespace SceneMain.Prefabs
{
    public class BaseBuildingPrefab : MonoBehaviour, IGlobalSelectable, IBuilding2DPrefab, IMortal, IHighlight, IAutoConfirmable
    {
        /// <summary>
        /// Last state seen by Update. It starts at the enum's default value, so OnStateChange fires
        /// only once the model's state differs from that default.
        /// </summary>
        private BuildingState _currentState;
        protected bool IsSelected;
        private List<HighlightComponent> _selectableImages;
        private List<SpriteChanger> _seasonImages;
        protected string PrefabName;

        public DamageView DamageView;
        /// <summary>
        /// Found on first access, including inactive children, and then cached, so children added
        /// later are not picked up.
        /// </summary>
        protected List<HighlightComponent> SelectableImages => _selectableImages ?? (_selectableImages = gameObject.GetComponentsInChildren<HighlightComponent>(true).ToList());
        protected List<SpriteChanger> SeasonImages => _seasonImages ?? (_seasonImages = gameObject.GetComponentsInChildren<SpriteChanger>(true).ToList());
        protected virtual string Layer => "2D Buildings";

        public IBuilding Building { get; private set; }
        public Tile Tile { get; private set; }
        public Building3DPrefab Wall { get; set; }

        public void Start()
        {
            foreach (var selectableImage in SelectableImages)
            {
                // Each image calls back OnClick_Selected on this object when it is clicked.
                selectableImage.Init(gameObject, "OnClick_Selected");
            }
        }

        public virtual void Update()
        {
            // This compares against the model every frame, so Building must be set by Init before
            // the first Update.
            if (_currentState != Building.CurrentState)
            {
                _currentState = Building.CurrentState;
                OnStateChange(_currentState);
            }
        }

        protected virtual void OnStateChange(BuildingState currentState)
        {
            UpdateView();

            // Colliders are refreshed only once construction has ended.
            if (!Building.IsInConstruction())
            {
                UpdateCollider();
            }
        }
        
        public virtual void Init(Tile tile, IBuilding building, string prefabName)
        {
            PrefabName = prefabName;
            Building = building;
            Tile = tile;

            var layer = Layer;
            // Drafts go on their own layer instead of Layer. The layer is chosen once here, and a
            // later state change does not move the images.
            if (building.CurrentState == BuildingState.Draft)
            {
                layer = "2D Drafts";
            }
            foreach (var selectableImage in SelectableImages)
            {
                selectableImage.gameObject.layer = LayerMask.NameToLayer(layer);
            }
            UpdateView();
        }
        
        public virtual void OnClick_Selected()
        {
            // Castles are excluded from click selection, but Select can still be called for them
            // directly.
            if (Building.Model.Type != BuildingType.Castle)
            {
                Select();
            }
        }
        
        public void Select()
        {
            // A non-castle building must win GlobalSelectObserver's selection, and if it is
            // refused nothing changes. Castles skip that check.
            if (Building.Model.Type != BuildingType.Castle
                && !GlobalSelectObserver.TrySelect(this, GetInstanceID()))
            {
                return;
            }
            IsSelected = true;
            MainController.Instance.TileController.HighlightAreaEffectLocations(Building.Code);
            UpdateView();
            if (DamageView != null)
            {
                DamageView.ShowHealthBar();
            }
            OnSelect();
        }
        
        public void Deselect()
        {
            // Repeated calls do nothing, so area-effect locations are cleared only when this
            // building was selected.
            if (!IsSelected) return;
            IsSelected = false;
            MainController.Instance.TileController.ClearAreaEffectLocations();
            UpdateView();
            if (DamageView != null)
            {
                DamageView.HideHealthBar();
            }
            OnDeselect();
        }

        protected virtual void OnSelect()
        {
        }

        protected virtual void OnDeselect()
        {
        }

        public virtual void TurnAreaEffectOn()
        {
            foreach (var selectableImage in SelectableImages)
            {
                selectableImage.TurnAreaEffectOn();
            }
        }
        
        public virtual void TurnAreaEffectOn(int i)
        {
            foreach (var selectableImage in SelectableImages)
            {
                selectableImage.TurnAreaEffectOn(i);
            }
        }

        public virtual void TurnAreaEffectOff()
        {
            foreach (var selectableImage in SelectableImages)
            {
                selectableImage.TurnAreaEffectOff();
            }
        }

        public virtual void TurnSelectedEffectOn(int i)
        {
            foreach (var selectableImage in SelectableImages)
            {
                selectableImage.TurnSelectedEffectOn(i);
            }
        }

        public virtual void TurnSelectedEffectOff()
        {
            foreach (var selectableImage in SelectableImages)
            {
                selectableImage.TurnSelectedEffectOff();
            }
        }

        public virtual void Die()
        {
            Building.OnDestroyed();
            UpdateView();
        }

        protected virtual void UpdateView()
        {
            if (IsSelected)
            {
                // A plain selection always uses effect index 0 here.
                TurnSelectedEffectOn(0);
            }
            else
            {
                TurnSelectedEffectOff();
            }

            if (SeasonImages != null)
            {
                foreach (var seasonImage in SeasonImages)
                {
                    // Each seasonal sprite is set from the season of the current map.
                    seasonImage.UpdateView(MainController.Instance.CurrentMap.Season);
                }
            }
        }

        public virtual IAutoConfirmable TrySelectOnDrag(CardModel card)
        {
            // The drag is accepted only if one of the building's perks is a card-trade perk. Null
            // means the card is not taken here.
            if (Building.Model.Perks.Any(x => GameDataManager.Perks[x].IsCardTradePerk))
            {
                HighlightController.HighlightSelectedBuilding(Building.Code);
                return this;
            }

            return null;
        }

        public virtual bool TryAutoConfirm(CardModel card)
        {
            // First throws when no perk qualifies, so this relies on the check TrySelectOnDrag
            // made. With several card-trade perks, the first one listed is used.
            var perkCode = Building.Model.Perks.First(x => GameDataManager.Perks[x].IsCardTradePerk);
            // The card is traded at this building's tile and then counted as played, and the
            // method always reports success.
            CardTradeHelper.Trade(card, perkCode, Tile.Location);
            MainController.Instance.PlayCard();
            return true;
        }

        public void DamageState(float procent)
        {
            if (DamageView != null)
            {
                DamageView.UpdateDamageView(procent);
            }
        }

        /// <summary>
        /// Called from OnStateChange only once the building is no longer under construction.
        /// </summary>
        private void UpdateCollider()
        {
            foreach (var selectableImage in SelectableImages)
            {
                selectableImage.UpdateCollider();
            }
        }
    }
}
