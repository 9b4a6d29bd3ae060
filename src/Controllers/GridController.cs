/*
 * Holds a square grid of tiles, gives each tile its column and row, and answers the neighbour
 * queries TileController uses when a press changes adjacent numbers. SetGridSolution writes
 * numbers onto non-player grids. IsGridComplete compares this grid's numbers with a given array
 * and marks each tile.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Taps.Controllers {
    public class GridController : MonoBehaviour {

        public bool onlyPluses;
        public GridType gridType;
        public TileController[] FlatTiles;
        public int size;

        void Awake() {
            Init();
        }

        /// <summary>
        /// Tiles are set up only while size is 0. Size comes from the layout's column count, and
        /// children are numbered row-major, so with size 3 tile 5 gets x 2 and y 1.
        /// </summary>
        public void Init() {
            if (size == 0) {
                size = GetComponent<AutoGridLayout>().GetColumnCount();
                FlatTiles = GetComponentsInChildren<TileController>();
                for (int i = 0; i < FlatTiles.Length; i++) {
                    int y = i / size;
                    int x = i % size;
                    FlatTiles[i].x = x;
                    FlatTiles[i].y = y;
                }
            }

            //Adjust layout spacing
            var scaleRatio = Screen.height / 2560f;
            // Spacing and padding are scaled by screen height over 2560; a 1280 pixel screen
            // halves a spacing of 20 to 10. The current values are scaled, so each call to Init
            // scales them again, and padding is truncated to whole pixels.
            var autoGrid = this.GetComponent<AutoGridLayout>();
            autoGrid.spacing = new Vector2(autoGrid.spacing.x * scaleRatio, autoGrid.spacing.y * scaleRatio);
            autoGrid.padding = new RectOffset(
                (int)(autoGrid.padding.left * scaleRatio),
                (int)(autoGrid.padding.right * scaleRatio),
                (int)(autoGrid.padding.top * scaleRatio),
                (int)(autoGrid.padding.bottom * scaleRatio)
            );
        }


        void Update() {

        }

        /// <summary>
        /// Every tile is checked with no early exit, so each one gets its correct or not-correct
        /// marking; numbers is indexed in the same row-major order as FlatTiles.
        /// </summary>
        public bool IsGridComplete(int[] numbers) {
            var isComplete = true;
            for (int i = 0; i < numbers.Length; i++) {
                var isCorrect = FlatTiles[i].MarkIfCorrect(numbers[i]);
                if (!isCorrect) {
                    isComplete = false;
                }
            }

            return isComplete;
        }

        public void Reset() {
            foreach (var t in FlatTiles) {
                t.Reset();
            }
        }

        /// <summary>
        /// Only non-player grids accept a solution, and the array must hold one number per tile.
        /// </summary>
        public void SetGridSolution(int[] numbers) {
            if (gridType == GridType.Player) {
                throw new Exception("Cannot set solution on player grid");
            }
            if (numbers.Length != FlatTiles.Length) {
                throw new Exception("Grid solution does not match grid size");
            }

            for (int i = 0; i < numbers.Length; i++) {
                FlatTiles[i].SetTileNumber(numbers[i]);
            }
        }


        /// <summary>
        /// Returns up to four orthogonal neighbours, in the order right, left, y - 1, y + 1; edge
        /// tiles get three and corner tiles get two.
        /// </summary>
        public TileController[] GetAdjacentTiles(TileController sourceTile) {
            var adjacentTiles = new List<TileController>();

            var rightTile = GetTileAt(sourceTile.x + 1, sourceTile.y);
            var leftTile = GetTileAt(sourceTile.x - 1, sourceTile.y);
            var downTile = GetTileAt(sourceTile.x, sourceTile.y - 1);
            var upTile = GetTileAt(sourceTile.x, sourceTile.y + 1);

            if (rightTile != null) { adjacentTiles.Add(rightTile); }
            if (leftTile != null) { adjacentTiles.Add(leftTile); }
            if (downTile != null) { adjacentTiles.Add(downTile); }
            if (upTile != null) { adjacentTiles.Add(upTile); }
            return adjacentTiles.ToArray();
        }

        /// <summary>
        /// Out-of-range coordinates give null; otherwise a linear search finds the tile with those
        /// coordinates.
        /// </summary>
        private TileController GetTileAt(int x, int y) {
            if (x < 0 || x >= this.size || y < 0 || y >= this.size) {
                return null;
            } else {
                return FlatTiles.FirstOrDefault(t => t.x == x && t.y == y);
            }
        }

    }
}
