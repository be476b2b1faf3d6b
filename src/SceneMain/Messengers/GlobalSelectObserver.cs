using System.Collections.Generic;

namespace SceneMain.Messengers
{
    /// <summary>
    /// Keeps at most one object selected on the battle screen: selecting another one deselects the
    /// previous one. The state is static, so MainController resets it at every mission start.
    /// </summary>
    public static class GlobalSelectObserver
    {
        private static readonly Dictionary<int, IGlobalSelectable> _objects = new Dictionary<int, IGlobalSelectable>();
        private static int? _selectedId;

        public static void Reset()
        {
            _objects.Clear();
            _selectedId = null;
        }

        public static void AddObject(IGlobalSelectable item, int id)
        {
            _objects[id] = item;
        }

        /// <summary>
        /// False when this id is already the selection. Otherwise the previous selection is
        /// deselected and this object becomes the selection; the caller then runs its own
        /// selection effects.
        /// </summary>
        public static bool TrySelect(IGlobalSelectable item, int id)
        {
            if (_selectedId == id)
            {
                return false;
            }

            ClearSelection();
            AddObject(item, id);
            _selectedId = id;
            return true;
        }

        /// <summary>
        /// The selection is cleared before Deselect runs, so a Deselect that clears again does
        /// nothing.
        /// </summary>
        public static void ClearSelection()
        {
            if (_selectedId.HasValue)
            {
                var selected = _objects[_selectedId.Value];
                _selectedId = null;
                selected.Deselect();
            }
        }
    }
}
