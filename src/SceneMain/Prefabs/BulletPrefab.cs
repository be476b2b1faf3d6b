/*
 * Flies a pooled projectile along a curve from its launch point to a target, then applies damage
 * and returns itself to the bullet container. Activate resets the flight before each use; Update
 * moves a flight parameter from 1 toward 0, places the bullet on the curve and turns its image
 * along the direction of travel. When the flight ends, a hit method deals damage and HitEnd shows
 * the landed look and schedules Deactivate, which restores the sprite and hands the object back to
 * the pool.
 */
using System.Collections.Generic;
using System.Linq;
using SceneMain.Components;
using SceneMain.Helpers;
using SceneMain.Prefabs._3D;
using SceneMain.Prefabs.Units;
using UnityEngine;
using Utils;

namespace SceneMain.Prefabs
{
    public class BulletPrefab : MonoBehaviour
    {
        [Header("Unique bullet name")]
        public string Code;
        public float AccuracyRange;
        public float DamageDistanceDetect;
        public bool EnemyArrow;
        public Transform SourceDamageUnit;
        public DamageSourceComponent DamageSource;

        public Transform ImageContainer;
        public SpriteRenderer ArrowImage;

        public Sprite ArrowDownSprite;
        public Sprite ArrowSprite;

        public Animator ArrowAnimator;

        public TrailRenderer BulletTrail;

        private AimComponent _target;
        private Vector3 _startPosition;

        private bool _deactivating;

        private Vector3 _endPosRND;
        private float _customPointRND;

        /// <summary>
        /// Scales how far a shot may land from its target; a value of 0 keeps every shot exactly on
        /// the target.
        /// </summary>
        [HideInInspector]
        public float _startTowerRange;

        private float _currentFlyTime = 1f;

        private float _distanceSpeedModif = 0.75f;

        public void Start()
        {
            _customPointRND = Random.Range(0.0f, 2.0f);
            // The landing offset is drawn once per object lifetime in Start, and Activate does not
            // draw it again.
            _endPosRND = new Vector3(Random.Range(-AccuracyRange, AccuracyRange),
                0f,
                Random.Range(-AccuracyRange, AccuracyRange));

            DamageSource.SourceTransformDamage = SourceDamageUnit;
        }

        public void Update()
        {
            if (!_deactivating)
            {
                // A missing target ends the flight at once and deals no damage.
                if (_target == null)
                {
                    Deactivate();
                    return;
                }

                float bulletSpeed = GameDataManager.Bullets[Code].Speed;

                // The control point sits above the midpoint of start and target, raised by their
                // distance: start (0,0,0) and target (10,0,0) give (5,10,0), so longer shots arc
                // higher.
                Vector3 control = (_target.transform.position + _startPosition) / 2f;

                float RNDmultiplier = _startTowerRange / 100;
                // Example: with _startTowerRange 10, a distance of 20 and a drawn x offset of 0.5,
                // the end point moves 0.5 × 0.1 × 20 = 1 unit along x.
                Vector3 RandomEndPoint = _endPosRND * (RNDmultiplier * Vector3.Distance(_startPosition, _target.transform.position));

                Vector3 end = _target.transform.position + RandomEndPoint;
                Vector3 acceptedEndPoint = _target.transform.position;

                control.y = Mathf.Abs(control.y) + Vector3.Distance(_startPosition, acceptedEndPoint);

                if (_currentFlyTime >= 0)
                {
                    // Dividing by distance^0.75 makes longer shots take longer without flight time
                    // growing in proportion: at distance 16 the divisor is 8, so speed 4 gives 0.5
                    // per second at GameSpeed 1, a 2 second flight.
                    float distanceSpeedModif = Mathf.Pow(Vector3.Distance(_startPosition, _target.transform.position), _distanceSpeedModif);

                    _currentFlyTime -= Time.deltaTime * MainController.Instance.GameSpeed * (bulletSpeed / distanceSpeedModif);

                    Vector3 oldPosition = MathfHelper.GetCurve(_currentFlyTime - Time.deltaTime, end, control, _startPosition);
                    Vector3 newPosition = MathfHelper.GetCurve(_currentFlyTime, end, control, _startPosition);

                    // для измерения угла
                    transform.position = newPosition;

                    // The flight is computed on the map plane and converted to 3D map space for
                    // the visible image, so the angle is taken from the converted difference.
                    Vector3 corner = oldPosition - transform.position;
                    Vector3 Position = Map2DHelper.ConvertToMap3D(transform.position);
                    Vector3 Corner = Map2DHelper.ConvertToMap3D(corner);

                    ImageContainer.position = Position;
                    // A zero difference leaves the previous rotation in place.
                    if (corner != Vector3.zero)
                    {
                        float angle = Mathf.Atan2(Corner.y, Corner.x) * Mathf.Rad2Deg;
                        ImageContainer.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
                    }
                }

                if (_currentFlyTime <= 0f)
                {
                    // Non-enemy arrows land as an area hit on Orx units; enemy shots land as a
                    // single hit on a building or warrior.
                    if (!EnemyArrow)
                    {
                        ArrowBulletHit(true);
                        return;
                    }
                    OrxBulletHit(false);
                }
            }
        }
        private void OrxBulletHit(bool AoE)
        {
            List<Building3DPrefab> buidings = MainController.Instance.BuildingController.Buildings3D.FindAll(x =>
                Vector3.Distance(transform.position, x.transform.position) < DamageDistanceDetect).Where(x => x.AimComponent.IsAlive).ToList();

            List<WarriorPrefab> warriors = MainController.Instance.WarriorContainer.Warrior.FindAll(x =>
                Vector3.Distance(transform.position, x.transform.position) < DamageDistanceDetect).Where(x => x.gameObject.activeSelf).ToList();
            if (AoE)
            {
                foreach (var item in buidings)
                {
                    item.AimComponent.AddDamage(DamageSource.Damage);
                }
            }
            else
            {
                // In single-target mode a building in range is hit in preference to any warrior.
                Building3DPrefab currentBuilding = buidings.FirstOrDefault();
                WarriorPrefab currentWarrior = warriors.FirstOrDefault();
                if (currentBuilding != null)
                {
                    currentBuilding.AimComponent.AddDamage(DamageSource.Damage);
                }
                else if (currentWarrior != null)
                {
                    currentWarrior.AimComponent.AddDamage(DamageSource.Damage);
                }               
            }   
            HitEnd();
        }

