/*
 * Deals damage from its object to colliders around it on one layer. On a timer from Update it hits
 * the layer picked from the Aiming faction; on trigger contact it hits the layer of the collider
 * that entered. Each strike hits colliders within Distance for Damage and, when AreaDamage is
 * positive, those within AreaRadius for AreaDamage, so a collider inside both is hit twice. With a
 * positive Cooldown the strike re-arms the timer; with zero or less the source deactivates after
 * one strike.
 */
using UnityEngine;

namespace SceneMain.Components
{
    public class DamageSourceComponent : MonoBehaviour
    {
        public enum Fraction
        {
            Undefined,
            Player,
            Enemy
        }

        private AimComponent _aim;
        private float _timeToNextStrike;
        public bool _isActive = true;
        public Transform SourceTransformDamage = null;
        public Fraction Aiming = Fraction.Undefined;
        public LayerMask LayerToHit;
        public float Damage = 1;
        public float Distance = 0.1f;

        public float Cooldown = 5;

        public float AreaDamage = 0;
        public float AreaRadius = 0.5f;

        public void Update()
        {
            if (!_isActive)
                return;
            if (Aiming == Fraction.Undefined)
                return;

            // Timed strikes need a positive Cooldown; a one-shot source only fires through
            // OnTriggerEnter.
            if (Cooldown > 0)
            {
                if (_timeToNextStrike > 0.0f)
                {
                    _timeToNextStrike -= Time.deltaTime * MainController.Instance.GameSpeed;
                }
                else
                {
                    // The timer starts at zero, so the first timed strike happens on the first
                    // active frame.
                    TryDealDamage(GetLayerToHit());
                }
            }
        }

        public void OnTriggerEnter(Collider hitCollider)
        {
            // This is true when the source is active and the collider's layer bit is set in
            // LayerToHit.
            if (_isActive && LayerToHit == (LayerToHit | 1 << hitCollider.gameObject.layer))
            {
                AimComponent aim = hitCollider.GetComponent<AimComponent>();
                if (aim != null)
                {
                    aim.AddSourceDamageTaken(SourceTransformDamage);
                }

                TryDealDamage(hitCollider.gameObject.layer);
            }
        }

        private void TryDealDamage(int layerToHit)
        {
            Vector3 mypos = transform.position;
            // The layer index is turned back into a name and then a mask, so only that one layer
            // is searched.
            Collider[] hitColliders = Physics.OverlapSphere(mypos, Distance, LayerMask.GetMask(LayerMask.LayerToName(layerToHit)));
            foreach (var hitCollider in hitColliders)
            {
                DealDamage(hitCollider, Damage);
            }
            if (AreaDamage > 0)
            {
                Collider[] areaDamageColliders = Physics.OverlapSphere(mypos, AreaRadius, LayerMask.GetMask(LayerMask.LayerToName(layerToHit)));
                foreach (var hitCollider in areaDamageColliders)
                {
                    DealDamage(hitCollider, AreaDamage);
                }
            }

            if (Cooldown > 0)
            {
                _timeToNextStrike = Cooldown;
            }
            else
            {
                _isActive = false;
            }
        }

        private void DealDamage(Collider hitCollider, float damage)
        {
            // Damage goes through SendMessage to AddDamage on the hit object. This object is then
            // told AfterDealDamage for each hit, with no receiver required.
            hitCollider.SendMessage("AddDamage", damage);
            gameObject.SendMessage("AfterDealDamage", damage, SendMessageOptions.DontRequireReceiver);
        }

        private int GetLayerToHit()
        {
            string layerName;
            switch (Aiming)
            {
                case Fraction.Player:
                    layerName = "3D Buidings";
                    break;

                default:
                    layerName = "3D Orx";
                    break;
            }

            return LayerMask.NameToLayer(layerName);
        }
    }
}
