/*
 * A selectable wrapper around a whole road that is not a Unity component. Select and Deselect set
 * IsSelected and forward the call to the RoadPartPrefab registered under each part's Code in the
 * road controller, so every piece's outline changes together.
 */
using Core;
using GameData;
using SceneMain.Messengers;

namespace SceneMain.Prefabs
{
    public class RoadPrefab : IGlobalSelectable
    {
        public Road Structure;
        public bool IsSelected { get; private set; }

        public RoadPrefab(Road structure)
        {
            Structure = structure;
        }

        public void Select()
        {
            IsSelected = true;
            foreach (var roadPart in Structure.RoadParts)
            {
                MainController.Instance.RoadController.RoadParts[roadPart.Code].Select();
            }
        }

        public void Deselect()
        {
            IsSelected = false;
            foreach (var roadPart in Structure.RoadParts)
            {
                MainController.Instance.RoadController.RoadParts[roadPart.Code].Deselect();
            }
        }
    }
}
