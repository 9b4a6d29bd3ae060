using System;
using UnityEngine;

namespace Taps.Controllers {
    /// <summary>
    /// Lays the tiles of a GridController out as a square, one child a cell.
    /// </summary>
    public class AutoGridLayout : MonoBehaviour {

        public Vector2 spacing;
        public RectOffset padding = new RectOffset();

        public int GetColumnCount() {
            // 25 tiles make 5 columns; a count that is not square takes the next whole column.
            return (int)Math.Ceiling(Math.Sqrt(transform.childCount));
        }
    }
}
