// Part of the stand-in Unity player: the battle screen's debug cameras and tools, and the small effect and UI scripts
// that its objects carry, as the scene file would hold them.
using SceneMain.Components;
using SceneMain.Prefabs;
using SceneMain.Prefabs.Ui;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.Camera;
using Utils.UtilComponents;

namespace Player
{
    public static class BattleExtras
    {
        /// <summary>
        /// Registers the two factories under the names that Build later passes to Resources.Load
        /// ("GridPoint" and "TestBullet"), so it belongs before Build.
        /// </summary>
        public static void RegisterPrefabs()
        {
            Engine.RegisterPrefab("GridPoint", () => Scenes.Obj("GridPoint", null, typeof(Text)));
            Engine.RegisterPrefab("TestBullet", () =>
            {
                var bullet = Scenes.Obj("TestBullet", null, typeof(BulletPrefab), typeof(TrailRenderer), typeof(TrailSpeedComponent));
                // The test bullet reuses the "arrow" code, the same name BattleScene registers for
                // its player bullet.
                bullet.GetComponent<BulletPrefab>().Code = "arrow";
                return bullet;
            });
        }

        /// <summary>
        /// Build looks up "Camera2D", "Weather", "Effects", "Towers" and "Canvas/Gold" by name
        /// under main, so those children must already exist; BattleScene.Build creates each of
        /// them.
        /// </summary>
        public static void Build(Transform main)
        {
            var camera2D = main.Find("Camera2D");
            // The 3D camera starts inactive and the switcher holds both camera objects; both
            // container controllers get the same Camera and use the object's own transform as the
            // container.
            var camera3D = Scenes.Obj("Camera3D", main, typeof(Camera), typeof(CameraContainerController), typeof(DebugCameraContainerController), typeof(PinchZoom), typeof(CameraSettingStream));
            camera3D.SetActive(false);
            var camera = camera3D.GetComponent<Camera>();
            camera3D.GetComponent<CameraContainerController>().Camera = camera;
            camera3D.GetComponent<CameraContainerController>().CameraContainer = camera3D.transform;
            camera3D.GetComponent<DebugCameraContainerController>().Camera = camera;
            camera3D.GetComponent<DebugCameraContainerController>().CameraContainer = camera3D.transform;
            // The settings stream is pointed at the 2D camera found above.
            camera3D.GetComponent<CameraSettingStream>().StreamCamera = camera2D.GetComponent<Camera>();
            var switcher = Scenes.Obj("CameraSwitcher", main, typeof(CameraSwitcher)).GetComponent<CameraSwitcher>();
            switcher.Camera2D = camera2D.gameObject;
            switcher.Camera3D = camera3D;

            Scenes.Obj("Grid", main, typeof(GridComponent)).GetComponent<GridComponent>().GridPoint = Resources.Load<GameObject>("GridPoint");
            var shot = Scenes.Obj("ShotTesting", main, typeof(ShotTesting)).GetComponent<ShotTesting>();
            shot.bulletPrefab = Resources.Load<GameObject>("TestBullet");
            shot.target = Scenes.Obj("ShotTarget", shot.transform, typeof(AimComponent)).GetComponent<AimComponent>();
            // The offset (3, 2, 0) is local to the ShotTesting object, so the target moves with
            // it.
            shot.target.transform.localPosition = new Vector3(3, 2, 0);

            main.Find("Weather").gameObject.AddComponent<Wind>();
            var effects = main.Find("Effects");
            effects.gameObject.AddComponent<ParticleTargetMove>().Targets = new[] { main.Find("Towers").gameObject };
            var effect = Scenes.Obj("EffectAnimation", effects, typeof(Animator), typeof(AnimatorSpeedComponent), typeof(AnimationEventsComponent), typeof(DeactivateOnAnimationEnds), typeof(OnAnimationEnds));
            // OnAnimationEnds is told to call "OnAnimationEnds" on the effect itself, and
            // DeactivateOnAnimationEnds is given the same object.
            effect.GetComponent<OnAnimationEnds>().FunctionName = "OnAnimationEnds";
            effect.GetComponent<OnAnimationEnds>().GameObject = effect;
            effect.GetComponent<DeactivateOnAnimationEnds>().GameObject = effect;

            // The coin sits under Canvas/Gold, and its tooltip window is made a sibling under that
            // same parent and hidden until shown.
            var tooltip = Scenes.Obj("Coin", main.Find("Canvas/Gold"), typeof(CoinPrefab), typeof(ObjectTooltipsWindow)).GetComponent<ObjectTooltipsWindow>();
            tooltip.TooltipsCode = "tip_road";
            tooltip.Init = true;
            tooltip.Window = Scenes.Obj("CoinTooltip", tooltip.transform.parent, typeof(TooltipsWindow)).GetComponent<TooltipsWindow>();
            tooltip.Window.gameObject.SetActive(false);
        }
    }
}
