/*
 * Drives the 2D sprite view that mirrors a unit. MoveTo places the sprite and picks its facing
 * from the movement direction, unless facing is frozen or the game is paused. Init subscribes to
 * the AimComponent's damage event so the health bar redraws whenever damage is taken. The
 * remaining methods set Animator parameters and triggers that the animation controller reads.
 */
using Core.Enums;
using SceneMain.Components;
using SceneMain.Helpers;
using UI.Helpers;
using UnityEngine;
using Utils;

namespace SceneMain.Prefabs.Units
{
    public class BaseUnitPrefab2D : MonoBehaviour, IBaseUnitPrefab2D, IEntity
    {
        private readonly FixedSizedQueue<bool> _faceHorizoontalDirections = new FixedSizedQueue<bool>(DirectionLookDepth);
        private readonly FixedSizedQueue<bool> _faceVerticalDirections = new FixedSizedQueue<bool>(DirectionLookDepth);
        private bool _isFrontFaced;
        private bool _isRightFaced;

        private Vector2 _lastPosition;

        public bool _debugMode;
        private Direction _debug_dir;
        /// <summary>
        /// This value sets the queue sizes and also the full health bar width of 10 scale units
        /// used in UpdateHealthBar.
        /// </summary>
        private const int DirectionLookDepth = 10;

        private bool _freezeFlip;

        protected AimComponent AimComponent;
        public string EntityCode => Code;

        public string Code;
        public SpriteRenderer Image;
        public SpriteRenderer Shadow;
        public SpriteRenderer MaxHealthImage;
        public SpriteRenderer CurrentHealthImage;
        public Animator Animator;

        Transform IEntity.transform => base.transform;

        #region IBaseUnitPrefab2D

        public void Init(GameData.IUnitModel model, AimComponent aimComponent)
        {
            AimComponent = aimComponent;
            AimComponent.OnDamageTaken += AimComponentOnOnDamageTaken;

            UpdateHealthBar();
        }

        #endregion IBaseUnitPrefab2D

        public void MoveTo(Vector2 newPosition)
        {
            // Facing is left unchanged while frozen, for example while the unit is dealing damage,
            // and when game speed is zero.
            if (!_freezeFlip && MainController.Instance.GameSpeed > 0)
            {
                var direction = ((Vector2)transform.position).GetQuadrans(newPosition);
                _debug_dir = direction;
                switch (direction)
                {
                    case Direction.Top:
                        Image.flipX = false;
                        Animator.SetBool("IsFrontFaced", false);
                        break;

                    // Moving down shows the front-facing animation flipped, and moving left shows
                    // it unflipped. Up and right both use the back-facing animation, with right
                    // flipped.
                    case Direction.Bottom:
                        Image.flipX = true;
                        Animator.SetBool("IsFrontFaced", true); break;

                    case Direction.Left:
                        Image.flipX = false;
                        Animator.SetBool("IsFrontFaced", true); break;

                    case Direction.Right:
                        Image.flipX = true;
                        Animator.SetBool("IsFrontFaced", false); break;
                }
            }

            // The previous position is stored before the transform moves.
            _lastPosition = transform.position;
            transform.position = newPosition;
        }

        public void Freeze(bool value)
        {
            _freezeFlip = value;
        }

        /// <summary>
        /// Only hides the view object. Subclasses extend this, for example to check for a win.
        /// </summary>
        public virtual void OnDeathAnimationEnds()
        {
            gameObject.SetActive(false);
        }

        private void Flip()
        {
            var scale = Image.transform.localScale;
            scale.x *= -1;
            Image.transform.localScale = scale;
        }

        #region HealthBar

        protected void AimComponentOnOnDamageTaken()
        {
            UpdateHealthBar();
        }

        protected void UpdateHealthBar()
        {
            // The bar appears only for a damaged unit that is still alive. It is hidden at full
            // health and at zero or below.
            var value = AimComponent.CurrentHealth != AimComponent.Health && AimComponent.CurrentHealth > 0;

            MaxHealthImage.gameObject.SetActive(value);
            CurrentHealthImage.gameObject.SetActive(value);

            if (value)
            {
                // Integer math truncates the percent. For example, 35 out of 50 gives 70, which
                // selects yellow. At 30 or less the bar turns red.
                var currentHealthPercent = (AimComponent.CurrentHealth * 100) / AimComponent.Health;

                var color = Color.green;
                if (currentHealthPercent <= 70)
                    color = Color.yellow;
                if (currentHealthPercent <= 30)
                    color = Color.red;

                CurrentHealthImage.color = color;
                MaxHealthImage.color = new Color(color.r, color.g, color.b, 0.5f);

                // The width scales to 10 units at full health. A value of 70% gives 7, and
                // deltaWidth of -3 shifts the bar by -0.03 so it shrinks from one side.
                var currentWidth = (DirectionLookDepth * currentHealthPercent) / 100;
                CurrentHealthImage.transform.localScale = new Vector3(currentWidth, CurrentHealthImage.transform.localScale.y, CurrentHealthImage.transform.localScale.z);

                var deltaWidth = 0 - (DirectionLookDepth - currentWidth);
                CurrentHealthImage.transform.localPosition = new Vector3(deltaWidth / 100f, 0);
            }
        }

        #endregion HealthBar

        #region Animations

        public void Die()
        {
            Animator.SetTrigger("Die");
        }

        public void StartDealingDamage()
        {
            Animator.SetBool("DealingDamage", true);
        }

        public void Shot()
        {
            Animator.SetTrigger("Shot");
        }

        public void StopDealingDamage()
        {
            Animator.SetBool("DealingDamage", false);
        }

        public void ActionState()
        {
            Animator.SetBool("IdleState", false);
        }

        public void IdleState()
        {
            Animator.SetBool("IdleState", true);
        }

        public void ObjectActive(bool value)
        {
            this.gameObject.SetActive(value);
        }

        public void Cast(bool value)
        {
            Animator.SetBool("Cast", value);
        }

        #endregion Animations
    }
}
