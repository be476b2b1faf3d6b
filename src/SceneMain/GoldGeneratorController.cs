/*
 * Spawns one visual gold generator per Guid at a map point and removes each generator once it
 * reports that it is finished. AddGenerator picks a point, preferring one that no live generator
 * holds, places the prefab near it with a small random offset, and records it in two dictionaries
 * that share the same keys. ProcessGoldTick, which the gold controller calls on each gold tick,
 * advances every generator and destroys those whose ProcessTick returns true, deleting them from
 * both dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using SceneMain.Prefabs.Ui;
using UnityEngine;
using Utils;

namespace SceneMain
{

    public class GoldGeneratorController : MonoBehaviour
    {
        /// <summary>
        /// The point held by each live generator. It is kept in step with _items so that
        /// GetPosition sees only live generators.
        /// </summary>
        private readonly Dictionary<Guid, Point> _occupiedPoints = new Dictionary<Guid, Point>();
        private readonly Dictionary<Guid, GoldGeneratorPrefab> _items = new Dictionary<Guid, GoldGeneratorPrefab>();

        public void AddGenerator(Guid generatorId, Point preferredPosition, IList<Point> alternativePositions)
        {
            var position = GetPosition(preferredPosition, alternativePositions);

            var item = Instantiate(
                PrefabBundleLoader.GetPrefab<GoldGeneratorPrefab>(nameof(GoldGeneratorPrefab)),
                transform);

            item.Init(generatorId, position);

            var original = Map2DHelper.ConvertToMapPoint(position);
            // Random.value lies in [0,1], so the x offset falls in [0,0.1] and the y offset in
            // [-0.3,0]. This keeps generators on the same point from overlapping exactly.
            var newPosition = new Vector2(
                original.x + 0.1f * (1 - UnityEngine.Random.value),
                original.y - 0.3f * UnityEngine.Random.value);
            item.transform.localPosition = newPosition;

            // Dictionary.Add throws for a generatorId that is already present.
            _occupiedPoints.Add(generatorId, position);
            _items.Add(generatorId, item);
        }

        public void ProcessGoldTick()
        {
            // Removals are collected first because a dictionary cannot be changed while it is
            // being enumerated.
            var itemsToRemove = new List<Guid>();
            foreach (var item in _items)
            {
                if (item.Value.ProcessTick())
                {
                    itemsToRemove.Add(item.Key);
                }
            }

            foreach (var itemId in itemsToRemove)
            {
                var item = _items[itemId];
                _items.Remove(itemId);
                _occupiedPoints.Remove(itemId);

                // Destroy only takes effect at the end of the frame, so the object is deactivated
                // first to hide it at once.
                item.gameObject.SetActive(false);
                Destroy(item.gameObject);
            }
        }

        private Point GetPosition(Point preferredPosition, IList<Point> alternativePositions)
        {
            Point position;
            // The preferred point is used if it is free. It is also used if it is taken but no
            // alternative is free, so two generators can end up sharing a point.
            if (_occupiedPoints.Values.Contains(preferredPosition) &&
                alternativePositions != null && alternativePositions.Except(_occupiedPoints.Values).Any())
            {
                // Takes the first free alternative in list order; Except also drops duplicate
                // points.
                position = alternativePositions.Except(_occupiedPoints.Values).First();
            }
            else
            {
                position = preferredPosition;
            }

            return position;
        }
    }
}
