/*
 * Turns JSON arrays into dictionaries keyed by array index, and links every slot of a row-major
 * grid, col wide and row high, to its neighbours.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvevan.HM4.Onet 
{
	public class BoardReader 
	{
		public static Dictionary<int, int> ParseSlotTypes(string json)
		{
			Dictionary<int, int> typesDictionary = new Dictionary<int, int>();
			SimpleJSON.JSONArray parsedArray = SimpleJSON.JSON.Parse(json).AsArray;

			for (int i = 0; i < parsedArray.Count; i++)
				typesDictionary[i] = parsedArray[i];

			return typesDictionary;
		}

		public static Path GeneratePath(int col, int row)
		{
			Path path = new Path();
			int totalSlotCount = col * row;

			for (int i = 0; i < totalSlotCount; i++)
			{
				// Slot i sits in row i / col and column i % col. With col 3 and row 2, slot 4
				// links Up to 1, Left to 3 and Right to 5, but gets no Down link because 4 is not
				// below 6 - 3.
				if (i >= col)
					path.Add(i, Direction.Up, i - col);

				if (i < (totalSlotCount - col))
					path.Add(i, Direction.Down, i + col);

				if (i % col != 0)
					path.Add(i, Direction.Left, i - 1);

				if (i % col != col - 1)
					path.Add(i, Direction.Right, i + 1);
			}
			return path;
		}

		public static Dictionary<int, string> ParseVariations(string json)
		{
			Dictionary<int, string> variationsDictionary = new Dictionary<int, string>();
			SimpleJSON.JSONArray variationsArray = SimpleJSON.JSON.Parse(json).AsArray;
			for (int i = 0; i < variationsArray.Count; i++)
				variationsDictionary.Add(i, variationsArray[i]);
			return variationsDictionary;
		}
	}
}
