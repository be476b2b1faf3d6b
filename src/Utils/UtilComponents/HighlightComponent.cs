/*
 * Provides outline effects on a sprite for selection and area highlighting. Image, Outline and
 * AreaEffectOutline resolve lazily: each looks on this object first, and the two effect getters
 * add a component to the Image's object when none is found. The Turn… methods set an effect's
 * colour value and enable or disable it. Init adds a click forwarder, and UpdateCollider adds a
 * polygon collider.
 */
using SceneMain;
using UnityEngine;
using Effects;
using cakeslice;


namespace Utils.UtilComponents
{
    public class HighlightComponent : MonoBehaviour, IHighlight
    {
        private SpriteRenderer _image;
        private Outline _outline;
         private Overlay _areaEffectOutline;
        private PolygonCollider2D _collider;

        /// <summary>
        /// Looked up once on this object and cached; the setter can point it at a sprite on another
        /// object, and effect components are then added there.
        /// </summary>
        public SpriteRenderer Image { 
            get
            {
                if (_image == null)
                {
                    _image = GetComponent<SpriteRenderer>();
                }
                return _image;
            } 
            set {
                _image = value;
            }
        }
        public Outline Outline { 
            get
            {
                if (_outline == null)
                {
                    _outline = GetComponent<Outline>();
                    // A component is added only when a sprite exists; otherwise the getter returns
                    // null.
                    if (_outline == null && Image != null)
                    {
                        _outline = Image.gameObject.AddComponent<Outline>();
                    }
                }
                return _outline;
            } 
            set {
                _outline = value;
            }
        }
        public Overlay AreaEffectOutline { 
            get
            {
                if (_areaEffectOutline == null)
                {
                    _areaEffectOutline = GetComponent<Overlay>();
                    if (_areaEffectOutline == null && Image != null)
                    {
                        _areaEffectOutline = Image.gameObject.AddComponent<Overlay>();
                    }
                }
                return _areaEffectOutline;
            } 
            set {
                _areaEffectOutline = value;
            }
        }

        /// <summary>
        /// Adds an OnMouseDownClick aimed at parentObject and onclickFunctionName to the sprite's
        /// object, but only if a sprite exists and none is found in this object's children; an
        /// existing one keeps its own settings.
        /// </summary>
        public void Init(GameObject parentObject, string onclickFunctionName)
        {
            var onClick = gameObject.GetComponentInChildren<OnMouseDownClick>();

            if (Image != null && onClick == null)
            {
                onClick = Image.gameObject.AddComponent<OnMouseDownClick>();
                onClick.GameObject = parentObject;
                onClick.FunctionName = onclickFunctionName;
            }
        }

        public void UpdateCollider()
        {
            // The collider is tracked only through this field, so it is added once per instance,
            // and a collider already on the object is not looked up.
            if (_collider == null  && Image != null)
            {
                _collider = Image.gameObject.AddComponent<PolygonCollider2D>();
            }
        }

        public virtual void TurnAreaEffectOn()
        {
            AreaEffectOutline.enabled = true;
        }

        public void TurnAreaEffectOn(int i)
        {
            AreaEffectOutline.color = i;
            AreaEffectOutline.enabled = true;
        }

        public virtual void TurnAreaEffectOff()
        {
            // Reading AreaEffectOutline can itself add an Overlay, so turning the effect off may
            // create the component; the check only skips the case with no sprite.
            if (AreaEffectOutline != null)
            {
                AreaEffectOutline.enabled = false;
            }
        }

        public void TurnSelectedEffectOn(int i)
        {
            Outline.color = i;
            Outline.enabled = true;
        }

        public void TurnSelectedEffectOff()
        {
            // As with the area effect, the getter may add an Outline just before it is disabled.
            if (Outline != null)
            {
                Outline.enabled = false;
            }
        }
    }
}
