/*
 * F8 toggles a debug overlay of tile markers. The first time the overlay is shown, one GridPoint
 * copy is made per key in the tile controller's Items, placed at that tile's map point and
 * labelled with its coordinates. Later toggles only activate or deactivate those same copies.
 */
using System.Collections.Generic;
using SceneMain;
using UnityEngine;
using UnityEngine.UI;

namespace Utils.UtilComponents
{
    public class GridComponent : MonoBehaviour
    {
        private bool _showGrid;
        /// <summary>
        /// Null until the overlay is first shown; after that the list is reused, so tiles added
        /// later get no marker.
        /// </summary>
        private List<GameObject> _items;

        public GameObject GridPoint;

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.F8))
            {
                if (_showGrid)
                {
                    _showGrid = false;
                    HideGrid();
                    return;
                }

                _showGrid = true;
                ShowGrid();
            }
        }

        private void ShowGrid()
        {
            if (_items == null)
            {
                _items = new List<GameObject>();

                foreach (var item in MainController.Instance.TileController.Items.Keys)
                {
                    var gridPoint = Instantiate(GridPoint, Map2DHelper.ConvertToMapPoint(item), Quaternion.identity);
                    // With worldPositionStays false, the instantiated position becomes a local
                    // offset under this object, so markers move with it.
                    gridPoint.transform.SetParent(gameObject.transform, false);
                    // For example, a tile with X 3 and Y 5 is labelled (3;5).
                    gridPoint.GetComponentInChildren<Text>().text = $"({item.X};{item.Y})";
                    _items.Add(gridPoint);
                }
            }
            else
            {
                foreach (var item in _items)
                {
                    item.SetActive(true);
                }
            }
        }

        private void HideGrid()
        {
            // Reached only after ShowGrid has run, because only ShowGrid sets the flag, so _items
            // is already built.
            foreach (var item in _items)
            {
                item.SetActive(false);
            }
        }
    }
}
