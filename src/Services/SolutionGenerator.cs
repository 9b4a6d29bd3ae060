using UnityEngine;
using System.Collections.Generic;
using Taps.Controllers;

namespace Taps.Services {
	/// <summary>
	/// Makes a target grid by tapping distinct tiles of an empty grid, so tapping the same tiles
	/// solves it.
	/// </summary>
	public class SolutionGenerator : MonoBehaviour
	{
		// The in-game grids are 5 by 5
		private const int GridSize = 5;

		public int[] GenerateSolution(RandomGenerator rand, int numTaps, bool onlyPluses)
		{
			var solution = new int[GridSize * GridSize];
			var tiles = new List<int>();
			for(int i = 0; i < solution.Length; i++)
			{
				tiles.Add(i);
			}

			for(int tap = 0; tap < numTaps && tiles.Count > 0; tap++)
			{
				int pick = rand.Next(tiles.Count);
				int tile = tiles[pick];
				tiles.RemoveAt(pick);
				// A mixed tap is a plus or a minus, as a tile pressed once or twice
				int change = onlyPluses || rand.Next(2) == 0 ? 1 : -1;
				int x = tile % GridSize;
				int y = tile / GridSize;
				solution[tile] += change;
				if(x > 0) solution[tile - 1] += change;
				if(x < GridSize - 1) solution[tile + 1] += change;
				if(y > 0) solution[tile - GridSize] += change;
				if(y < GridSize - 1) solution[tile + GridSize] += change;
			}
			return solution;
		}

		public void GenerateSampleGrid(RandomGenerator rand, GridController grid, int numTaps, bool onlyPluses)
		{
			grid.SetGridSolution(GenerateSolution(rand, numTaps, onlyPluses));
		}
	}
}
