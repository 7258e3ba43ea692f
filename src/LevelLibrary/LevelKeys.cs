/*
 * The links of a level, 90 by 90 cells with two values each, all 0 at first: index 0 holds the
 * linked cell's x (or the number of an exit or ball), index 1 its y. 0 means no link.
 */
namespace LevelLibrary
{
	public class LevelKeys
	{
		private int[,,] _keys = new int[Level.Size, Level.Size, 2];

		public void SetValue(int x, int y, int index, int value)
		{
			if (x >= 0 && x < Level.Size && y >= 0 && y < Level.Size)
			{
				_keys[x, y, index] = value;
			}
		}

		public int GetValue(int x, int y, int index)
		{
			if (x >= 0 && x < Level.Size && y >= 0 && y < Level.Size)
			{
				return _keys[x, y, index];
			}
			return 0;
		}

		// the grid is an array from the start
		public void ConvertToArray()
		{
		}
	}
}
