/*
 * The colour of each of a level's 90 by 90 cells, white unless LEVEL<n>C.txt says otherwise. The
 * file holds one palette character per cell (line = y, character = x); the game compares the
 * colours with exact constants, so each character stands for one of them.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Platformer;

namespace LevelLibrary
{
	public class LevelColour
	{
		private Color[,] _colours = new Color[Level.Size, Level.Size];

		public LevelColour()
		{
			for (int x = 0; x < Level.Size; x++)
			{
				for (int y = 0; y < Level.Size; y++)
				{
					_colours[x, y] = Color.white;
				}
			}
		}

		public void Load(Stream stream)
		{
			using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true))
			{
				string line;
				int y = 0;
				while ((line = reader.ReadLine()) != null && y < Level.Size)
				{
					for (int x = 0; x < line.Length && x < Level.Size; x++)
					{
						_colours[x, y] = GetColour(line[x]);
					}
					y++;
				}
			}
		}

		private static Color GetColour(char c)
		{
			switch (c)
			{
				case 'k': return Color.black;
				case 'g': return Color.green;
				case 'd': return Color.Lerp(Color.green, Color.black, 0.5f);
				case 'a': return Color.grey;
				case 'y': return Color.yellow;
				case 'Y': return GameScreen._darkyellow;
				case 'r': return Color.red;
				case 'R': return GameScreen._darkred;
				case 'b': return Color.blue;
				case 'm': return Color.magenta;
				case 'c': return Color.cyan;
				case 'C': return GameScreen._upperCol2;
				case 'u': return GameScreen._upperCol;
				case 'U': return GameScreen._upperCol3;
				default: return Color.white;
			}
		}

		// the grid is an array from the start
		public void ConvertToArray()
		{
		}

		public Color GetValue(int x, int y)
		{
			if (x >= 0 && x < Level.Size && y >= 0 && y < Level.Size)
			{
				return _colours[x, y];
			}
			return Color.black;
		}

		public void SetValue(int x, int y, Color colour)
		{
			if (x >= 0 && x < Level.Size && y >= 0 && y < Level.Size)
			{
				_colours[x, y] = colour;
			}
		}
	}
}
