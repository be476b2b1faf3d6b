/*
 * Alarm zone around a camp: objects entering on the masked layers are recorded and reported to
 * DefendersAI with the best current target, and exits remove them. A coroutine running once per
 * second drops entries whose objects are no longer active. GetPriorityTarget ranks the recorded
 * transforms.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace;
using SceneMain;
using SceneMain.Components;
using SceneMain.Prefabs;
using UnityEngine;
using Utils;

[RequireComponent(typeof(BoxCollider))]
public class PointOrxDetector : MonoBehaviour
{
    public LayerMask TriggerMask;
    public CampPrefab Camp;

    public List<Transform> TargetsInArea = new List<Transform>();

    private void Start()
    {
        // The collider gets a square footprint 1 + 2 × RoadAlarmRadius wide; for example, radius 2
        // gives a 5 × 1 × 5 box.
        var s = 1 + GameDataManager.Settings.RoadAlarmRadius * 2;
        GetComponent<BoxCollider>().size = new Vector3(s, 1, s);

        StartCoroutine(DeleteDeathOrx());
    }

    private void OnTriggerEnter(Collider other)
    {
        // Shifts 1 by the layer number and tests that bit in the mask, so colliders on unselected
        // layers are ignored.
        if ((TriggerMask.value & (1 << other.gameObject.layer)) == 0)
        {
            return;
        }

        TargetsInArea.Add(other.transform);
        MainController.Instance.DefendersAI.OrxAlarm(Camp, GetPriorityTarget());
    }

    private void OnTriggerExit(Collider other)
    {
        if (TargetsInArea.Contains(other.transform))
        {
            TargetsInArea.Remove(other.transform);
        }
    }

    public Transform GetPriorityTarget()
    {
        // The highest Priority wins and ties go to the nearest; entries without an AimComponent,
        // or not alive, are skipped, and the result is null when none remain.
        var target = TargetsInArea
            .Select(x=>x.GetComponent<AimComponent>())
            .Where(x => x != null && x.IsAlive)
            .OrderByDescending(x=>x.Priority)
            .ThenBy(x => Vector3.Distance(transform.position, x.transform.position))
            .ToList()
            .FirstOrDefault();

        return target ? target.transform : null;
    }
    
    public IEnumerator DeleteDeathOrx()
    {
        yield return new WaitForSeconds(1f);

        if (TargetsInArea.Count > 0)
        {
            var deathOrx = TargetsInArea.FindAll(x => x.gameObject.activeSelf == false);
            if (deathOrx.Count() > 0)
            {
                foreach (var death in deathOrx)
                {
                    if (TargetsInArea.Contains(death))
                    {
                        TargetsInArea.Remove(death);
                    }
                }
            }
        }

        // A fresh coroutine repeats this check for as long as the object lives, and this one ends.
        StartCoroutine(DeleteDeathOrx());
    }
}
