/*
 * Represents a camp on a tile that starts as a draft and becomes a settled post of warriors once a
 * card is dropped on it. TryAutoConfirm registers the camp with the stage, spawns its warriors,
 * creates a world point with an Orx detector and records the camp in DefendersAI.Camps, merging it
 * with any camp already on that tile. Selection goes through the global and local select
 * observers: selecting highlights the tiles the camp may move to, and deselecting after a click on
 * one of them asks DefendersAI to move it. Update shows a repair button whenever a warrior is
 * inactive, and Restore refills the lost places.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Extensions;
using Effects;
using GameData;
using SceneMain.Helpers;
using SceneMain.Prefabs.Ui;
using SceneMain.Prefabs.Units;
using UnityEngine;
using Utils;

namespace SceneMain.Prefabs
{
    public class CampPrefab : MonoBehaviour, IEntity, Messengers.IGlobalSelectable, Messengers.ILocalSelectable<int>, IAutoConfirmable, IHighlight
    {
        /// <summary>
        /// Defaults to Draft, the first enum value, until TryAutoConfirm sets Settled.
        /// </summary>
        private State _currentState;
        private Camp _camp;
        private bool _isSelected;
        private SelectButtonPrefab _repairButtonPrefab;


        public string Code;
        public SpriteRenderer Image;
        public Animator Animator;
        public cakeslice.Outline _outline;

        public PointOrxDetector CampOrxDetector;

        public GameObject CampWorldObjectPrefab;

        public List<WarriorPrefab> Warriors = new List<WarriorPrefab>();

        public string EntityCode => Code;

        public int Guid => GetInstanceID();

        /// <summary>
        /// Uses Enumerable.Max, which throws on an empty sequence, so at least one warrior is
        /// needed.
        /// </summary>
        public int WarriorLevel => Warriors.Max(x => x.Model.UnitLevel);

        Effects.Overlay _areaEffectOutline;

        public Point TilePosition { get; set; }

        public void TurnAreaEffectOn() { }

        public void TurnAreaEffectOn(int i) { }

        public void TurnAreaEffectOff() { }

        public void TurnSelectedEffectOn(int i)
        {
            Outline.color = i;
            Outline.enabled = true;
        }

        public void TurnSelectedEffectOff()
        {
            Outline.enabled = false;
        }

        public cakeslice.Outline Outline
        {
            get
            {
                // Found lazily on first use through the setter, so an unassigned inspector field
                // still works.
                if (_outline == null)
                    Outline = GetComponent<cakeslice.Outline>();
                return _outline;
            }

            set { _outline = value; }
        }

        public Overlay AreaEffectOutline
        {
            get
            {
                if (_areaEffectOutline == null)
                    _areaEffectOutline = GetComponent<Overlay>();
                return _areaEffectOutline;
            }

            set { _areaEffectOutline = value; }
        }

        public bool IsSettled => _currentState == State.Settled;

        /// <summary>
        /// Registers the camp under its instance ID with the global observer and the camps' local
        /// observer, then makes it the locally selected camp.
        /// </summary>
        public void Init(Point tilePosition)
        {
            TilePosition = tilePosition;
            Messengers.GlobalSelectObserver.AddObject(this, GetInstanceID());
            MainController.Instance.CampsContainer.LocalSelectObserver.Add(this);
            MainController.Instance.CampsContainer.LocalSelectObserver.Select(GetInstanceID());
        }

        public void Update()
        {
            // Warriors whose game objects are inactive count as dead, and this check runs every
            // frame.
            if (GetDeadWarriorCount() > 0)
            {
                ShowNeedRepair();
            }
        }

        public void OnClick_Select()
        {
            Select();
        }

        public void Select()
        {
            // The highlight and the info window appear only when the global observer grants the
            // selection.
            if (Messengers.GlobalSelectObserver.TrySelect(this, GetInstanceID()))
            {
                _isSelected = true;
                MainController.Instance.TileController.HighlightCampReplace(MainController.Instance.Stage.GetSuitableSpellLocations(), TilePosition);
                HighlightController.HighlightCamp(this, 0);
                MainController.Instance.WindowController.ShowCampInfoWindow(this);
            }
        }

        public void Deselect()
        {
            // A draft camp is simply hidden on deselect, with no move and no change to the window
            // or highlight.
            if (TryDeactivateDraft())
            {
                return;
            }

            if (_isSelected)
            {
                // The camp moves only when the last clicked tile is a valid location and differs
                // from the camp's own tile.
                if (MainController.Instance.Stage.GetSuitableSpellLocations().Contains(MainController.Instance.LastTileOnClick)
                    && MainController.Instance.LastTileOnClick != TilePosition)
                {
                    MainController.Instance.DefendersAI.ReplaceCamps(this, MainController.Instance.LastTileOnClick);
                }

                _isSelected = false;
                MainController.Instance.TileController.ClearAreaEffectLocations();

            }

            MainController.Instance.WindowController.HideCampInfoWindow();
            HighlightController.Clear();
        }

        public void SelectLocal() { }

        public void DeselectLocal()
        {
            TryDeactivateDraft();
        }

        private bool TryDeactivateDraft()
        {
            if (_currentState == State.Draft)
            {
                this.gameObject.SetActive(false);
                return true;
            }

            return false;
        }

        public IAutoConfirmable TrySelectOnDrag(CardModel card)
        {
            return null;
        }

        public bool TryAutoConfirm(CardModel card)
        {
            // Rune cards are rejected and leave the camp a draft.
            if (card.CardType == Core.Enums.CardType.Rune)
            {
                return false;
            }

            _currentState = State.Settled;
            _camp = MainController.Instance.Stage.AddCamp(TilePosition);

            //Освобождает карту 
            MainController.Instance.PlayCard();

            Animator.enabled = true;
            Image.gameObject.AddComponent<PolygonCollider2D>();

            GameObject point = Instantiate(CampWorldObjectPrefab);
            // The tile's Y becomes world x and its X becomes world z, so tile (X 2, Y 5) maps to
            // (5, 0, 2).
            point.transform.position = new Vector3(TilePosition.Y, 0, TilePosition.X);
            point.transform.SetParent(MainController.Instance.DefendersAI.PointContainer);
            point.GetComponent<PointOrxDetector>().Camp = this;

            CampOrxDetector = point.GetComponent<PointOrxDetector>();

            // Three warriors of the card's unit code are requested; AddWarriorInCamp calls Die on
            // any beyond MaxWarriorCountInCamp.
            Dictionary<string, int> dic = new Dictionary<string, int>
                {
                    { card.Code, 3 }
                };

            AddWarriorInCamp(SpiralSpawner.Spawn(MainController.Instance.WarriorContainer, dic, TilePosition, 3));
            // Every warrior in the camp is tied to it and given the detector point as its home.
            foreach (WarriorPrefab item in Warriors)
            {
                item.MyHomeCamp = this;
                item.Home = CampOrxDetector.transform;
            }

            DefendersAI defendersAI = MainController.Instance.DefendersAI;
            // An existing camp on the same tile is merged into this one and its key removed first,
            // since Dictionary.Add throws on a duplicate key.
            if (defendersAI.Camps.ContainsKey(TilePosition))
            {
                defendersAI.MergeCamp(defendersAI.Camps[TilePosition], this);
                defendersAI.Camps.Remove(TilePosition);
            }
            defendersAI.Camps.Add(TilePosition, this);
            Animator.SetTrigger("Start");
            return true;
        }

        private void ShowNeedRepair()
        {
            // The repair button is created once and afterwards only shown or hidden.
            if (_repairButtonPrefab == null)
            {
                var prefab = Utils.PrefabBundleLoader.GetPrefab<SelectButtonPrefab>("SelectButtons/RestoreButtonPrefab");
                _repairButtonPrefab = Instantiate(prefab, transform);
                _repairButtonPrefab.Init(this);
            }

            _repairButtonPrefab.gameObject.SetActive(true);
        }

        public void Restore(int Count)
        {
            // New warriors take the unit code of the first dead one, and each of the first Count
            // dead entries is replaced in order by a new warrior; removing the dead entry first
            // frees its place under the camp limit.
            var deadWarriors = Warriors.Where(x => !x.gameObject.activeSelf).ToList();
            if (deadWarriors.Any())
            {
                var newWarriors = SpiralSpawner.Spawn(MainController.Instance.WarriorContainer, new Dictionary<string, int> { { deadWarriors[0].Model.Code, Count } }, TilePosition, 3);

                foreach (WarriorPrefab item in newWarriors)
                {
                    item.MyHomeCamp = this;
                    item.Home = CampOrxDetector.transform;
                }

                for (int i = 0; i < Count; i++)
                {
                    Warriors.Remove(deadWarriors[i]);
                    AddWarriorInCamp(newWarriors[i]);
                }
            }

            // The button is hidden even when no warrior was dead.
            if (_repairButtonPrefab != null)
            {
                _repairButtonPrefab.gameObject.SetActive(false);
            }
        }

        public int GetDeadWarriorCount()
        {
            return Warriors.Where(x => !x.gameObject.activeSelf).Count();
        }

        public void Alarm(Transform target)
        {
            foreach (WarriorPrefab warrior in Warriors)
            {
                warrior.AI_target.target = target;
            }
        }

        public void TargetUpdate()
        {
            // DefendersAI picks the target for this camp's area, and every warrior gets that same
            // target.
            Transform nextTarget = MainController.Instance.DefendersAI.GetCampAreaTarget(this);
            CampWarriorsTargetUpdate(nextTarget);
        }

        public void CampWarriorsTargetUpdate(Transform newTarget)
        {
            foreach (WarriorPrefab warrior in Warriors)
            {
                warrior.AI_target.target = newTarget;
            }
        }

        public void AddWarriorInCamp(WarriorPrefab warrior)
        {
            // Warriors past the settings limit are killed instead of joining: with a limit of 3, a
            // fourth warrior dies.
            if (Warriors.Count < GameDataManager.Settings.MaxWarriorCountInCamp)
            {
                Warriors.Add(warrior);
            }
            else
            {
                warrior.Die();
            }
        }

        public void AddWarriorInCamp(List<WarriorPrefab> warriors)
        {
            foreach (WarriorPrefab warrior in warriors)
            {
                AddWarriorInCamp(warrior);
            }
        }

        public void ClearWarriors()
        {
            Warriors.Clear();
        }

        public void SwapWarrior(WarriorPrefab oldWarrior, WarriorPrefab newWarrior)
        {
            // Keeps the replaced warrior's slot order; if oldWarrior is not in the list, index is -1
            // and Insert throws.
            int index = Warriors.IndexOf(oldWarrior);
            Warriors.Remove(oldWarrior);
            Warriors.Insert(index, newWarrior);
        }

        Transform IEntity.transform => this.transform;

        /// <summary>
        /// Explicit interface member that forwards to Unity's instance ID, the same ID used for the
        /// observers and for Guid.
        /// </summary>
        int IAutoConfirmable.GetInstanceID()
        {
            return GetInstanceID();
        }

        enum State
        {
            Draft,
            Settled
        }
    }
}
