/*
 * Creates and updates the objective rows, keeping one ObjectiveUI per objective code. A primary
 * row goes under the primary container and every other type under the secondary one. VaultCount
 * counts vault buildings in the tile data of the map's start tiles, while CurrentVaultCount counts
 * vault buildings the Stage holds now.
 */
using System;
using System.Collections.Generic;
using Core.Enums;
using Core.Extensions;
using GameData;
using UnityEngine;
using Utils;
using Debug = UnityEngine.Debug;

namespace SceneMain
{
    public class ObjectivesController : MonoBehaviour
    {
        public GameObject PrimaryObjectiveUI_prefab;
        public GameObject SecondaryObjectiveUI_prefab;

        public Transform PrimaryContainer;
        public Transform SecondaryContainer;
        
        
        /// <summary>
        /// One row per code. CreateObjective refuses a code that is already present.
        /// </summary>
        public Dictionary<ObjectiveCode, ObjectiveUI> Objectives = new Dictionary<ObjectiveCode, ObjectiveUI>();
       

        /// <summary>
        /// A repeated code only logs an error. If the prefab has no ObjectiveUI, the new object
        /// stays in the scene unregistered.
        /// </summary>
        public void CreateObjective(ObjectiveCode key, ObjectiveType type)
        {
            if (!Objectives.ContainsKey(key))
            {
                GameObject instantiate;
                if (type == ObjectiveType.Primary)
                {
                    instantiate = Instantiate(PrimaryObjectiveUI_prefab, PrimaryContainer);
                }
                else
                {
                    instantiate = Instantiate(SecondaryObjectiveUI_prefab, SecondaryContainer);
                }

                if (instantiate.GetComponent<ObjectiveUI>())
                {
                    var obj = instantiate.GetComponent<ObjectiveUI>();
                    obj.Init(key);
                    Objectives.Add(key, obj);
                }
                else
                {
                    Debug.LogError("На созданном объекте задачи отсутствует ObjectiveUI компонент");
                }
            }
            else
            {
                Debug.LogError(String.Format("Ключ {0} уже зарегистрирован", key));
            }
        }

        /// <summary>
        /// An unknown code logs an error instead of throwing.
        /// </summary>
        public void ObjectiveUpdate(ObjectiveCode key, bool check)
        {
            if (Objectives.ContainsKey(key))
            {
                Objectives[key].UpdateState(check);
            }
            else
            {
                Debug.LogError(String.Format("При обновлении задачи, ключ {0} не найден", key));
            }
        }

        /// <summary>
        /// Each vault building adds one, so a start tile with two vaults adds two. StartTiles must
        /// not be null, because foreach over null throws.
        /// </summary>
        public int VaultCount()
        {
            var vaultCount = 0;
            foreach (var startTile in MainController.Instance.CurrentMap.StartTiles)
            {
                foreach (var building in GameDataManager.Tiles[startTile.TileCode].Buildings)
                {
                    if (building.Type.IsVault())
                    {
                        vaultCount++;
                    }
                }
            }

            return vaultCount;
        }

        /// <summary>
        /// Counts vault buildings in Stage.Buildings at the time of the call.
        /// </summary>
        public int CurrentVaultCount()
        {
            var vaultCount = 0;
            foreach (var building in MainController.Instance.Stage.Buildings.Values)
            {
                if (building.Model.Type.IsVault())
                {
                    vaultCount++;
                }
            }

            return vaultCount;
        }
    }
}
