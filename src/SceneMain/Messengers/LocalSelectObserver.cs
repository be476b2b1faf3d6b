using System.Collections.Generic;

namespace SceneMain.Messengers
{
    /// <summary>
    /// Keeps at most one item of a group selected, apart from the global selection: selecting an
    /// item by key deselects the one selected before.
    /// </summary>
    public class LocalSelectObserver<TKey, TItem> where TItem : ILocalSelectable<TKey>
    {
        private readonly Dictionary<TKey, TItem> _items = new Dictionary<TKey, TItem>();
        private TKey _selectedKey;
        private bool _hasSelection;

        /// <summary>
        /// An item added again under the same key replaces the earlier one.
        /// </summary>
        public void Add(TItem item)
        {
            _items[item.Guid] = item;
        }

        public void Select(TKey key)
        {
            if (_hasSelection && !EqualityComparer<TKey>.Default.Equals(_selectedKey, key))
            {
                ClearSelection();
            }

            _selectedKey = key;
            _hasSelection = true;
            _items[key].SelectLocal();
        }

        /// <summary>
        /// Only the selected item is deselected; any other key is ignored.
        /// </summary>
        public void Deselect(TKey key)
        {
            if (_hasSelection && EqualityComparer<TKey>.Default.Equals(_selectedKey, key))
            {
                ClearSelection();
            }
        }

        public void ClearSelection()
        {
            if (_hasSelection)
            {
                _hasSelection = false;
                _items[_selectedKey].DeselectLocal();
            }
        }
    }
}
