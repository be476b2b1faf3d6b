/*
 * Connects a building's 3D hit target to its 2D view. Init sets the AimComponent's health and
 * priority from the building model. Death, restoration and damage levels are passed on to the 2D
 * view, while the 3D object is hidden or shown.
 */
using GameData;
using SceneMain.Components;
using UnityEngine;

namespace SceneMain.Prefabs._3D
{
    public class Building3DPrefab : MonoBehaviour, IMortal
    {
        public AimComponent AimComponent;

        private IBuildingModel _buildingModel;
        private IMortal _prefab2D;

        public void Init(IBuildingModel buildingModel, IMortal prefab2D, AimComponent aimComponent)
        {
            _prefab2D = prefab2D;
            _buildingModel = buildingModel;
            AimComponent = aimComponent;
            InitModelParameters();
        }

        public void Restore()
        {
            gameObject.SetActive(true);
            AimComponent.Restore();
            // Restoring resets the 2D view to full condition, 1.
            _prefab2D.DamageState(1f);
        }

        private void InitModelParameters()
        {
            AimComponent.Init(_buildingModel.Health);
            AimComponent.Priority = _buildingModel.Priority;
        }

        public void Die()
        {
            _prefab2D.Die();
            // The 2D view is told to die before the 3D object is hidden.
            gameObject.SetActive(false);
        }

        public void DamageState(float procent)
        {
            _prefab2D.DamageState(procent);
        }
    }
}
