/*
 * One level read from a LEVEL<n>.txt stream: a 90 by 90 grid of tile codes (Map.tileType) and floor
 * values (0 void, 1 ground, 2 raised), the keyed cells MapLoad pairs up, the mobs of its generators
 * and the player's start. Lines 1-90 of the file are the tile rows (line = y, character = x), lines
 * 91-180 an optional number layer in base 36 (exit destinations, link and ball numbers).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Platformer;

namespace LevelLibrary
{
	public class Level
	{
		public const int Size = 90;

		public class KeyPos
		{
			public string tile;
			public int x;
			public int y;
			public int number;
		}

		public List<KeyPos> listKey = new List<KeyPos>();

		private int[,] _code = new int[Size, Size];
		private int[,] _floor = new int[Size, Size];

		// the characters of each tile code (index = Map.tileType): on the ground, and raised
		private static readonly string[] Ground = { "", ".@", "", "x", "g", "=", "", "", "b", "d", "f",
			"a", "r", "k", "q", "n", "m", "l", "i", "w", "o", "p", "y", "u", "e", "%", "6", "4", "8", "2",
			"!", ")", "(", "~", "z", ";", ":", "$", "]\\j", "[/J", "", "", "_cv", ",", "s", "t", "h" };
		private static readonly string[] Raised = { "", "", "#", "X", "G", "", "-", "|", "B", "D", "F",
			"A", "R", "K", "Q", "N", "M", "L", "I", "W", "O", "P", "Y", "U", "E", "&", "", "", "", "",
			"", "", "", "", "Z", "", "", "", "}", "{", "", "", "^CV", "", "S", "T", "H" };

		// cells MapLoad links: keys, doors, teleporters, portals, platforms, switches, exits, balls
		private const string Keyed = "yYoOuUpPeE!_^[{]}cC\\/vVJjXx,";

		public void Load(Stream stream, int scale, Wizard wizard, GameScreen gameScreen, Map map,
			List<Acid> acid, List<Spider> spider, List<Fire> fire, List<Skull> skull,
			List<SpiderKing> spiderKing, List<SmallSkull> smallSkull, List<Ball> ball,
			List<Knight> knight, List<KingSkull> kingSkull, List<Boss> boss)
		{
			// the custom map stream is kept and read again each time level 100 is built
			if (stream.CanSeek)
			{
				stream.Position = 0;
			}
			List<string> lines = new List<string>();
			using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					lines.Add(line);
				}
			}
			if (lines.Count == 0)
			{
				throw new InvalidDataException("level file is empty");
			}

			int startX = -1, startY = -1;
			bool unknown = false;
			for (int y = 0; y < Size; y++)
			{
				for (int x = 0; x < Size; x++)
				{
					char c = GetChar(lines, y, x);
					if (!SetTile(x, y, c) && c != ' ')
					{
						unknown = true;
					}
					if (c == '@' && startX == -1)
					{
						startX = x;
						startY = y;
					}
					if (Keyed.IndexOf(c) >= 0)
					{
						KeyPos keyPos = new KeyPos();
						keyPos.tile = c.ToString();
						keyPos.x = x;
						keyPos.y = y;
						keyPos.number = GetNumber(GetChar(lines, y + Size, x));
						listKey.Add(keyPos);
					}
					AddMob(x, y, scale, wizard, gameScreen, map, acid, spider, fire, skull, spiderKing, smallSkull, ball, knight, kingSkull, boss);
				}
			}
			if (unknown)
			{
				Debug.LogWarning("level file holds unknown characters: drawn as void");
			}

			if (startX == -1)
			{
				Debug.LogWarning("level file has no start '@': the first floor cell is used");
				for (int y = 0; y < Size && startX == -1; y++)
				{
					for (int x = 0; x < Size && startX == -1; x++)
					{
						if (GetChar(lines, y, x) == '.')
						{
							startX = x;
							startY = y;
						}
					}
				}
			}
			if (startX != -1)
			{
				wizard.SetStart(new Vector2(startX * GameScreen.tileSize + 6.5f, startY * GameScreen.tileSize + 6.5f));
				wizard.height = 100 * _floor[startX, startY];
			}
		}

		private static char GetChar(List<string> lines, int line, int column)
		{
			if (line < lines.Count && column < lines[line].Length)
			{
				return lines[line][column];
			}
			return ' ';
		}

		// base 36: 0-9, then A-Z (or a-z) for 10-35; anything else is 0
		private static int GetNumber(char c)
		{
			if (c >= '0' && c <= '9') return c - '0';
			if (c >= 'A' && c <= 'Z') return c - 'A' + 10;
			if (c >= 'a' && c <= 'z') return c - 'a' + 10;
			return 0;
		}

		private bool SetTile(int x, int y, char c)
		{
			for (int code = 0; code < Ground.Length; code++)
			{
				if (Ground[code].IndexOf(c) >= 0)
				{
					SetValue(x, y, code, 0);
					return true;
				}
				if (Raised[code].IndexOf(c) >= 0)
				{
					SetValue(x, y, code, 1);
					return true;
				}
			}
			SetValue(x, y, 0, -1);
			return false;
		}

		private void AddMob(int x, int y, int scale, Wizard wizard, GameScreen gameScreen, Map map,
			List<Acid> acid, List<Spider> spider, List<Fire> fire, List<Skull> skull,
			List<SpiderKing> spiderKing, List<SmallSkull> smallSkull, List<Ball> ball,
			List<Knight> knight, List<KingSkull> kingSkull, List<Boss> boss)
		{
			Vector2 pos = new Vector2(x * scale, y * scale);
			int h = 100 * _floor[x, y];
			// each mob names itself from its list's count, so it is added before the next is made
			switch ((Map.tileType)_code[x, y])
			{
				case Map.tileType.AcidGenerator:
					acid.Add(new Acid(ref map, ref gameScreen, pos, ref wizard, ref fire, ref h));
					break;
				case Map.tileType.SpiderGenerator:
					spider.Add(new Spider(ref gameScreen, pos, ref fire, ref h));
					break;
				case Map.tileType.SkullGenerator:
					skull.Add(new Skull(ref gameScreen, pos, ref fire, ref h));
					break;
				case Map.tileType.KingSpiderGenerator:
					spiderKing.Add(new SpiderKing(ref map, ref gameScreen, pos, ref fire, ref h));
					break;
				case Map.tileType.KnightGenerator:
					knight.Add(new Knight(ref map, ref gameScreen, pos, ref fire, ref h));
					break;
				case Map.tileType.TinySkullGenerator:
					smallSkull.Add(new SmallSkull(ref map, ref gameScreen, pos, ref wizard, ref fire, ref h));
					break;
				case Map.tileType.LargeSkullGenerator:
					kingSkull.Add(new KingSkull(ref map, ref gameScreen, pos, ref wizard, ref fire, ref h));
					break;
				case Map.tileType.FireGen:
					ball.Add(new Ball(ref gameScreen, pos, ref fire, ref h));
					break;
				case Map.tileType.Ghost:
					boss.Add(new Boss(ref map, ref gameScreen, pos, ref fire, ref h));
					break;
			}
		}

		private static bool Inside(int x, int y)
		{
			return x >= 0 && x < Size && y >= 0 && y < Size;
		}

		public int GetConvertedValue(int x, int y)
		{
			return Inside(x, y) ? _code[x, y] : 0;
		}

		// base draw index of a raised tile
		public int GetConvertedValue2(int x, int y)
		{
			return GetFloorValue(x, y) >= 2 ? 1 : 0;
		}

		// ground-connect value: non-zero for ground cells (ForceField 25 and Platform 42 kept for Map)
		public int GetConvertedValue3(int x, int y)
		{
			if (GetFloorValue(x, y) != 1)
			{
				return 0;
			}
			return _code[x, y] == 0 ? 1 : _code[x, y];
		}

		// raised-connect value: 1 for raised cells, Platform 42 and ForceField 25 kept for Map
		public int GetConvertedValue4(int x, int y)
		{
			if (!Inside(x, y))
			{
				return 0;
			}
			if (_code[x, y] == 42 || _code[x, y] == 25)
			{
				return _code[x, y];
			}
			return _floor[x, y] >= 2 ? 1 : 0;
		}

		public int GetFloorValue(int x, int y)
		{
			return Inside(x, y) ? _floor[x, y] : 0;
		}

		public int GetFloorValue2(int x, int y)
		{
			return GetFloorValue(x, y);
		}

		public void SetValue(int x, int y, int tile, int floorIndex)
		{
			if (Inside(x, y))
			{
				_code[x, y] = tile;
				_floor[x, y] = floorIndex + 1;
			}
		}

		public void SetValue2(int x, int y, int tile, int floorIndex)
		{
			SetValue(x, y, tile, floorIndex);
		}
	}
}
