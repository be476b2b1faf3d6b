/*
 * An orc unit that walks to the nearest free tile where toppings are allowed and that is not a
 * camp, claims it, and then casts cards on a timer. The claim is recorded both in
 * AstarOrxController.LockedTiles and on the tile's isLocked flag. OnDisable releases both records,
 * so another mage can take the tile. While no tile is claimed, the mage searches for targets
 * periodically, as the base orc does.
 */
using System.Linq;
using Core;
using UnityEngine;
using Utils;

namespace SceneMain.Prefabs.Units
{
    public class OrxMage : OrxPrefab
    {
        private Tile _lockedTile;
        private float _currentCastTime;
        public bool LockTile;

        public override void Action()
        {
            switch (CurrentUnitState)
            {
                case UnitState.Idle:
                    if (LockTile)
                    {
                        // Once a tile is locked, pathfinding is cancelled and the unit slides
                        // straight to the tile's center each frame at model speed scaled by game
                        // speed.
                        AiSeeker.CancelCurrentPathRequest();
                        transform.position = Vector3.MoveTowards(transform.position, _lockedTile.Location.ConvertToMapPoint(), Model.Speed * MainController.Instance.GameSpeed * Time.deltaTime);
                    }

                    break;

                case UnitState.Walking:
                    // On reaching within 0.5 units, the mage claims the tile if it is still
                    // unclaimed. If another mage got there first, it picks a new tile.
                    if (Vector3.Distance(transform.position, MapHelper.ConvertToMapPoint(_lockedTile.Location)) < 0.5f)
                    {
                        if (!MainController.Instance.AstarOrxController.LockedTiles.Contains(_lockedTile))
                        {
                            MainController.Instance.AstarOrxController.LockedTiles.Add(_lockedTile);
                            LockTile = true;
                            _lockedTile.isLocked = true;
                            CurrentUnitState = UnitState.Idle;
                            UnitMirror.Cast(true);
                        }
                        else
                        {
                            UpdateTarget();
                        }
                    }

                    break;
            }

            if (LockTile == false)
            {
                if (CurrentTimeFindTarget < 0)
                {
                    UpdateTarget();
                    CurrentTimeFindTarget = GameDataManager.Settings.OrxTargetSearchRateSec;
                }
                else
                {
                    CurrentTimeFindTarget -= Time.deltaTime * MainController.Instance.GameSpeed;
                }
            }
            else
            {
                // cast
                if (_currentCastTime < 0f)
                {
                    if (!string.IsNullOrEmpty(Model.CastCardCode))
                    {
                        // The card goes either silently into the draw deck or, through an
                        // animation from the unit's view position, into the hand.
                        if (!Model.CastTargetHand)
                        {
                            MainController.Instance.AddCardToDrawDeck(Model.CastCardCode);
                        }
                        else
                        {
                            MainController.Instance.AnimatedAddCard(Model.CastCardCode, UnitMirror.transform.position, true);
                        }
                    }

                    _currentCastTime = Model.CastTimeSec;
                }
                else
                {
                    _currentCastTime -= Time.deltaTime * MainController.Instance.GameSpeed;
                }
            }
        }

        public override void UpdateTarget()
        {
            // A mage that holds a tile never retargets, and an inactive one does nothing.
            if (!gameObject.activeSelf || LockTile)
                return;

            // Candidates are unlocked tiles that have a model, allow toppings and are not camp
            // locations. They are sorted by distance from the mage.
            var posibleTiles = MainController.Instance.Stage.Tiles.Where(x => x.Value.TileModel != null && x.Value.TileModel.ToppingAllowed && !x.Value.isLocked && !MainController.Instance.Stage.Camps.ContainsKey(x.Key)).Select(b => b.Key).ToList();
            if (posibleTiles.Count != 0)
            {
                var closestTilePoint = posibleTiles
               .OrderBy(x => Vector3.Distance(transform.position, MapHelper.ConvertToMapPoint(x)))
                .FirstOrDefault(x => !MainController.Instance.Stage.Tiles[x].isLocked);

                _lockedTile = MainController.Instance.Stage.Tiles[closestTilePoint];
                AiSeeker.StartPath(transform.position, MapHelper.ConvertToMapPoint(_lockedTile.Location));
                CurrentUnitState = UnitState.Walking;
            }
            else
            {
                // With no free tile the mage goes Idle. Because LockTile is still false, it
                // searches again on the next timer expiry.
                CurrentUnitState = UnitState.Idle;
            }
        }

        public void OnDisable()
        {
            // The tile is released only if it was actually claimed, not merely chosen as a walking
            // destination.
            if (_lockedTile != null && LockTile)
            {
                _lockedTile.isLocked = false;
                MainController.Instance.AstarOrxController.LockedTiles.Remove(_lockedTile);
            }
            _lockedTile = null;
            LockTile = false;
        }
    }
}