        private void ArrowBulletHit(bool AoE)
        {
            // Only living Orx units within DamageDistanceDetect of the landing point are
            // collected.
            List<OrxPrefab> orxs = MainController.Instance.OrxController.Items
                .FindAll(x => x.IsAlive)
                .Where(x => Vector3.Distance(transform.position, x.transform.position) < DamageDistanceDetect).ToList();


            if (AoE)
            {
                foreach (var item in orxs)
                {
                    item.AimComponent.AddDamage(DamageSource.Damage);
                }
            }
            else
            {
                OrxPrefab orxPrefab = orxs.First();
                if (orxPrefab != null)
                {
                    orxPrefab.AimComponent.AddDamage(DamageSource.Damage);
                }
            }

            HitEnd();
        }

        private void HitEnd()
        {
            MainController.Instance.AudioSFX_Controller.PlayArrowDown();
            BulletTrail.Clear();
            BulletTrail.emitting = false;
            DamageSource._isActive = false;
            if (ArrowDownSprite != null)
            {
                ArrowImage.sortingLayerName = "Road";
                ArrowImage.sprite = ArrowDownSprite;
            }
            else if (ArrowAnimator != null)
            {
                ArrowAnimator.SetTrigger("Die");
            }
            // The delay is divided by GameSpeed, so at GameSpeed 2 the landed arrow stays 0.5
            // seconds; _deactivating stops Update from moving it or hitting again meanwhile.
            Invoke(nameof(Deactivate), 1f / MainController.Instance.GameSpeed);
            _deactivating = true;
        }

        public void Activate(Vector3 position, AimComponent target, float damage)
        {
            _deactivating = false;
            DamageSource.SourceTransformDamage = SourceDamageUnit;
            DamageSource.Damage = damage;

            gameObject.transform.position = position;
            _startPosition = position;
            _target = target;

            _currentFlyTime = 1;

            Vector3 Position = Map2DHelper.ConvertToMap3D(transform.position);
            ImageContainer.position = Position;

            // A trail stopped by HitEnd is cleared and restarted here; a trail that is still
            // emitting is left alone.
            if (!BulletTrail.emitting)
            {
                BulletTrail.Clear();
                ImageContainer.gameObject.SetActive(true);
                BulletTrail.emitting = true;
            }
            gameObject.SetActive(true);
        }

        private void Deactivate()
        {
            // Restores the in-flight sprite and sorting layer that HitEnd swapped, so the pooled
            // object is ready for the next Activate.
            ArrowImage.sortingLayerName = "Tile Bullets";
            ArrowImage.sprite = ArrowSprite;
            gameObject.SetActive(false);
            transform.position = new Vector3(0f, 0f, 0f);
            MainController.Instance.BulletsContainer.ReturnToSotrage(this);
        }
    }
}
