using System.Collections.Generic;
using System.Linq;
using Core;
using SceneMain.Prefabs;
using UnityEngine;
using Utils;

namespace SceneMain
{
    /// <summary>
    /// Runs the camps' defence: one camp per tile, targets from each camp's orc detector, and
    /// moving or merging camps.
    /// </summary>
    public class DefendersAI : MonoBehaviour
    {
        /// <summary>
        /// Parent of the camps' 3D detector points.
        /// </summary>
        public Transform PointContainer;

        public Dictionary<Point, CampPrefab> Camps = new Dictionary<Point, CampPrefab>();

        /// <summary>
        /// The old camp's living warriors move to the new camp (those over the camp limit die),
        /// then the old camp and its detector are destroyed. Callers update Camps.
        /// </summary>
        public void MergeCamp(CampPrefab oldCamp, CampPrefab newCamp)
        {
            foreach (var warrior in oldCamp.Warriors.Where(x => x.IsAlive))
            {
                warrior.HomeUpdate(newCamp);
                newCamp.AddWarriorInCamp(warrior);
            }

            oldCamp.ClearWarriors();
            Destroy(oldCamp.CampOrxDetector.gameObject);
            Destroy(oldCamp.gameObject);
        }

        /// <summary>
        /// Moves the camp, its detector and the stage's camp to the tile; a camp already there
        /// merges into it. The living warriors walk to the new home.
        /// </summary>
        public void ReplaceCamps(CampPrefab camp, Point point)
        {
            var stage = MainController.Instance.Stage;
            Camps.Remove(camp.TilePosition);
            stage.Camps.Remove(camp.TilePosition);
            stage.AddCamp(point);

            camp.TilePosition = point;
            camp.transform.localPosition = Map2DHelper.ConvertToMapPoint(point);
            // Same swap of tile X and Y into world Z and X as when the camp settled.
            camp.CampOrxDetector.transform.position = new Vector3(point.Y, 0, point.X);

            if (Camps.TryGetValue(point, out var campOnTile))
            {
                MergeCamp(campOnTile, camp);
                Camps.Remove(point);
            }

            Camps.Add(point, camp);
            foreach (var warrior in camp.Warriors.Where(x => x.IsAlive))
            {
                warrior.BackToHome();
            }
        }

        /// <summary>
        /// True while the camp's detector holds a living target.
        /// </summary>
        public bool TargetsCheck(CampPrefab camp)
        {
            return camp.CampOrxDetector.GetPriorityTarget() != null;
        }

        public Transform GetCampAreaTarget(CampPrefab camp)
        {
            return camp.CampOrxDetector.GetPriorityTarget();
        }

        /// <summary>
        /// An orc entered the camp's area: all its warriors go for the target.
        /// </summary>
        public void OrxAlarm(CampPrefab camp, Transform target)
        {
            camp.Alarm(target);
        }
    }
}
