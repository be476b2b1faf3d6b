/*
 * Passes a button click on to the IGlobalSelectable given in Init.
 */
using SceneMain.Messengers;
using UnityEngine;

namespace SceneMain.Prefabs.Ui
{
    public class SelectButtonPrefab : MonoBehaviour
    {
        private IGlobalSelectable _selectableObject;

        public void Init(IGlobalSelectable selectable)
        {
            _selectableObject = selectable;
        }

        public void OnClick_Select()
        {
            // Init must run before the first click, since the selectable starts unassigned.
            _selectableObject.Select();
        }
    }
}
