/*
 * Shows one road piece on a tile. Init stores the tile and road part and draws them, and Update
 * redraws whenever the part's CurrentState changes. UpdateView picks a finished or
 * under-construction sprite from the road part and the tile's CardRotation, and adds a polygon
 * collider once the part is Alive. The outline is shown only while the piece is selected. Clicking
 * passes the road part to the road controller, while Select and Deselect toggle the outline.
 */
using System;
using SceneMain.Messengers;
using SceneMain.UI.Tile;
using Core;
using Core.Enums;
using GameData;
using Utils;
using Effects;
using UnityEngine;

namespace SceneMain.Prefabs
{
    public class RoadPartPrefab : MonoBehaviour, IGlobalSelectable
    {
        private bool _isSelected;
        private RoadPart _roadPart;
        /// <summary>
        /// Starts at the enum default, so the first Update redraws only if the part's state differs
        /// from it.
        /// </summary>
        private BuildingState _currentState;
        private Tile _tile;
        private UnityEngine.PolygonCollider2D _polygonCollider2D;

        public IBuildingModel Model => _roadPart.Model;

        public SpriteRenderer Image;

        private cakeslice.Outline _outline;
        /// <summary>
        /// Fetched from the same GameObject on first use and cached afterwards.
        /// </summary>
        public cakeslice.Outline Outline
        {
            get
            {
                if (_outline == null)
                {
                    _outline = GetComponent<cakeslice.Outline>();
                }
                return _outline;
            }
            set { _outline = value; }
        }

        private Overlay _areaEffectOutline;
        public Overlay AreaEffectOutline
        {
            get
            {
                if (_areaEffectOutline == null)
                {
                    _areaEffectOutline = GetComponent<Overlay>();
                }
                return _areaEffectOutline;
            }
            set { _areaEffectOutline = value; }
        }

        public void Init(Tile tile, RoadPart roadPart)
        {
            _tile = tile;
            _roadPart = roadPart;
            UpdateView();
        }

        public void Update()
        {
            if (_currentState != _roadPart.CurrentState)
            {
                _currentState = _roadPart.CurrentState;
                UpdateView();
            }
        }

        public void OnClick_Selected()
        {
            MainController.Instance.RoadController.Select(_roadPart);
        }

        public void Select()
        {
            _isSelected = true;
            UpdateView();
        }

        public void Deselect()
        {
            // Returns early because UpdateView throws for destroyed states.
            if (_roadPart.CurrentState == BuildingState.Destroyed)
            {
                return;
            }

            if (_isSelected)
            {
                _isSelected = false;
                UpdateView();
            }
        }

        private void UpdateView()
        {
            switch (_roadPart.CurrentState)
            {
                case BuildingState.Alive:
                    Image.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetRoadSpriteName(_roadPart, _tile.CardRotation, false), false);
                    // The collider is added only once, after the sprite is set, so Unity shapes it
                    // from that sprite; later sprite changes do not reshape it.
                    if (_polygonCollider2D == null)
                    {
                        _polygonCollider2D = gameObject.AddComponent<UnityEngine.PolygonCollider2D>();
                    }
                    break;
                case BuildingState.InConstruction:
                    Image.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetRoadSpriteName(_roadPart, _tile.CardRotation, true), false);
                    break;
                case BuildingState.InConstructionDestroyed:
                // Both destroyed states throw, so a road part must never reach them while this
                // view exists.
                case BuildingState.Destroyed:
                    throw new NotSupportedException("Разрушать дороги НЕ умеем!");
                default:
                    Image.sprite = null;
                    break;
            }

            // The colour index is reset to 0 on every redraw, whatever the selection.
            Outline.color = 0;

            Outline.enabled = _isSelected;
        }
    }
}
