/*
 * The 2D view of an orc. It shows fog eyes while the orc's 3D position lies in fog, and checks for
 * a win after its death animation ends.
 */
using UnityEngine;
using Utils;

namespace SceneMain.Prefabs.Units
{
    public class OrxPrefab2D : BaseUnitPrefab2D
    {
        public SpriteRenderer FogEyes;

        private float _updateFogEyesCheckTimer;

        public void Update()
        {
            // The fog check runs every UpdateFogEyesCheckSec of real time. The game speed is not
            // applied here.
            if (_updateFogEyesCheckTimer < 0)
            {
                FogEyes.enabled = MainController.Instance.TileController.PointIsFog(AimComponent.gameObject.transform.position.ConvertMapToPoint());

                _updateFogEyesCheckTimer = Utils.GameDataManager.Settings.UpdateFogEyesCheckSec;
            }
            else
            {
                _updateFogEyesCheckTimer -= Time.deltaTime;
            }
        }

        public override void OnDeathAnimationEnds()
        {
            base.OnDeathAnimationEnds();
            // The win check runs after this view is hidden.
            MainController.Instance.CheckWin();
        }

        public void SetSpeedModificator(float speedModificator)
        {
            // Applied to the base speed of 1, as the movement speed applies it to the model speed.
            Animator.speed = 1 + speedModificator;
        }
    }
}
