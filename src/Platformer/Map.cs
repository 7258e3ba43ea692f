/*
 * Builds and maintains the 3D scene for one 90×90 level. Load stores the level's tile values,
 * floor heights, key links and colour grid, resets the star, gold and boss totals, and DrawMap
 * visits every cell. DrawMapItem sends each cell to water, ground-floor or upper-floor drawing,
 * which compute an autotile index from which neighbours are filled, using the setwalt table built
 * by the constructor. DrawTile then re-reads the cell's own value to choose prefabs, rotations,
 * materials and any item object, creates them through GameScreen.CreateTile, and the resulting
 * MapTile is kept in a hashtable under its cell key. The public runtime methods take pixel
 * positions, divide by 16 to find the cell, and then swap or grow pickups, destroy force fields
 * and webs, or run fog on every fourth call, with LoadContent needed before Load because
 * DrawTile's generic branch only builds a tile when its _tiles slot holds a material.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LevelLibrary;
using UnityEngine;

namespace Platformer
{
    /// <summary>
    /// Holds one level at a time. Load overwrites _level, _keys, _colour and the totals, and
    /// DrawMap replaces _go entries cell by cell through SetTile rather than clearing the table
    /// first.
    /// </summary>
    public class Map
    {
        public static int MaxLevel = 24;
        /// <summary>
        /// Member values equal the integers the level's GetConvertedValue returns for a cell, and
        /// wgetworld casts those integers straight to this type. DrawMapItem and DrawTile test the
        /// raw numbers instead (4, 5, 22, 42 and so on), so reordering or inserting a member
        /// changes which branch a cell takes in both places.
        /// </summary>
        public enum tileType
        {
            Empty = 0,
            Floor1,
            Floor2,
            Exit,
            Gold,
            Stairs,
            Bridge1, //6
            Bridge2, //7
            Bottle1, //8
            Bottle2, //9
            Bottle3, //10
            AcidGenerator, //11
            SpiderGenerator, //12
            SkullGenerator, //13
            KingSpiderGenerator, //14
            KnightGenerator, //15
            TinySkullGenerator, //16
            LargeSkullGenerator, //17
            CandleLight, //18
            Web, //19
            Key1, //20
            Key2, //21
            Door1, //22
            Door2, //23
            Teleporter, //24
            ForceField,
            Force1,
            Force2,
            Force3,
            Force4,
            Special1,
            Special2,
            Special3,
            Walter,
            Barrel,
            SmallBox,
            LargeBox,
            Chest,
            Down,
            Up,
            OpenDoor,
            CloseDoor,
            Platform,
            FireGen,
            Star,
            Tree,
            Ghost,
            CandleOn,
            CandleOff,
            Boss,
            Key3,
            Door3,
        }
        
        public class platformMove
        {
            public MapTile item;
            public int newHeight;
            public int currentHeight;
            public bool playSound;
        }

        public string levelType;
        
        /// <summary>
        /// Maps the string key from getKey, such as "3x12", to the MapTile drawn for that cell;
        /// SetTile replaces entries, GetTile reads them and ApplyFog walks all values.
        /// </summary>
        private Hashtable _go;
        /// <summary>
        /// Counts calls to ApplyFog so that its work runs only on every fourth call.
        /// </summary>
        private int _applyFogCounter = 0;
        private Quaternion lookAtRotation = Quaternion.identity;
        /// <summary>
        /// Halfway between green and black; DrawTile draws cells of exactly this colour as plain
        /// flat green floor.
        /// </summary>
        private Color DarkGreen = Color.Lerp(Color.green, Color.black, 0.5f);
        /// <summary>
        /// Material slots indexed by autotile, shape or wall number. The constructor sizes the
        /// array at 180 with every slot null, and only LoadContent fills it, which DrawTile's
        /// generic branch depends on.
        /// </summary>
        public UnityEngine.Material[] _tiles;

     
        /// <summary>
        /// The level being drawn, its key links (read through keyx and keyy) and its per-cell
        /// colour grid, all set by Load.
        /// </summary>
        public LevelLibrary.Level _level;
        public LevelLibrary.LevelKeys _keys;
        public LevelLibrary.LevelColour _colour;

        /// <summary>
        /// Counted while DrawMapItem reads each cell; Load zeroes them first, so they hold the
        /// totals of the last loaded level.
        /// </summary>
        public int totalStars;
        public int totalGold;
        public int totalBoss;


	        /// <summary>
	        /// One entry of the autotile table. swall is the offset added for a given set of filled
	        /// orthogonal neighbours; sdiag is a second offset table, indexed by the four diagonal
	        /// neighbours, that replaces swall when three or four sides are filled.
	        /// </summary>
	        private class diagwalt
	        {
		        public int swall;
		        public int[,,,] sdiag = new int[2, 2, 2, 2];


	        }
	        /// <summary>
	        /// Indexed [up, left, right, down], each 0 or 1, in the order GetTileValue and
	        /// DrawFloor2 build the mask. The constructor fills all sixteen combinations, so any
	        /// mask made of 0/1 flags finds an entry.
	        /// </summary>
	        private diagwalt[,,,] setwalt = new diagwalt[2, 2, 2, 2];
	        /// <summary>
	        /// The one material that every _tiles slot points to after LoadContent.
	        /// </summary>
	        private Material _mat;
        
        /// <summary>
        /// Map tiles whose item is being grown from a tiny scale toward its destination size by
        /// UpdateSize; created on first use by UpdatePickUp or Update.
        /// </summary>
        public List<MapTile> _itemsToUpdate;
        public List<platformMove> platformToMove = new List<platformMove>();
        
        public int[] typem = new int[36];

        /// <summary>
        /// Builds the autotile table. The mask each setwalt entry serves is given by its index in
        /// [up, left, right, down] order, as the drawing methods read it, not by the heading above
        /// it.
        /// </summary>
        public Map()
        {
            // Every slot starts null here; LoadContent reallocates the array and fills it.
            _tiles = new Material[180];


            _go = new Hashtable();
            typem[0] = 0; //nothing
            typem[1] = 1; //floor a
            typem[2] = 2;//exit
            typem[3] = 80;//diagnal wallNE to SW(Up)
            typem[4] = 85;//diagnal wallNE to SW(Down)
            typem[5] = 90;//diagnal wall w to n(Left)
            typem[6] = 95;//diagnal wall S to E(Right)
            typem[7] = 100;//diagnal wall N to w(Left)
            typem[8] = 105;//diagnal wallNW to SE(Up)
            typem[9] = 110;//diagnal wall e to n
            typem[10] = 113;//diagnal wall s to w
            typem[11] = 116;//wall a
            typem[12] = 117;//wall b
            typem[13] = 118;//wall c
            typem[14] = 119;//wall d
            typem[15] = 124;//wall e
            typem[16] = 129;//wall f
            typem[17] = 134;//wall g
            typem[18] = 139;//wall h
            typem[19] = 146;//wall j
            typem[20] = 153;//wall k
            typem[21] = 160;//wall l
            typem[22] = 162;//wall m
            typem[23] = 163;//wall n
            typem[24] = 164;//wall o
            typem[25] = 165;//wall p
            typem[26] = 166;//wall q
            typem[27] = 167;//wall r
            typem[28] = 168;//wall s
            typem[29] = 170;//wall t
            typem[30] = 161;//wall u
            typem[31] = 175;//wall v
            typem[32] = 176;//wall w
            typem[33] = 179;//water
            typem[34] = 180;//carpet
            typem[35] = 181;//pillar

            //nothing--------------------------------------------------
            //	000  000  000  000
            //	000  000  000  000
            //	000  000  000  000
            //	000  000  000  000	adjacent walls are false on each wall so n-o walls are adjacent

            setwalt[0, 0, 0, 0] = new diagwalt() { swall = 0 };

            //N wall --------------------------------------------------
            //	010  010  010  010
            //	010  010  010  010
            //	000  000  000  000
            //	000  000  000  000	wall on north side and east-w walls are adjacent.

            setwalt[0, 1, 0, 0] = new diagwalt(){swall = 4 };

            //E wall --------------------------------------------------		
            //	000  010  000  000
            //	000  010  000  000
            //	000  010  000  000
            //	000  010  000  000	wall on east side and north-w walls are adjacent.

            setwalt[0, 0, 1, 0] = new diagwalt() { swall = 2 };

            //W walls--------------------------------------------------		
            //	010  000  000  000
            //	010  000  000  000
            //	010  000  000  000
            //	010  000  000  000	walls on west side.  and north-e walls are adjacent.

            setwalt[1, 0, 0, 0] = new diagwalt() { swall = 3 };

            //S walls--------------------------------------------------
            //	000  000  000  000
            //	000  000  000  000
            //	000  000  000  000
            //	010  010  010  010	wall on south side and east-w walls are adjacent.

            setwalt[0, 0, 0, 1] = new diagwalt() { swall = 1 };

            //NS walls--------------------------------------------------			
            //	010  010  000  000
            //	010  010  000  000
            //	010  010  000  000
            //	010  010  000  000

            setwalt[1, 0, 1, 0] = new diagwalt() { swall = 5 };

            //WN walls--------------------------------------------------			
            //	010 000  000  000
            //	010 000  000  000
            //	011 000  000  000
            //	000 000  000  000	wall on west and north side

            setwalt[1, 1, 0, 0] = new diagwalt() { swall = 6 };

            //ES walls--------------------------------------------------			
            //	000  000  010  000
            //	000  000  011  000
            //	000  000  010  000
            //	000  000  010  000

            setwalt[0, 0, 1, 1] = new diagwalt() { swall = 7 };

            //SN walls--------------------------------------------------			
            //	010  000  010  000
            //	010  000  010  000
            //	010  000  010  000
            //	010  000  010  000

            setwalt[0, 1, 0, 1] = new diagwalt() { swall = 8 };

            //WS walls--------------------------------------------------			
            //	010 000  000  000
            //	010 000  000  000
            //	011 000  000  000
            //	000 000  000  000	wall on east and south side

            setwalt[1, 0, 0, 1] = new diagwalt() { swall = 9 };

            //WE walls--------------------------------------------------			
            //	010 010 010  010
            //	010 010 010  010
            //	000 000 000  000
            //	000 000 000  000	wall on west and north side

            setwalt[0, 1, 1, 0] = new diagwalt() { swall = 10 };

            //WES walls--------------------------------------------------			
            //	010 010  000  000
            //	011 011  000  000
            //	010 010  000  000
            //	010 010  000  000	walls on west and south and east side


            //set adjacent walls above 2 = 022
            //wall = 011
            //wall = 010
            //if 000 = floor1
            // set adjacent walls to make it a diagnal wall.

            setwalt[0, 1, 1, 1] = new diagwalt() { swall = 11,sdiag=new int[2,2,2,2]}; //NOT N, NOT W,NOT S,NOT E
            // Left, right and down filled, up empty: only the two lower diagonals change the
            // result. Both filled gives 22, only lower-right 28, only lower-left 29, neither 11,
            // which equals swall; with GetTileValue's base of 1 that becomes 23, 29, 30 or 12.
            setwalt[0, 1, 1, 1].sdiag[1, 1, 1, 1] = 22;
            setwalt[0, 1, 1, 1].sdiag[0, 1, 1, 1] = 22;
            setwalt[0, 1, 1, 1].sdiag[1, 0, 1, 1] = 22;
            setwalt[0, 1, 1, 1].sdiag[0, 0, 1, 1] = 22;
            setwalt[0, 1, 1, 1].sdiag[1, 1, 0, 1] = 28;
            setwalt[0, 1, 1, 1].sdiag[1, 0, 0, 1] = 28;
            setwalt[0, 1, 1, 1].sdiag[0, 1, 0, 1] = 28;
            setwalt[0, 1, 1, 1].sdiag[0, 0, 0, 1] = 28;
            setwalt[0, 1, 1, 1].sdiag[1, 1, 1, 0] = 29;
            setwalt[0, 1, 1, 1].sdiag[1, 0, 1, 0] = 29;
            setwalt[0, 1, 1, 1].sdiag[0, 1, 1, 0] = 29;
            setwalt[0, 1, 1, 1].sdiag[0, 0, 1, 0] = 29;
            setwalt[0, 1, 1, 1].sdiag[1, 1, 0, 0] = 11;
            setwalt[0, 1, 1, 1].sdiag[1, 0, 0, 0] = 11;
            setwalt[0, 1, 1, 1].sdiag[0, 1, 0, 0] = 11;
            setwalt[0, 1, 1, 1].sdiag[0, 0, 0, 0] = 11;



            // Up, left and right filled, down empty: only the two upper diagonals matter. Both
            // filled gives 23, only upper-right 30, only upper-left 31, neither 12, the same as
            // swall.
            setwalt[1, 1, 1, 0] = new diagwalt() { swall = 12, sdiag = new int[2, 2, 2, 2] }; //NOT N, NOT W,NOT S,NOT E
            setwalt[1, 1, 1, 0].sdiag[1, 1, 0, 0] = 23;
            setwalt[1, 1, 1, 0].sdiag[1, 1, 0, 1] = 23;
            setwalt[1, 1, 1, 0].sdiag[1, 1, 1, 0] = 23;
            setwalt[1, 1, 1, 0].sdiag[1, 1, 1, 1] = 23;
            setwalt[1, 1, 1, 0].sdiag[0, 1, 0, 0] = 30;
            setwalt[1, 1, 1, 0].sdiag[0, 1, 0, 1] = 30;
            setwalt[1, 1, 1, 0].sdiag[0, 1, 1, 0] = 30;
            setwalt[1, 1, 1, 0].sdiag[0, 1, 1, 1] = 30;
            setwalt[1, 1, 1, 0].sdiag[1, 0, 0, 0] = 31;
            setwalt[1, 1, 1, 0].sdiag[1, 0, 0, 1] = 31;
            setwalt[1, 1, 1, 0].sdiag[1, 0, 1, 0] = 31;
            setwalt[1, 1, 1, 0].sdiag[1, 0, 1, 1] = 31;
            setwalt[1, 1, 1, 0].sdiag[0, 0, 0, 0] = 12;
            setwalt[1, 1, 1, 0].sdiag[0, 0, 0, 1] = 12;
            setwalt[1, 1, 1, 0].sdiag[0, 0, 1, 0] = 12;
            setwalt[1, 1, 1, 0].sdiag[0, 0, 1, 1] = 12;


            // Up, left and down filled, right empty: only the upper-left and lower-left diagonals
            // matter. Both give 21, upper-left alone 24, lower-left alone 25, neither 13.
            setwalt[1, 1, 0, 1] = new diagwalt() { swall = 13, sdiag = new int[2, 2, 2, 2] }; //NOT N, NOT W,NOT S,NOT E
            setwalt[1, 1, 0, 1].sdiag[1, 1, 1, 1] = 21;
            setwalt[1, 1, 0, 1].sdiag[1, 0, 1, 1] = 21;
            setwalt[1, 1, 0, 1].sdiag[1, 1, 1, 0] = 21;
            setwalt[1, 1, 0, 1].sdiag[1, 0, 1, 0] = 21;
            setwalt[1, 1, 0, 1].sdiag[1, 1, 0, 1] = 24;
            setwalt[1, 1, 0, 1].sdiag[1, 0, 0, 1] = 24;
            setwalt[1, 1, 0, 1].sdiag[1, 1, 0, 0] = 24;
            setwalt[1, 1, 0, 1].sdiag[1, 0, 0, 0] = 24;
            setwalt[1, 1, 0, 1].sdiag[0, 1, 1, 1] = 25;
            setwalt[1, 1, 0, 1].sdiag[0, 0, 1, 1] = 25;
            setwalt[1, 1, 0, 1].sdiag[0, 1, 1, 0] = 25;
            setwalt[1, 1, 0, 1].sdiag[0, 0, 1, 0] = 25;
            setwalt[1, 1, 0, 1].sdiag[0, 1, 0, 1] = 13;
            setwalt[1, 1, 0, 1].sdiag[0, 0, 0, 1] = 13;
            setwalt[1, 1, 0, 1].sdiag[0, 1, 0, 0] = 13;
            setwalt[1, 1, 0, 1].sdiag[0, 0, 0, 0] = 13;


            // Up, right and down filled, left empty: only the upper-right and lower-right
            // diagonals matter. Both give 20, upper-right alone 26, lower-right alone 27, neither
            // 14.
            setwalt[1, 0, 1, 1] = new diagwalt() { swall = 14, sdiag = new int[2, 2, 2, 2] }; //NOT N, NOT W,NOT S,NOT E
            setwalt[1, 0, 1, 1].sdiag[1, 1, 1, 1] = 20;
            setwalt[1, 0, 1, 1].sdiag[0, 1, 1, 1] = 20;
            setwalt[1, 0, 1, 1].sdiag[1, 1, 0, 1] = 20;
            setwalt[1, 0, 1, 1].sdiag[0, 1, 0, 1] = 20;
            setwalt[1, 0, 1, 1].sdiag[1, 0, 1, 1] = 27;
            setwalt[1, 0, 1, 1].sdiag[0, 0, 1, 1] = 27;
            setwalt[1, 0, 1, 1].sdiag[1, 0, 0, 1] = 27;
            setwalt[1, 0, 1, 1].sdiag[0, 0, 0, 1] = 27;
            setwalt[1, 0, 1, 1].sdiag[1, 1, 1, 0] = 26;
            setwalt[1, 0, 1, 1].sdiag[0, 1, 1, 0] = 26;
            setwalt[1, 0, 1, 1].sdiag[1, 1, 0, 0] = 26;
            setwalt[1, 0, 1, 1].sdiag[0, 1, 0, 0] = 26;
            setwalt[1, 0, 1, 1].sdiag[1, 0, 1, 0] = 14;
            setwalt[1, 0, 1, 1].sdiag[0, 0, 1, 0] = 14;
            setwalt[1, 0, 1, 1].sdiag[1, 0, 0, 0] = 14;
            setwalt[1, 0, 1, 1].sdiag[0, 0, 0, 0] = 14;


            //WE walls--------------------------------------------------			
            //	010 011 010  010
            //	011 000 011  010
            //	010 011 010  010
            //	010 010 010  010	walls on west and north side

            setwalt[1, 1, 1, 1] = new diagwalt() { swall = 15, sdiag = new int[2, 2, 2, 2] };//NOT N, NOT W,NOT S,NOT E
            // All four sides filled: every diagonal combination has its own value, from 15 with no
            // diagonal to 46 with all four. Example: only the lower-right diagonal,
            // sdiag[0,0,0,1], gives 40, so GetTileValue returns 41.
            setwalt[1, 1, 1, 1].sdiag[0, 0, 0, 0] = 15;
            setwalt[1, 1, 1, 1].sdiag[0, 0, 0, 1] = 40;
            setwalt[1, 1, 1, 1].sdiag[0, 0, 1, 0] = 43;
            setwalt[1, 1, 1, 1].sdiag[0, 1, 0, 0] = 41;
            setwalt[1, 1, 1, 1].sdiag[1, 0, 0, 0] = 42;
            setwalt[1, 1, 1, 1].sdiag[0, 0, 1, 1] = 33;
            setwalt[1, 1, 1, 1].sdiag[1, 1, 0, 0] = 32;
            setwalt[1, 1, 1, 1].sdiag[1, 0, 1, 0] = 35;
            setwalt[1, 1, 1, 1].sdiag[0, 1, 0, 1] = 34;
            setwalt[1, 1, 1, 1].sdiag[1, 0, 0, 1] = 45;
            setwalt[1, 1, 1, 1].sdiag[0, 1, 1, 0] = 44;
            setwalt[1, 1, 1, 1].sdiag[1, 1, 1, 0] = 38;
            setwalt[1, 1, 1, 1].sdiag[1, 1, 0, 1] = 36;
            setwalt[1, 1, 1, 1].sdiag[1, 0, 1, 1] = 39;
            setwalt[1, 1, 1, 1].sdiag[0, 1, 1, 1] = 37;
            setwalt[1, 1, 1, 1].sdiag[1, 1, 1, 1] = 46;
        }

        /// <summary>
        /// Stores the level data, zeroes the totals and rebuilds every cell; the totals are
        /// complete only once DrawMap returns. LoadContent has to have run first or generic tiles
        /// come back null.
        /// </summary>
        public void Load(LevelLibrary.Level level,LevelLibrary.LevelKeys keys,LevelLibrary.LevelColour tileColour)
        {
            _level = level;
            _keys = keys;
            _colour = tileColour;
            totalStars = 0;
            totalGold = 0;
            totalBoss = 0;
            // DrawMap reads _level, _keys and _colour, so the three assignments above have to come
            // first.
            DrawMap();
        }

        /// <summary>
        /// Loads the Blank texture from the given folder and points all 180 _tiles slots at one new
        /// Standard-shader material, replacing any array and material from an earlier call.
        /// </summary>
        public void LoadContent(string path)
        {
            _tiles = new Material[180];
	        ContentManager contentManager = new ContentManager(null, string.Empty);
            Texture2D tex = contentManager.Load(path + "/Blank");

            _mat = new Material(Shader.Find("Standard"));

            // Slot 0 and every slot assigned by the loop below refer to this same material, so the
            // Blank texture set here shows on all of them and changing one slot's material changes
            // them all.
            _tiles[0] = _mat;
            _tiles[0].mainTexture = tex;

            // i runs 0 to 178 and writes slot i+1, so slots 1 to 179 are filled; every branch
            // assigns the same shared material.
            for (int i = 0; i < 179; i++)
            {
                if (i == 68 )
                {
                    _tiles[i + 1] = _mat;
                }
                else if (i == 69)
                {
                    _tiles[i + 1] = _mat;
                }
                else if (i >= 52 && i <= 53)
                {
                    _tiles[i + 1] = _mat;
                }
                else if (i >= 54 && i <= 57)
                {
                    _tiles[i + 1] = _mat;
                }
                else if (i >= 74 && i <= 75)
                {
                    _tiles[i + 1] = _mat;
                }
                else
                {
                    _tiles[i + 1] = _mat;
                }
            }
        }

        /// <summary>
        /// Visits each of the 90×90 cells once, draws it and stores the resulting MapTile under its
        /// key.
        /// </summary>
        private void DrawMap()
        {
            int startY = 0;
            int startX = 0;
            int endX = 90;
            int endY = 90;

            // The outer index is passed as y and the inner as x, so cells are drawn row by row.
            for (int i = startX; i < endX; i++)
            {
                for (int j = startY; j < endY; j++)
                {
                    if (j < 0 || i < 0 || j > 90 ||  i > 90)
                    {
                        DrawMapItem(j, i);
                    }
                    else
                    {
                        // DrawTile may already have stored a tile for this cell through SetTile;
                        // this replaces that entry with whatever DrawMapItem returned, null
                        // included.
                        SetTile(j, i, DrawMapItem(j, i));
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the drawing route for one cell from its converted value and floor height,
        /// updating the totals on the way. The first matching test wins, so the order of the checks
        /// below is the routing rule.
        /// </summary>
        private MapTile DrawMapItem(int x, int y)
        {
            int tile = _level.GetConvertedValue(x, y);
            int floorHeight = _level.GetFloorValue(x, y);

            // Values 44 and 4 match Star and Gold in tileType; both 49 (Boss) and 46 (Ghost) add
            // to totalBoss below.
            if (tile == 44)
            {
                totalStars++;
            }

            if (tile == 4)
            {
                totalGold++;
            }

            if (tile == 49)
            {
                 totalBoss++;
            }

            if (tile == 46)
            {
                totalBoss++;
            }

            // Value 33 on floor 1 is drawn by DrawWater, which picks a shape from neighbouring 33
            // cells; value 33 on other floors falls through to the later tests.
            if (tile == 33 && floorHeight == 1)
            {
                
                return DrawWater(x, y);
            }

            if (tile == 1 && floorHeight == 1)
            {
                return DrawFloor(x, y);
            }

            // These values (bridges 6 and 7, 30 to 32, force field 25, tree 45) take the
            // ground-floor route at any height, so they get a GetTileValue index even on upper
            // floors.
            if ( tile == 6 || tile == 7 || tile == 30 || tile == 31 || tile == 32 || tile == 25 || tile == 45)
            {
                return DrawFloor(x, y);
            }

            // Any other floor-1 cell, and every platform (42) at any height, also goes to
            // DrawFloor; GetTileValue returns 42 unchanged for platforms.
            if (floorHeight == 1 || tile == 42)
            {
                return DrawFloor(x, y);
            }

            // Floor-2 cells use the upper-floor autotile, which starts from GetConvertedValue2
            // instead of a base of 1.
            if(floorHeight == 2)
            {
                return DrawFloor2(x, y);
            }
            // Remaining cells pass their raw value as the index; value 0 produces an empty
            // placeholder tile in DrawTile.
            if (tile != 0)
            {
                return DrawTile(x, y, tile);
            }

            return DrawTile(x, y, tile);
        }

        /// <summary>
        /// Ground-floor route: the neighbour-mask index from GetTileValue becomes DrawTile's index,
        /// while DrawTile still checks the cell's own value for special tiles.
        /// </summary>
        private MapTile DrawFloor(int x, int y)
        {
            int wallDraw = GetTileValue(x, y);
         
            return DrawTile(x, y, wallDraw);
        }

        /// <summary>
        /// Upper-floor counterpart of GetTileValue that also draws. It uses GetConvertedValue2 as
        /// the base and GetConvertedValue4 for neighbours, and counts a neighbour as filled only
        /// when its value is exactly 1 after Convert or when it is stairs (5). Example: up and left
        /// filled, right and down not, upper-left diagonal filled gives base + 6 + 11.
        /// </summary>
        private MapTile DrawFloor2(int x, int y)
        {
	        int wu, wd, wr, wl;

	        int wallDraw = _level.GetConvertedValue2(x, y);

            // Platforms skip the mask and draw with the base value directly.
            if (_level.GetConvertedValue(x, y) == 42)
            {
                return DrawTile(x, y, wallDraw);
            }

            // Sides beyond the grid count as empty.
            if (y + 1 < 90)
            {
                wd = _level.GetConvertedValue4(x, y + 1);
            }
            else
            {
                wd = 0;
            }

            // A stairs neighbour counts as filled, so the upper floor's edge pieces treat stairs
            // like raised floor.
            if (y + 1 < 90 && _level.GetConvertedValue(x, y + 1) == 5)
            {
                wd = 1;
            }

            if (x + 1 < 90)
            {
                wr = _level.GetConvertedValue4(x + 1, y);
            }
            else
            {
                wr = 0;
            }

            if (x + 1 < 90 && _level.GetConvertedValue(x + 1, y) == 5)
            {
                wr = 1;
            }

            if (y - 1 > -1)
            {
                wu = _level.GetConvertedValue4(x, y - 1);
            }
            else
            {
                wu = 0;
            }

            if (y - 1 > -1 && _level.GetConvertedValue(x, y - 1) == 5)
            {
                wu = 1;
            }

            if (x - 1 > -1)
            {
                wl = _level.GetConvertedValue4(x - 1, y);
            }
            else
            {
                wl = 0;
            }
           
            if (x - 1 > -1 && _level.GetConvertedValue(x - 1, y) == 5)
            {
                wl = 1;
            }

            int wul, wur, wdl, wdr;

            if (y + 1 < 90 || x - 1 > -1)
            {
                wdl = _level.GetConvertedValue4(x - 1, y + 1);
            }
            else
            {
                wdl = 0;
            }

            if (y + 1 < 90 || x + 1 < 90)
            {
                wdr = _level.GetConvertedValue4(x + 1, y + 1);
            }
            else
            {
                wdr = 0;
            }
            if (y - 16 > -1 || x - 1 > -1)
            {
                wul = _level.GetConvertedValue4(x - 1, y - 1);
            }
            else
            {
                wul = 0;
            }

            if (y - 1 > -1 || x + 1 < 90)
            {
                wur = _level.GetConvertedValue4(x + 1, y - 1);
            }
            else
            {
                wur = 0;
            }

            // Convert maps platform 42 to 1 and force field 25 to 0, so platforms count as filled
            // and force fields as empty.
            wu = Convert(wu);
            wd = Convert(wd);
            wl = Convert(wl);
            wr = Convert(wr);
            wul = Convert(wul);
            wur = Convert(wur);
            wdl = Convert(wdl);
            wdr = Convert(wdr);

            // After Convert, any value other than exactly 1 becomes 0; in GetTileValue, by
            // contrast, any nonzero value counts.
            if (wu == 1)
            {
                wu = 1;
            }
            else
            {
                wu = 0;
            }

            if (wd == 1)
            {
                wd = 1;
            }
            else
            {
                wd = 0;
            }

            if (wl == 1)
            {
                wl = 1;
            }
            else
            {
                wl = 0;
            }

            if (wr == 1)
            {
                wr = 1;
            }
            else
            {
                wr = 0;
            }

            if (wul == 1)
            {
                wul = 1;
            }
            else
            {
                wul = 0;
            }

            if (wur == 1)
            {
                wur = 1;
            }
            else
            {
                wur = 0;
            }

            if (wdl == 1)
            {
                wdl = 1;
            }
            else
            {
                wdl = 0;
            }

            if (wdr == 1)
            {
                wdr = 1;
            }
            else
            {
                wdr = 0;
            }
            
            // Two or fewer filled sides use swall directly; for example only up filled looks up
            // setwalt[1,0,0,0].swall, which is 3, giving base + 3.
            int tileDraw = wallDraw + setwalt[wu, wl, wr, wd].swall;

            // Three or four filled sides switch to the diagonal table, whose value replaces swall
            // rather than adding to it.
            if (wu + wd + wl + wr > 2)
            {
                tileDraw = wallDraw + setwalt[wu, wl, wr, wd].sdiag[wul, wur, wdl, wdr];
            }
	        // For the four two-side corner masks a filled diagonal between the two sides adds 11:
	        // swall 5 (up and right) with upper-right, 6 (up and left) with upper-left, 7 (right
	        // and down) with lower-right, 8 (left and down) with lower-left. These never meet the
	        // sdiag case, which needs three sides.
	        if (setwalt[wu, wl, wr, wd].swall == 5)
	        {
		        if (wur == 1)
		        {
			        tileDraw = wallDraw + setwalt[wu, wl, wr, wd].swall + 11;
		        }
	        }
	        if (setwalt[wu, wl, wr, wd].swall == 6)
	        {
		        if (wul == 1)
		        {
			        tileDraw = wallDraw + setwalt[wu, wl, wr, wd].swall + 11;
		        }
	        }
	        if (setwalt[wu, wl, wr, wd].swall == 7)
	        {
		        if (wdr == 1)
		        {
			        tileDraw = wallDraw+setwalt[wu, wl, wr, wd].swall + 11;
		        }
	        }
		
	        if (setwalt[wu, wl, wr, wd].swall == 8)
	        {
		        if (wdl == 1)
		        {
			        tileDraw = wallDraw + setwalt[wu, wl, wr, wd].swall +11;
		        }
	        }
           
            return DrawTile(x, y, tileDraw);
        }

        /// <summary>
        /// Returns a Y rotation in degrees for the first side, tested up, right, down, left, whose
        /// floor height differs from the cell's own, or 0 when all four match. Off-grid sides read
        /// -1 and so count as different. Example: up matches, right is lower, gives 90.
        /// </summary>
        private int getRotate( int x, int y)
        {
	        int wu, wd, wr, wl;
            int wallDraw = _level.GetFloorValue(x, y);

            if (y + 1 < 90)
            {
                wd = _level.GetFloorValue(x, y + 1);
            }
            else
			{
				wd = -1;
			}
			if (x + 1 < 90)
			{
	            wr = _level.GetFloorValue(x + 1, y);
			}
			else
			{
				wr = -1;
			}
			
            if (y - 1 > -1)
            {
                wu = _level.GetFloorValue(x, y - 1);
            }
            else
			{
				wu=-1;
			}
			
            if (x - 1 > -1)
            {
                wl = _level.GetFloorValue(x - 1, y);
            }
            else
			{
				wl = -1;
			}
	        if (wu != wallDraw)
	        {
			   return 0;
	        }
	        if (wr != wallDraw)
	        {
		        return 90;
	        }
	        if (wd != wallDraw)
	        {
		        return 180;
	        }
	        if (wl != wallDraw)
	        {
		        return 270 ;
	        }		
	        return 0;
        }

        /// <summary>
        /// Same test as getRotate but against a fixed height of 2 instead of the cell's own floor
        /// value; DrawTile uses it for platforms not on floor 2.
        /// </summary>
        private int getRotate5(int x, int y)
        {
            int wu, wd, wr, wl;
            int wallDraw = 2;

            if (y + 1 < 90)
            {
                wd = _level.GetFloorValue(x, y + 1);
            }
            else
            {
                wd = -1;
            }
            if (x + 1 < 90)
            {
                wr = _level.GetFloorValue(x + 1, y);
            }
            else
            {
                wr = -1;
            }

            if (y - 1 > -1)
            {
                wu = _level.GetFloorValue(x, y - 1);
            }
            else
            {
                wu = -1;
            }

            if (x - 1 > -1)
            {
                wl = _level.GetFloorValue(x - 1, y);
            }
            else
            {
                wl = -1;
            }
            if (wu != wallDraw)
            {
                return 0;
            }
            if (wr != wallDraw)
            {
                return 90;
            }
            if (wd != wallDraw)
            {
                return 180;
            }
            if (wl != wallDraw)
            {
                return 270;
            }
            return 0;
        }

        /// <summary>
        /// Points toward the higher of two opposite neighbours by GetFloorValue2: up wins if higher
        /// than down and nonzero, then right over left, then down over up, then left over right;
        /// equal or zero pairs fall through to 0. Off-grid sides read -1. DrawTile turns stairs
        /// with it, e.g. up 2 and down 1 gives 0.
        /// </summary>
        private int getRotate2(int x, int y)
        {
	        int wu, wd, wr, wl;
            int wallDraw =_level.GetFloorValue2(x, y);

            if (y + 1 < 90)
            {
                wd = _level.GetFloorValue2(x, y + 1);
            }
            else
			{
				wd = -1;
			}
			if (x + 1 < 90)
			{
	            wr = _level.GetFloorValue2(x + 1, y);
			}
			else
			{
				wr = -1;
			}
			
            if (y - 1 > -1)
            {
                wu = _level.GetFloorValue2(x, y - 1);
            }
            else
			{
				wu=-1;
			}
			
            if (x - 1 > -1)
            {
                wl = _level.GetFloorValue2(x - 1, y);
            }
            else
			{
				wl = -1;
			}
	        if (wu > wd && wu !=0)
	        {
			   return 0;
	        }
	        if (wr > wl && wr !=0)
	        {
		        return 90;
	        }
	        if (wd > wu && wd !=0)
	        {
		        return 180;
	        }
	        if (wl > wr && wl !=0)
	        {
		        return 270 ;
	        }		
	        return 0;
        }

        /// <summary>
        /// Returns the rotation of the first side, tested up, right, down, left, whose floor height
        /// equals the cell's own, or 0 if none does; DrawTile applies it to doors about the Z axis.
        /// </summary>
        private int getRotate3(int x, int y)
        {
	        
	        int wu, wd, wr, wl;
            int wallDraw = _level.GetFloorValue(x, y);

            if (y + 1 < 90)
            {
                wd = _level.GetFloorValue(x, y + 1);
            }
            else
			{
				wd = -1;
			}
			if (x + 1 < 90)
			{
	            wr = _level.GetFloorValue(x + 1, y);
			}
			else
			{
				wr = -1;
			}
			
            if (y - 1 > -1)
            {
                wu = _level.GetFloorValue(x, y - 1);
            }
            else
			{
				wu=-1;
			}
			
            if (x - 1 > -1)
            {
                wl = _level.GetFloorValue(x - 1, y);
            }
            else
			{
				wl = -1;
			}
	        if (wu == wallDraw)
	        {
			   return 0;
	        }
	        if (wr == wallDraw)
	        {
		        return 90;
	        }
	        if (wd == wallDraw)
	        {
		        return 180;
	        }
	        if (wl == wallDraw)
	        {
		        return 270 ;
	        }		
	        return 0;
			
          }

        /// <summary>
        /// Applied to neighbour values before they become 0/1 flags: platforms (42) are treated as
        /// 1 and force fields (25) as 0; all other values pass through.
        /// </summary>
        private int Convert(int value)
        {
            if (value == 42)
            {
                return 1;
            }
            if (value == 25)
            {
                return 0;
            }
            return value;
        }

        /// <summary>
        /// Picks one of eleven water shapes from which orthogonal neighbours are also value 33,
        /// then draws it through DrawTile, where a floor-1 water cell uses the shape number in its
        /// prefab name. Off-grid sides count as not water.
        /// </summary>
        private MapTile DrawWater(int x, int y)
        {
            int wu, wd, wr, wl;
            int wallDraw = _level.GetConvertedValue(x, y);

            if (y + 1 < 90)
            {
                wd = _level.GetConvertedValue(x, y + 1);
            }
            else
            {
                wd = 0;
            }

            if (x + 1 < 90)
            {
                wr = _level.GetConvertedValue(x + 1, y);
            }
            else
            {
                wr = 0;
            }

            if (y - 1 > -1)
            {
                wu = _level.GetConvertedValue(x, y - 1);
            }
            else
            {
                wu = 0;
            }

            if (x - 1 > -1)
            {
                wl = _level.GetConvertedValue(x - 1, y);
            }
            else
            {
                wl = 0;
            }

            if (wu == 33)
            {
                wu = 1;
            }
            else
            {
                wu = 0;
            }

            if (wd == 33)
            {
                wd = 1;
            }
            else
            {
                wd = 0;
            }

            if (wl == 33)
            {
                wl = 1;
            }
            else
            {
                wl = 0;
            }

            if (wr == 33)
            {
                wr = 1;
            }
            else
            {
                wr = 0;
            }

            // 59 is both the up-and-down shape and the fallback, so any cell with three or four
            // water neighbours also gets 59. Example: water up, left and right matches none of the
            // tests below and keeps 59.
            int wwallDraw = 59;
            if (wu == 1 && wd == 1 && wl == 0 && wr == 0)
            {
                wwallDraw = 59;
            }
            if (wu == 0 && wd == 0 && wl == 1 && wr == 1)
            {
                wwallDraw = 62;
            }
            if (wu == 0 && wd == 1 && wl == 0 && wr == 1)
            {
                wwallDraw = 63;
            }
            if (wu == 0 && wd == 1 && wl == 1 && wr == 0)
            {
                wwallDraw = 64;
            }
            if (wu == 1 && wd == 0 && wl == 0 && wr == 1)
            {
                wwallDraw = 65;
            }
            if (wu == 1 && wd == 0 && wl == 1 && wr == 0)
            {
                wwallDraw = 66;
            }
            if (wu == 1 && wd == 0 && wl == 0 && wr == 0)
            {
                wwallDraw = 80;
            }
            if (wu == 0 && wd == 0 && wl == 0 && wr == 1)
            {
                wwallDraw = 81;
            }
            if (wu == 0 && wd == 1 && wl == 0 && wr == 0)
            {
                wwallDraw = 82;
            }
            if (wu == 0 && wd == 0 && wl == 1 && wr == 0)
            {
                wwallDraw = 83;
            }

            // An isolated water cell with no water neighbours gets 84.
            if (wu == 0 && wd == 0 && wl == 0 && wr == 0)
            {
                wwallDraw = 84;
            }

            return DrawTile(x, y, wwallDraw);
          }

		/// <summary>
		/// Stores tile under the cell's key, removing any earlier entry first because Hashtable.Add
		/// throws on a duplicate key.
		/// </summary>
		private void SetTile(int x, int y, MapTile tile)
		{
			string id = getKey(x, y);			

			MapTile oldTile = GetTile(x, y);

			if (oldTile == null)
			{
				_go.Add(id, tile);

			}
			else
			{
				_go.Remove(id);
				
				_go.Add(id, tile);
			}
		}
		
		/// <summary>
		/// Builds the key as x, the letter x, then y, e.g. (3, 12) gives "3x12"; the separator
		/// keeps distinct cells from sharing a key.
		/// </summary>
		private string getKey(int x, int y)
		{
			return string.Format( "{0}x{1}", x, y);
		}
		/// <summary>
		/// Returns the stored MapTile, or null when the cell was never set.
		/// </summary>
		public MapTile GetTile(int x, int y)
		{
			string key = getKey(x, y);
            if (_go.ContainsKey(key))
			{
                return (MapTile)_go[key];
            }

			return null;
		}


        /// <summary>
        /// Turns one cell into scene objects and returns its MapTile. wallDraw is the autotile or
        /// shape index from the caller, but special tiles are chosen by re-reading the cell's
        /// converted value. Checks run in order: colour override, empty index, named special tiles,
        /// then the generic material path, which needs LoadContent to have filled _tiles.
        /// </summary>
        private MapTile DrawTile(int tileX, int tileY,int wallDraw)
        {
            string name = string.Empty;
            float goHeight = 0f;
            Color mapColour = _colour.GetValue(tileX, tileY);

            // Dark green cells, and green cells with index 0, become flat green floor at 0.55
            // whatever their tile value.
            if (mapColour == DarkGreen || (mapColour == Color.green && wallDraw == 0))
            {
                mapColour = Color.green;
                name = "flat";
                goHeight = 0.55f;

                return GameScreen.CreateTile(tileX, tileY, mapColour, null, null, name, goHeight, "floor", false);
            }

            // Index 0 reaches this point from DrawMapItem when the cell's value is 0 and its floor
            // height is neither 1 nor 2; GetTileValue never returns 0 since it adds to a base of
            // 1. The cell gets an empty white MapTile so later GetTile calls find one.
            if (wallDraw == 0)
            {             

		        if (GetTile(tileX,tileY)==null)
		        {
                    SetTile(tileX, tileY, new MapTile(null, null, tileX, tileY, Color.white, null, false));

			        return GetTile(tileX,tileY);	
		        }
		        else
		        {
                    // Reusing an existing entry: its scene object is destroyed and cleared,
                    // leaving an empty tile in place.
                    if (GetTile(tileX, tileY).go!=null)
                    {
                   
                    GameObject.DestroyImmediate(GetTile(tileX, tileY).go);

                    GetTile(tileX, tileY).go = null;
                    }
   
			        return GetTile(tileX,tileY);
		        }
            }

            Material mat = null;
           
            int tile = _level.GetConvertedValue(tileX, tileY);
            // Stairs: a "lower" prefab at 0.88 and the Stairs prefab at 0.55, turned about Y
            // toward the higher neighbour found by getRotate2.
            if (tile == 5)
            {
                 name = "Stairs";
                 goHeight = 0.55f;
                 MapTile sttile = Create2PrefabsSameLevel("lower", "Stairs", tileX, tileY,0.88f, 0.55f);
                 int rotatestairs = getRotate2(tileX, tileY);
               
                 sttile.go.transform.Rotate(new Vector3(0, rotatestairs, 0));
                 return sttile;
            }
            // Force field: on upper floors a floor prefab named from the ground autotile index
            // with a ForceWall above it; on floor 1 or below a single ForceWall at 0.23.
            if    (tile==25)
            {
                int floorH = _level.GetFloorValue(tileX, tileY);
                if (floorH > 1)
                {
                    int floorHeight = GetTileValue(tileX, tileY);
                    return Create2Prefabs("floor" + floorHeight, "ForceWall", tileX, tileY);
                }
               
                name = "ForceWall";
                goHeight = 0.23f;
                return GameScreen.CreateTile(tileX, tileY, _colour.GetValue(tileX,tileY), null, null, name, goHeight, "ForceField");
            }
            

            // Values 30 to 32 each place a WallSpec prefab over a floor prefab named from
            // GetTileValue; the index passed in is not used for these.
            if (tile == 30)
            {

                int floorHeight = GetTileValue(tileX, tileY);
                return Create2PrefabsSameLevel("floor" + floorHeight, "WallSpec1", tileX, tileY);
              
            }
	        if (tile == 31)
	        {
		        int floorHeight = GetTileValue(tileX, tileY);
		        return Create2PrefabsSameLevel("floor" + floorHeight, "WallSpec2", tileX, tileY);
	        }
	        if (tile == 32)
	        {
		        int floorHeight = GetTileValue(tileX, tileY);
		        return Create2PrefabsSameLevel("floor" + floorHeight, "WallSpec3", tileX, tileY);
	        }

	
	        // Platform: a single Platform prefab at 0.55, with Unity's static flag cleared, since
	        // static marks objects that do not move.
	        if (tile == 42) //platform
            {

                int floorH = _level.GetFloorValue(tileX, tileY);
			
                goHeight = 0.55f;
                MapTile item = GameScreen.CreateTile(tileX, tileY, _colour.GetValue(tileX, tileY), null, null, "platform", goHeight,"Platform");
                item.go.isStatic = false;
               
              
                // Floor-2 platforms face the first neighbour whose height differs from their own;
                // others face the first neighbour not at height 2.
                int rotate = 0;
                 if (floorH==2)
                 {
                       rotate=getRotate(tileX, tileY);
                 }
                 else
                 {
                      rotate=getRotate5(tileX, tileY);    
                 }
                item.go.transform.Rotate(new Vector3(0,rotate,0));
                // On floor 2 both the platform model and its collider drop to local y -0.5, each
                // taking the collider's x and z.
                if (floorH==2)
                {
                   item.goPlat.transform.localPosition=new Vector3(item.goPlatColl.transform.localPosition.x,-0.5f,item.goPlatColl.transform.localPosition.z); 
                   item.goPlatColl.transform.localPosition=new Vector3(item.goPlatColl.transform.localPosition.x,-0.5f,item.goPlatColl.transform.localPosition.z); 
                
                }

                return item;
            }

			// water
			if (tile == 33  )
            {
                // Water above floor 1 is a "lower" prefab at 0.585 with a floor61 surface at 0.25;
                // on floor 1 the surface prefab is named from DrawWater's shape number, e.g.
                // "floor62", over a floor prefab named from GetTileValue.
                int floorH = _level.GetFloorValue(tileX, tileY);
                if (floorH > 1)
                {
                 //This is a pool of water with water level 1
                 int floorHeight = GetTileValue(tileX, tileY);
                 return Create2PrefabsSameLevel("lower","floor61",tileX, tileY,0.585f,0.25f);

                }
                else
                {
                    int floorHeight = GetTileValue(tileX, tileY);
                    return Create2PrefabsSameLevel("floor" + floorHeight, "floor" + wallDraw, tileX, tileY);
                }
            }


            // Bridges are built by Create2Prefabs2, whose lower floor is always coloured cyan.
            if (tile == 6)
            {
                int floorHeight = GetTileValue(tileX, tileY);

                return Create2Prefabs2("floor" + floorHeight, "bridge1", tileX, tileY);
            }

            if (tile == 7)
            {
                int floorHeight = GetTileValue(tileX, tileY);
                return Create2Prefabs2("floor" + floorHeight, "bridge2", tileX, tileY);
            }
            
            // Candle light sits over a floor prefab at the default Create2Prefabs heights, 0.23
            // for the upper and 0.55 for the lower.
            if (tile == 18)
            {
                int floorHeight = GetTileValue(tileX, tileY);
                return Create2Prefabs("floor" + floorHeight, "CandleLight", tileX, tileY);
            }

            // Value 34 draws the floor300 prefab over a floor named from GetTileValue.
            if (tile == 34)
            {
                int floorHeight = GetTileValue(tileX, tileY);
                return Create2PrefabsSameLevel("floor" + floorHeight, "floor300", tileX, tileY);

            }

	        // Value 45 draws the Tree prefab over a floor at the same height.
	        if (tile == 45)
	        {
		        int floorHeight = GetTileValue(tileX, tileY);
		        return Create2PrefabsSameLevel("floor" + floorHeight, "Tree", tileX, tileY);

	        }
	        // Values 37, 36 and 35 draw Pillar, Pillar2 and Pillar3 over a floor, each turned
	        // about Y by getRotate.
	        if (tile == 37)
	        {
		        int floorHeight = GetTileValue(tileX, tileY);
		        MapTile item= Create2PrefabsSameLevel("floor" + floorHeight, "Pillar", tileX, tileY); 
			        int rotate=getRotate(tileX,tileY);
                item.go.transform.Rotate(new Vector3(0,rotate,0));
		        return item;
	        }
	        if (tile == 36)
	        {
		        int floorHeight = GetTileValue(tileX, tileY);
		        MapTile item= Create2PrefabsSameLevel("floor" + floorHeight, "Pillar2", tileX, tileY); 
				int rotate=getRotate(tileX,tileY);
                item.go.transform.Rotate(new Vector3(0,rotate,0));
		        return item;
	        }
	        if (tile == 35)
	        {
		        int floorHeight = GetTileValue(tileX, tileY);
				 MapTile item=Create2PrefabsSameLevel("floor" + floorHeight, "Pillar3", tileX, tileY); 
				 int rotate=getRotate(tileX,tileY);
                item.go.transform.Rotate(new Vector3(0,rotate,0));
				return item;
	        }

	        if (tile == 7)
            {
                int floorHeight = GetTileValue(tileX, tileY);
                return Create2Prefabs("floor" + floorHeight, "bridge2", tileX, tileY);
            }

            // Door values 22 and 23 place NewDoor1 or NewDoor2 over a floor. Index 47 goes through
            // GetShadow, which returns 47, so the name stays "floor47". The getRotate3 rotation is
            // applied about Z, unlike the other tiles.
            if (tile == 22)
            {
                int floorHeight = GetTileValue(tileX, tileY);
                int floorHeight2 = floorHeight;
                if (floorHeight2 == 47)
                {
                    floorHeight2 = GetShadow(tileX, tileY);
                }
                MapTile item = Create2Prefabs("floor" + floorHeight2, "NewDoor1", tileX, tileY);
	            int rotate=getRotate3(tileX,tileY);
				item.go.transform.Rotate(new Vector3(0,0,rotate));
                return item;
            }

            if (tile == 23)
            {
                int floorHeight = GetTileValue(tileX, tileY);
                int floorHeight2 = floorHeight;
                if (floorHeight2 == 47)
                {
                    floorHeight2 = GetShadow(tileX, tileY);
                }
                MapTile item = Create2Prefabs("floor" + floorHeight2, "NewDoor2", tileX, tileY);
				 int rotate=getRotate3(tileX,tileY);
                item.go.transform.Rotate(new Vector3(0,0,rotate));
                return item;
            }
	        // Door value 51 places NewDoor3 with no rotation.
	        if (tile == 51)
	        {
		        int floorHeight = GetTileValue(tileX, tileY);
		
				return Create2Prefabs("floor" + floorHeight, "NewDoor3", tileX, tileY);
	        }

            // Generic path for every other value. It runs only when this index's material slot is
            // filled, that is after LoadContent; before that, DrawTile returns null for these
            // cells.
            if (_tiles[wallDraw] != null)
            {

                // go holds an optional lower floor object to attach to the final tile; prefabname
                // starts as "Map" and becomes "Wall" on upper floors.
                GameObject go = null;
                string prefabname = "Map";
                Material materialLower = null;
                Material Material2 = null;

                int floorH = _level.GetFloorValue(tileX, tileY);

                if (tile == 22)
                {
                    int floorHeight = GetTileValue(tileX, tileY);
                    int floorHeight2 = floorHeight;
                    if (floorHeight2 == 47)
                    {
                        floorHeight2 = GetShadow(tileX, tileY);
                    }
                    name = "floor" + floorHeight2;
                    goHeight = 0.55f;
                    GameScreen.CreateTile(tileX, tileY, _colour.GetValue(tileX, tileY), null, null, name, goHeight);
                    name = string.Empty;
                    prefabname = "Door1";
                    mat = null;
                    Material2 = _tiles[53];
                    materialLower = _tiles[75];

                }
                else if (tile == 23)
                {
                    int floorHeight = GetTileValue(tileX, tileY);
                    name = "floor" + floorHeight;
                    goHeight = 0.55f;
                    GameScreen.CreateTile(tileX, tileY, _colour.GetValue(tileX, tileY), null, null, name, goHeight);
                    name = string.Empty;
                    prefabname = "Door2";
                    mat = null;
                    Material2 = _tiles[54];
                    materialLower = _tiles[76];
                }
                //tree
	            else if (tile==45)
	            {
                    GameScreen.CreateTile(tileX, tileY, _colour.GetValue(tileX, tileY), prefabname, null, "tree", 0.55f);
		            mat=_tiles[wallDraw];
		            name="floor"+wallDraw;
		            goHeight = 0.55f;
	             }
                else if (floorH > 1)
                {
                    mat = null;
                    materialLower = _tiles[wallDraw];
                    prefabname = "Wall";
                    // Exit (3) uses wall material 50; other cells map their index to a wall
                    // material with GetWallNumber.
                    if (tile == 3)
                    {
                        Material2 = _tiles[50];
                    }
                    else
                    {
                        int wallNumber = GetWallNumber(wallDraw);
                        // Plain walls (48) may use the alternate material 71. % binds tighter than
                        // +, so the test is (tileX + (tileY % 3)) % 4: for tileX 4 and tileY 3
                        // that is (4 + 0) % 4 = 0, so slot 71 is used.
                        if (_tiles[71] != null && ((tileX + tileY % 3) % 4 == 0 && wallNumber == 48))
                        {
                            Material2 = _tiles[71];
                        }
                        else
                        {
                            Material2 = _tiles[wallNumber];
                        }
                    }
                    if (tile == 6 || tile == 7)
                    {
                        mat = _tiles[wallDraw];
                    }
                    if (tile == 3)
                    {
                        name = "exit";
                    }
                    else
                    {
                        // For cyan, upper colour 2 and dark yellow cells, only upper colour 2
                        // builds a lower floor, at 1.2 and named by GetLower, and keeps its object
                        // to attach later. White cells are rewritten to upper colour 3 in the
                        // shared colour grid, so later GetValue calls for this cell return the new
                        // colour.
                        if (_colour.GetValue(tileX, tileY) == Color.cyan ||
                            _colour.GetValue(tileX, tileY) == GameScreen._upperCol2 ||
                            _colour.GetValue(tileX, tileY) == GameScreen._darkyellow)
                        {
                            if (_colour.GetValue(tileX, tileY) ==
                                GameScreen._upperCol2)
                            {
                                name = GetLower(tileX, tileY); //get floor with shadows
                                goHeight = 1.2f;
                                MapTile item = GameScreen.CreateTile(tileX, tileY,
                                    _colour.GetValue(tileX, tileY), null, null, name, goHeight);
                            
                                go = item.go;
							
                            }
                            else
                            {
                                go = null;
                            }
                           
                        }
                        else if (_colour.GetValue(tileX, tileY) == Color.white)
                        {
                            _colour.SetValue(tileX, tileY, GameScreen._upperCol3);
                        }

                        name = "floor" + wallDraw;
                    }

                    // Every upper-floor cell ends at this height; the 1.2 above applies only to
                    // the lower floor already built.
                    goHeight = 0.253f;
                   
                }
                else
                {
                    // Floor 1 or below: exit at 0.55, otherwise the index's own material and a
                    // floor prefab named from the index.
                    if (tile == 3)
                    {
                        name = "exit";
                        goHeight = 0.55f;
                    }
                    else
                    {
						mat=_tiles[wallDraw];
                        int floorHeight = wallDraw;
                        if (wallDraw == 47)
                        {
                            floorHeight = GetShadow(tileX, tileY);
                        }
                        name = "floor" + floorHeight;
              

                        goHeight = 0.55f;
                    }
                }


                GameObject itemgo = null;

                // Converts the cell back to pixels and asks wgetworld, which divides by 16 again,
                // so this yields the cell's own tile type.
                tileType floorType = wgetworld(tileX*16, tileY*16);

                //create gold, key ect for map.
                if (floorType == Map.tileType.Gold || floorType == Map.tileType.Bottle1
                    || floorType == Map.tileType.Bottle2 || floorType == Map.tileType.Bottle3
                    || floorType == Map.tileType.SpiderGenerator || floorType == Map.tileType.KingSpiderGenerator
                    || floorType == Map.tileType.SkullGenerator || floorType == Map.tileType.AcidGenerator
                    || floorType == Map.tileType.LargeSkullGenerator || floorType == Map.tileType.TinySkullGenerator
                    || floorType == Map.tileType.KnightGenerator || floorType == Map.tileType.Web
                    || floorType == Map.tileType.Key1 || floorType == Map.tileType.Key2
                    || floorType == Map.tileType.Teleporter || floorType == Map.tileType.Force1
                    || floorType == Map.tileType.Force2 || floorType == Map.tileType.Force3
                    || floorType == Map.tileType.Force4 || floorType == Map.tileType.Barrel || floorType == Map.tileType.SmallBox
                    || floorType == Map.tileType.LargeBox
                    || floorType == Map.tileType.Chest || floorType == Map.tileType.Up || floorType == Map.tileType.Down
                    || floorType == Map.tileType.FireGen
                    || floorType == Map.tileType.Star
                    || floorType == Map.tileType.Ghost
                    || floorType == Map.tileType.CandleOff
                    || floorType == Map.tileType.CandleOn
                    || floorType == Map.tileType.Boss)
                {
                   
                    // Keys stand on a Plinth: the key object becomes the plinth tile's item, with
                    // the plinth placed 0.3 below the floor height (0.55 on floor 1 or below,
                    // 0.253 above), and the method returns here, skipping the tile creation below.
                    if (floorType == Map.tileType.Key1 || floorType == Map.tileType.Key2)
                    {
                     
                        int floorHeight = GetTileValue(tileX, tileY);
                        itemgo = GetItem(floorType, floorH, tileX, tileY);
			
                        if (floorH < 2)
                        {
                           goHeight = 0.55f;
                        }
                        else
                        {
                            goHeight = 0.253f;
                        }
                        MapTile item = Create2Prefabs("floor" + floorHeight, "Plinth", tileX, tileY, itemgo, goHeight - 0.3f,goHeight) ;
                        if (go != null)
                        {
                            item.SetLower2(go);
                        }
                      
                        return item;
                    }
                    else
                    {
                        // Every other listed type gets its object from GetItem, which positions it
                        // by floor height and colour.
                        itemgo = GetItem(floorType, floorH, tileX, tileY);
                    }

                }

                // With a name set, a named prefab tile is created carrying the item, and the lower
                // floor object built above, if any, is attached to it.
                if (!string.IsNullOrEmpty(name))
                {
                    MapTile item = GameScreen.CreateTile(tileX, tileY, _colour.GetValue(tileX, tileY),
                        prefabname, itemgo, name, goHeight);


                    if (go != null)
                    {
                        item.SetLower(go);
                    }
                    return item;
                }

                // Without a name the tile is built from the materials chosen above; off-grid
                // coordinates get a tile that is not stored.
                if (tileX < 0 || tileX > 90 || tileY < 0 || tileY > 90)
                {
                    return GameScreen.CreateTile(tileX, tileY, mat, Material2, materialLower,
                        _colour.GetValue(tileX, tileY), prefabname, null, null, IsEdge(wallDraw));
                }
                // On the grid: an unset cell stores a fresh tile; an entry with no scene object
                // gets a new one with the second material moved to the lower slot; an existing
                // object is updated in place with the new materials.
                if (GetTile(tileX, tileY) == null)
                {
                    SetTile(tileX, tileY,
                        GameScreen.CreateTile(tileX, tileY, mat, Material2, materialLower,
                            _colour.GetValue(tileX, tileY), prefabname, itemgo, null, IsEdge(wallDraw),IsEdgeSide(wallDraw)));

                    return GetTile(tileX, tileY);
                }
                else if (GetTile(tileX, tileY).go == null)
                {
                    SetTile(tileX, tileY,
                        GameScreen.CreateTile(tileX, tileY, mat, null, Material2, _colour.GetValue(tileX, tileY), prefabname,
                            itemgo, null, IsEdge(wallDraw)));
                    return GetTile(tileX, tileY);
                }
                else
                {
                    GameScreen.UpdateTile(GetTile(tileX, tileY), mat, Material2, _colour.GetValue(tileX, tileY), prefabname);
                    return GetTile(tileX, tileY);
                }


            }
            
            // Reached when the index's material slot is null.
            return null;
        }

        /// <summary>
        /// Maps a ground autotile index to a wall material slot: 1 and 4 to 74; 3, 6 and 17 to 72;
        /// 5, 7 and 18 to 73; anything else to 48.
        /// </summary>
        private int GetWallNumber(int wall)
        {
            switch (wall)
            {
                case 1:
                case 4:
                    return 74;
                case 3:
                case 6:
                case 17: 
                    return 72;
                case 5:
                case 7:
                case 18:
                    return 73;
                default:
                    return 48;
                    
            }
        }
        /// <summary>
        /// Returns the tile type at pixel position (px, py), 16 pixels per cell; zero or negative
        /// coordinates clamp to cell 0, e.g. px 35 gives cell 2 and px -5 gives cell 0. With no
        /// level loaded it returns Empty.
        /// </summary>
        public  tileType wgetworld(int px, int py)
        {
            int tileX = 0,tileY=0;

              if (px > 0) 
              {
                tileX = px / 16;
              }

                if (py > 0) 
                {
                tileY = py / 16;
                }


		          if (_level == null)
		          {
			          return tileType.Empty;
		          }


               return (tileType)_level.GetConvertedValue(tileX, tileY);
          }
        
        /// <summary>
        /// Creates the scene object for a pickup or generator and places it. The cell's colour
        /// picks a prefab subfolder, later tests overriding earlier ones, and LoadPrefab falls back
        /// to the shared Prefabs folder when the subfolder has no such prefab.
        /// </summary>
        public  GameObject GetItem(tileType tile,int floorHeight, int x, int y)
        {
            GameObject dropObject = null;
            Color colour = _colour.GetValue(x, y);
            string subFolder = string.Empty;

            if (colour == Color.green)
            {
                subFolder = "green";
               
            }
            if (colour == Color.grey)
            {
                subFolder = "gray";
               
            }

            if (colour == Color.magenta)
            {
                subFolder = "magenta";
             
            }

            if (colour == Color.yellow)
            {
                subFolder = "yellow";
              
            }
            if (colour == Color.red)
            {
                subFolder = "red";
              
            }
			            if (colour == GameScreen._darkred)
            {
                subFolder = "darkred";
              
            }
			    if (colour == GameScreen._darkyellow)
            {
                subFolder = "darkyellow";
              
            }
            if (colour == Color.blue)
            {
                subFolder = "blue";
               
            }

            // Upper colour 2 passes both this test and the next, so it ends with "wall", as does
            // upper colour 1; cyan alone gives "cyan".
            if (colour == Color.cyan || colour ==GameScreen._upperCol2)
            {
                subFolder = "cyan";
                
            }
            
            if (colour == GameScreen._upperCol || colour ==GameScreen._upperCol2)
            {
                subFolder = "wall";
              
            }

            // Several types share a prefab: acid and large skull generators use AcidGen, both
            // spider kinds use SpiderGen, and skull, tiny skull, fire and ghost all use skull_gen.
            // Objects made through CreateItem get a name with the cell coordinates; those
            // instantiated directly keep Unity's default clone name.
            switch(tile)
                    {
                        case tileType.Star:
                        {
                            dropObject = CreateItem(subFolder, "Star", "Star", x, y);
                            break;
                        }						
						case tileType.Gold:
                        {
                            dropObject = CreateItem(subFolder, "gold_coins", "Coin", x, y);
                            break;
                        }
                        case tileType.Bottle1:
                        {
                            dropObject = CreateItem(subFolder, "Bottle1", "Bottle",  x, y) ;
                            break;
                        }
                        case tileType.Bottle2:
                        {
                            dropObject = CreateItem(subFolder, "Bottle2", "Bottle", x, y);
                            break;
                        }
                        case tileType.Bottle3:
                        {
                            dropObject = CreateItem(subFolder, "Bottle3", "Bottle", x, y);
                            break;
                        }
                        case tileType.AcidGenerator:
                        case tileType.LargeSkullGenerator:
                        {
                            UnityEngine.Object prefab = LoadPrefab(subFolder, "AcidGen");
                            GameObject largeSkullGen = (GameObject) MonoBehaviour.Instantiate(prefab);

                            largeSkullGen.transform.parent = MapLoad.gMapState._gameScreen._World.transform;
                            dropObject = largeSkullGen;
                            break;
                        }
                        case tileType.SpiderGenerator:
                        case tileType.KingSpiderGenerator:
                        {
                            UnityEngine.Object prefab = LoadPrefab(subFolder, "SpiderGen");
                            GameObject spiderGen = (GameObject) MonoBehaviour.Instantiate(prefab);

                            spiderGen.transform.parent = MapLoad.gMapState._gameScreen._World.transform;
                            dropObject = spiderGen;
                            break;
                        }
                        case tileType.KnightGenerator:
                        {
                            dropObject = CreateItem(subFolder, "knight_gen", "KnightGen", x, y);

                            break;
                        }
                        case tileType.SkullGenerator:
                        case tileType.TinySkullGenerator:
                        case tileType.FireGen:
                        case tileType.Ghost: 
                        {
                            dropObject = CreateItem(subFolder, "skull_gen", "SkullGen", x, y);
                            break;
                        }
                        case tileType.Web:
                        {
                            dropObject = CreateItem(subFolder, "Web", "Web", x, y);
                            break;
                        }

                        case tileType.Key1:
                        {
                            //create gold key
                            dropObject = CreateItem(subFolder, "key_gold", "Key", x, y);
                            break;
                        }
                        case tileType.Key2:
                        {
                            dropObject = CreateItem(subFolder, "key_silver", "Key", x, y);
                            break;

                        }
			            case tileType.Teleporter:
                        {
                            UnityEngine.Object prefab = LoadPrefab(subFolder, "Teleport");
                            GameObject teleport = (GameObject) MonoBehaviour.Instantiate(prefab);

                            teleport.transform.parent = MapLoad.gMapState._gameScreen._World.transform;
                            dropObject = teleport;
                            break;

                        }
			
						case tileType.Force1:
						{
                            UnityEngine.Object prefab = LoadPrefab(subFolder, "Force1");
                            GameObject force = (GameObject) MonoBehaviour.Instantiate(prefab);

                            force.transform.parent = MapLoad.gMapState._gameScreen._World.transform;
                            dropObject = force;
                            break;
						}
						case tileType.Force2:
						{
                            UnityEngine.Object prefab = LoadPrefab(subFolder, "Force2");
                            GameObject force = (GameObject) MonoBehaviour.Instantiate(prefab);

                            force.transform.parent = MapLoad.gMapState._gameScreen._World.transform;
                            dropObject = force;
                            break;
						}
						case tileType.Force3:
						{
                            UnityEngine.Object prefab = LoadPrefab(subFolder, "Force3");
                            GameObject force = (GameObject) MonoBehaviour.Instantiate(prefab);

                            force.transform.parent = MapLoad.gMapState._gameScreen._World.transform;
                            dropObject = force;
                            break;
						}
						case tileType.Force4:
						{
                            UnityEngine.Object prefab = LoadPrefab(subFolder, "Force4");
                            GameObject force = (GameObject) MonoBehaviour.Instantiate(prefab);

                            force.transform.parent = MapLoad.gMapState._gameScreen._World.transform;
                            dropObject = force;
                            break;
						}
		

		                // Up and Down markers are tinted grey when GetPlatformFloorValue reports 2
		                // for their cell, white otherwise; reading rend.material gives each
		                // renderer its own material instance, so the tint does not spread to other
		                // objects.
		                case tileType.Up:
                        { 
                            dropObject = CreateItem(subFolder, "Up", "Up", x, y);

                            Color newColor = Color.white;

                            if (GetPlatformFloorValue(x, y) == 2)
                            {
                                newColor = Color.gray;
                            }
                            Renderer[] _rend = dropObject.GetComponentsInChildren<Renderer>();

                            foreach (Renderer rend in _rend)
                            {
                              rend.material.color = newColor;
                            }
                        
                            break;
                        }
                        case tileType.Down:
                        {
                            dropObject = CreateItem(subFolder, "Down", "Down", x, y);
                            
                            Color newColor = Color.white;

                            if (GetPlatformFloorValue(x, y) == 2)
                            {
                                newColor = Color.gray;
                            }
                            Renderer[] _rend = dropObject.GetComponentsInChildren<Renderer>();

                            foreach (Renderer rend in _rend)
                            {
                                rend.material.color = newColor;
                            }

                            break;
                        }

                        // Other types log a message and leave dropObject null.
                        default:
                            Console.WriteLine("Other number");
                            break;
                    }


                // Positions the object by floor height and cell colour and sets its sprite sorting
                // layer.
                dropObject = GetItemWithObject(floorHeight, x, y, dropObject);

                return dropObject;
            }
			
			  /// <summary>
			  /// Follows the chain of key links starting at (x, y). The floor value at the first
			  /// linked cell is the result, and every later cell on the chain must share it or -1
			  /// is returned; (x, y)'s own floor value is not compared.
			  /// </summary>
			  public int GetPlatformFloorValue(int x,int y)
		{
			    int tempx=keyx(x,y);
			    int tempy=keyy(x,y);
			
			    int hold=_level.GetFloorValue(tempx,tempy);
			
			    int temp2x=keyx(tempx,tempy);
			    int temp2y=keyy(tempx,tempy);
			
			
			// The walk stops once a link has a zero or negative coordinate; a chain that loops
			// without reaching one keeps going.
			while(temp2x>0 && temp2y>0)
			{
				int typehold=_level.GetFloorValue(temp2x,temp2y);
				if (hold!=typehold)
				{
				return -1;
				}
				int nextx=keyx(temp2x,temp2y);
				int nexty=keyy(temp2x,temp2y);
				temp2x=nextx;
				temp2y=nexty;
			}
			
			return hold;
		
		
		}
			

        /// <summary>
        /// Looks under Prefabs/subfolder/name when a subfolder is given and, if nothing loads,
        /// retries Prefabs/name; returns null when both fail.
        /// </summary>
        private UnityEngine.Object LoadPrefab(string subfolder, string name)
        {
            string prefabpath = string.Empty;

            if (!string.IsNullOrEmpty(subfolder))
            {
              prefabpath = string.Format("{0}/{1}/{2}","Prefabs", subfolder, name);
            }

            UnityEngine.Object prefab = Resources.Load(prefabpath);

            if (prefab == null)
            {
                 prefabpath = string.Format("{0}/{1}","Prefabs", name);
                prefab = Resources.Load(prefabpath);

            }

            return prefab;
        }

        /// <summary>
        /// Instantiates the prefab under the game world object and names it itemName plus two-digit
        /// x and y, e.g. "Coin", 5, 12 gives "Coin0512".
        /// </summary>
        private GameObject CreateItem(string subfolder,string prefabName, string itemName, int x, int y)
    {
            UnityEngine.Object prefab = LoadPrefab(subfolder,prefabName);

            GameObject dropobject = (GameObject) MonoBehaviour.Instantiate(prefab);

            dropobject.transform.parent = MapLoad.gMapState._gameScreen._World.transform;			
       
            dropobject.name = string.Format( "{0}{1,2:D2}{2,2:D2}", itemName, x, y); //player position index

            return dropobject;
    }

        /// <summary>
        /// Same as the overload above but names the object itemName alone.
        /// </summary>
        private GameObject CreateItem(string subfolder,string prefabName, string itemName)
        {
            UnityEngine.Object prefab = LoadPrefab(subfolder,prefabName);

            GameObject dropobject = (GameObject) MonoBehaviour.Instantiate(prefab);

            dropobject.transform.parent = MapLoad.gMapState._gameScreen._World.transform;			
       
            dropobject.name = itemName;

            return dropobject;
        }
        /// <summary>
        /// Moves obj to dropobj's position when dropobj exists; otherwise returns obj unchanged.
        /// </summary>
        public GameObject GetItemWithObject(GameObject dropobj, int x, int y, GameObject obj)
        {
            if (dropobj == null)
            {
                return obj;
            }

            obj.transform.position = dropobj.transform.position;      

            return obj;
        }

        /// <summary>
        /// Places obj at x*tileSize+6.5, y*tileSize+6.5 and picks a depth and sprite sorting layer
        /// from the floor height, with upper colour 1 and 2 cells counting one floor higher.
        /// Example: floor 1 on an upper-colour cell becomes 2, giving depth 0.05 on the TopItems
        /// layer.
        /// </summary>
        public  GameObject GetItemWithObject(int floorHeight, int x, int y, GameObject obj)
        {
            Transform transform = obj.transform;
	        SpriteRenderer spriteRend = obj.GetComponent<SpriteRenderer>();
	        if (spriteRend != null)
	        {
		        spriteRend.sortingLayerName = "Items";
	        }

	        // Reads the colour through the shared MapLoad.gMapState map rather than this
	        // instance's _colour.
	        Color tempColour = MapLoad.gMapState._map._colour.GetValue(x, y);
            if (tempColour == GameScreen._upperCol || tempColour == GameScreen._upperCol2)
            {
                 floorHeight++;
            }
          
            // Above 2: depth -0.25; exactly 2: 0.05; 1 or less: 0.35. Both raised cases use the
            // TopItems layer, the last one Items.
            if(floorHeight > 2)
            {
                GameScreen.MoveGameObject2(ref transform, x * GameScreen.tileSize + 6.5f, y * GameScreen.tileSize + 6.5f, -0.25f);

				if (spriteRend != null)
				{
					spriteRend.sortingLayerName = "TopItems";
				}
			}
			else if (floorHeight> 1)
            {
              
                GameScreen.MoveGameObject2(ref transform, x * GameScreen.tileSize + 6.5f, y * GameScreen.tileSize + 6.5f, 0.05f);

				if (spriteRend != null)
				{
					spriteRend.sortingLayerName = "TopItems";
				}
			}
			else
			{
				 if (spriteRend != null)
				{
					spriteRend.sortingLayerName = "Items";
				}
				GameScreen.MoveGameObject2(ref transform, x * GameScreen.tileSize + 6.5f, y * GameScreen.tileSize + 6.5f, 0.35f);
			}

            return obj;
          

        }
        /// <summary>
        /// Returns true for the listed indices; DrawTile passes the result to GameScreen.CreateTile
        /// when building a generic tile.
        /// </summary>
        private bool IsEdge(int wall)
        {
            switch (wall)
            {
                case 1:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 11:
                case 13:
                case 17://floor wall
                case 18:
                case 31:
                case 32:
                case 24:
                case 59:
		   
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A second index list, passed to GameScreen.CreateTile only when a new tile is created for
        /// an unset cell.
        /// </summary>
        private bool IsEdgeSide(int wall)
        {
            switch (wall)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 6:
                case 8:
                case 10:
                case 15:
                case 17:
                case 19:
                case 21:
                case 27:
                case 28:
                    return true;
                
                default:
                    return false;
            }
        }

        /// <summary>
        /// Chooses "lower" or "lower2" as the floor prefab under an upper-colour-2 cell, from its
        /// own and its four neighbours' GetFloorValue2 heights. Any bridge (6 or 7) beside the cell
        /// gives "lower"; otherwise "lower2" is returned when left equals right and up equals down,
        /// or when the cell and three neighbours share a height the fourth lacks.
        /// </summary>
        private string GetLower(int x, int y) 
        {
            int af, bf, ef, gf, lf;

		        if (y + 1 < 90)
		        {
				        ef = _level.GetFloorValue2(x, y + 1);
		        }
		        else
				{
					ef = -1;
				}
				if (x + 1 < 90)
				{
						gf = _level.GetFloorValue2(x + 1, y);
				}
				else
				{
					gf = -1;
				}
				
		        if (y - 1 > -1)
		        {
				        bf = _level.GetFloorValue2(x, y - 1);
		        }
		        else
				{
					bf=-1;
				}
				
		        if (x - 1 > -1)
		        {
				        lf = _level.GetFloorValue2(x - 1, y);
		        }
		        else
				{
					lf = -1;
				}
		
		        af = _level.GetFloorValue2(x, y);

                int ff= _level.GetConvertedValue(x, y + 1);

                if (ff == 6 || ff == 7 ) //bridge
                {
                    return "lower";
                }
                ff = _level.GetConvertedValue(x, y - 1);

                if (ff == 6 || ff == 7) //bridge
                {
                    return "lower";
                }

                ff = _level.GetConvertedValue(x - 1, y);

                if (ff == 6 || ff == 7) //bridge
                {
                    return "lower";
                }

                ff = _level.GetConvertedValue(x + 1, y);

                if (ff == 6 || ff == 7) //bridge
                {
                    return "lower";
                }
		
		        // Clamping makes off-grid (-1) and zero heights compare as height 1.
		        if (lf < 1)lf=1;
		        if (gf < 1)gf=1;
		        if (bf < 1)bf=1;
		        if (ef < 1)ef=1;
		        if (af < 1)af=1;

		

		        // Example: left 2, right 2, up 1, down 1 gives "lower2" whatever the cell's own
		        // height.
		        if (lf==gf && ef==bf)
		        {
			        return "lower2";	
		        }


                if (af==lf && lf==gf && ef==gf&& ef!=bf)
		        {
			        return "lower2";	
		        }
		        if (af==lf && lf==gf && bf==gf && gf!=ef)
		        {
			        return "lower2";	
		        }
		        if (af==bf && bf==ef && bf==lf && bf!=gf)
		        {
			        return "lower2";	
		        }
		         if (af==bf && bf==ef && bf==gf && bf!=lf)
		        {
			        return "lower2";	
		        }

                return "lower";

          }


        /// <summary>
        /// Ground-floor autotile index for (x, y): 42 for platforms, otherwise 1 plus an offset
        /// from setwalt. Sides and diagonals are read with GetConvertedValue3, passed through
        /// Convert, and any nonzero value counts as filled. Example: only right and down filled
        /// gives setwalt[0,0,1,1].swall 7, index 8; with the lower-right diagonal also filled, 1 +
        /// 7 + 11 = 19.
        /// </summary>
        private int GetTileValue(int x, int y)
        {
	        int wu, wd, wr, wl;
            
            int wallDraw = 1;

            if (_level.GetConvertedValue(x, y) == 42)
            {
                return 42;
            }

            // Sides beyond the grid count as empty.
            if (y + 1 < 90)
            {
                wd = _level.GetConvertedValue3(x, y + 1);
            }
            else
            {
                wd = 0;
            }

            if (x + 1 < 90)
            {
                wr = _level.GetConvertedValue3(x + 1, y);
            }
            else
            {
                wr = 0;
            }

            if (y - 1 > -1)
            {
                wu = _level.GetConvertedValue3(x, y - 1);
            }
            else
            {
                wu = 0;
            }

            if (x - 1 > -1)
            {
                wl = _level.GetConvertedValue3(x - 1, y);
            }
            else
            {
                wl = 0;
            }

            int wul, wur, wdl, wdr;

            // The diagonal reads feed only the sdiag lookup and the +11 corner cases below.
            if (y + 1 < 90 || x - 1 > -1)
            {
                wdl = _level.GetConvertedValue3(x - 1, y + 1);
            }
            else
            {
                wdl = 0;
            }

            if (y + 1 < 90 || x + 1 < 90)
            {
                wdr = _level.GetConvertedValue3(x + 1, y + 1);
            }
            else
            {
                wdr = 0;
            }
            if (y - 16 > -1 || x - 1 > -1)
            {
                wul = _level.GetConvertedValue3(x - 1, y - 1);
            }
            else
            {
                wul = 0;
            }

            if (y - 1 > -1 || x + 1 < 90)
            {
                wur = _level.GetConvertedValue3(x + 1, y - 1);
            }
            else
            {
                wur = 0;
            }

            // Convert before flagging makes platforms count as filled and force fields as empty.
            wu =Convert(wu);
            wd = Convert(wd);
            wl = Convert(wl);
            wr = Convert(wr);
            wul = Convert(wul);
            wur = Convert(wur);
            wdl = Convert(wdl);
            wdr = Convert(wdr);

            if (wu != 0)
            {
                wu = 1;
            }
            else
            {
                wu = 0;
            }

            if (wd != 0)
            {
                wd = 1;
            }
            else
            {
                wd = 0;
            }

            if (wl != 0)
            {
                wl = 1;
            }
            else
            {
                wl = 0;
            }

            if (wr != 0)
            {
                wr = 1;
            }
            else
            {
                wr = 0;
            }

            if (wul != 0)
            {
                wul = 1;
            }
            else
            {
                wul = 0;
            }

            if (wur != 0)
            {
                wur = 1;
            }
            else
            {
                wur = 0;
            }

            if (wdl != 0)
            {
                wdl = 1;
            }
            else
            {
                wdl = 0;
            }

            if (wdr != 0)
            {
                wdr = 1;
            }
            else
            {
                wdr = 0;
            }
           
            int tileDraw = wallDraw + setwalt[wu, wl, wr, wd].swall;

            // Example: all four sides and all four diagonals filled gives sdiag[1,1,1,1] = 46,
            // index 47.
            if (wu + wd + wl + wr > 2 )
            {
                tileDraw = wallDraw + setwalt[wu, wl, wr, wd].sdiag[wul, wur, wdl, wdr];
            }
            
	            // Same corner rule as in DrawFloor2: a filled diagonal between the two filled
	            // sides of a corner mask adds 11.
	            if (setwalt[wu, wl, wr, wd].swall == 5)
	            {
		            if (wur == 1)
		            {
			            tileDraw = wallDraw + setwalt[wu, wl, wr, wd].swall + 11;
		            }

	            }
	            if (setwalt[wu, wl, wr, wd].swall == 6)
	            {
		            if (wul == 1)
		            {
			            tileDraw = wallDraw + setwalt[wu, wl, wr, wd].swall + 11;
		            }

	            }
	            if (setwalt[wu, wl, wr, wd].swall == 7)
	            {
		            if (wdr == 1)
		            {
			            tileDraw = wallDraw+setwalt[wu, wl, wr, wd].swall + 11;
		            }

	            }

                if (setwalt[wu, wl, wr, wd].swall == 8)
	            {
		            if (wdl == 1)
		            {
			            tileDraw = wallDraw + setwalt[wu, wl, wr, wd].swall +11;
		            }

	            }
            		
            return tileDraw;
           
        }

        /// <summary>
        /// Default heights: upper at 0.23, lower at 0.55, no item.
        /// </summary>
        private MapTile Create2Prefabs(string lower, string upper, int x, int y)
        {
            return Create2Prefabs(lower, upper, x, y, null,0.23f);
        }
        
        private MapTile Create2Prefabs(string lower, string upper, int x, int y,GameObject item,float prefabHeight)
        {
           return Create2Prefabs(lower, upper, x, y, item,prefabHeight,0.55f);
        }
        /// <summary>
        /// Builds the lower floor prefab and an upper prefab carrying item in the same cell, links
        /// the lower object to the upper tile and returns the upper tile, which is what callers
        /// store.
        /// </summary>
        private MapTile Create2Prefabs(string lower, string upper, int x, int y,GameObject item,float prefabHeight,float prefabHeight2)
        {
            string name;
            int tileValue = GetTileValue(x, y);
            
            name = lower;
            MapTile lowerTile = GameScreen.CreateTile(x, y, _colour.GetValue(x, y), null, null, name, prefabHeight2);
            
            name = upper;
            MapTile upperTile = GameScreen.CreateTile(x, y, _colour.GetValue(x, y), null, item, name, prefabHeight);

            upperTile.SetLower(lowerTile.go);
            
            return upperTile;
        }
        
        /// <summary>
        /// Like Create2Prefabs but the lower floor is always cyan and the heights are fixed at 0.55
        /// and 0.23.
        /// </summary>
        private MapTile Create2Prefabs2(string lower, string upper, int x, int y)
        {
            string name;
            int tileValue = GetTileValue(x, y);
            
            name = lower;
            MapTile lowerTile = GameScreen.CreateTile(x, y, Color.cyan, null, null, name, 0.55f );
            
            name = upper;
            MapTile upperTile = GameScreen.CreateTile(x, y, _colour.GetValue(x, y), null, null, name, 0.23f);

            upperTile.SetLower(lowerTile.go);
            
            return upperTile;
        }

        /// <summary>
        /// Both prefabs at the same height, 0.55 by default.
        /// </summary>
        private MapTile Create2PrefabsSameLevel(string lower, string upper, int x, int y)
        {
            return Create2PrefabsSameLevel(lower, upper, x, y, 0.55f);
        }

        private MapTile Create2PrefabsSameLevel(string lower, string upper, int x, int y, float prefabHeight)
        {
            string name = lower;
            MapTile lowerTile = GameScreen.CreateTile(x, y, _colour.GetValue(x, y), null, null, name, prefabHeight);

            name = upper;
            MapTile upperTile = GameScreen.CreateTile(x, y, _colour.GetValue(x, y), null, null, name, prefabHeight);

            upperTile.SetLower(lowerTile.go);

            return upperTile;
        }

		/// <summary>
		/// Separate heights for the lower and upper prefabs; stairs and raised water use this
		/// overload.
		/// </summary>
		private MapTile Create2PrefabsSameLevel(string lower, string upper, int x, int y,float lowerprefabHeigh, float prefabHeight)
        {
            string name;
             int tileValue = GetTileValue(x, y);
            
            name = lower;
            MapTile lowerTile = GameScreen.CreateTile(x, y, _colour.GetValue(x, y), null, null, name, lowerprefabHeigh);
            
            name = upper;
            MapTile upperTile = GameScreen.CreateTile(x, y, _colour.GetValue(x, y), null, null, name, prefabHeight);

            upperTile.SetLower(lowerTile.go);            
            return upperTile;
        }

		
        /// <summary>
        /// Returns 47 for every cell.
        /// </summary>
        private int GetShadow(int x, int y)
        {
            return 47;
        }
        
        /// <summary>
        /// Reads the x part (channel 0) of the key link stored for (x, y); keyy reads channel 1.
        /// GetPlatformFloorValue follows these links.
        /// </summary>
        public int keyx(int x,int y)
        {
            return _keys.GetValue(x, y, 0);
        
        }
        /// <summary>
        /// setkeyx and setkeyy write the same two channels.
        /// </summary>
        public void setkeyx(int x,int y,int value)
        {
            _keys.SetValue(x, y,0,value);
        
        }
        public int keyy(int x,int y)
        {
                return _keys.GetValue(x, y, 1);
        
        }
        public void setkeyy(int x,int y,int value)
        {
           _keys.SetValue(x, y,1,value);
        }
        

        /// <summary>
        /// Writes newValue into the level at the cell under pixel (px, py), passing the cell's
        /// floor height minus one as the last argument of SetValue2. Only level data changes; the
        /// scene tile is not redrawn here.
        /// </summary>
        public  void wputworldblock(int px, int py, int newValue) 
        {
            int tileX=0, tileY=0;

            if (px > 0) 
            {
                tileX = px / 16;
            }
            if (py > 0) 
            {
                tileY = py / 16;
            }

             int floorheight=_level.GetFloorValue(tileX, tileY);
       
            _level.SetValue2(tileX, tileY, newValue,floorheight-1);

        }
        
        /// <summary>
        /// Puts DropItem on the cell under (px, py) in place of the current item. Keys start at
        /// scale 0.01 and grow through UpdateSize; the listed pickup and generator types are placed
        /// by floor height at once. The cell must already have a MapTile.
        /// </summary>
        public void UpdatePickUp(int px,int py,GameObject DropItem)
        {
           int tileX = 0, tileY = 0;

            if (px > 0) {
                tileX = px / 16;
            }
            if (py > 0) {
                tileY = py / 16;
            }

            MapTile mapTile = GetTile(tileX,tileY);

           int floorHeight = _level.GetFloorValue(tileX, tileY);
           
            // Kept before hiding so that a key can take the old item's position.
            GameObject starDropItem = mapTile.item;

            mapTile.HideItem();
		

            tileType floorType = wgetworld(px, py);
            
            if (floorType == Map.tileType.Key1 || floorType == Map.tileType.Key2 || floorType == Map.tileType.Key3 )
            {
                if (_itemsToUpdate == null)
                {
                    _itemsToUpdate = new List<MapTile>();
                }
                GameObject itemgo=GetItemWithObject(starDropItem, tileX, tileY, DropItem);
                
                // Destination scale 1 on each axis; UpdateSize grows the 0.01 scale toward it.
                mapTile.destsizex = 1;
                mapTile.destsizey = 1;
                mapTile.destsizez = 1;
                itemgo.transform.localScale=new Vector3(0.01f,0.01f,0.01f);
                itemgo.SetActive(true);

                // An existing entry whose x and y equal px and py is removed before this tile is
                // added.
                var toberemove = _itemsToUpdate.Where(currentitem => currentitem.x == px && currentitem.y == py);
                
                
               if(toberemove.Any())
                {
                    _itemsToUpdate.Remove(toberemove.First());
                }
                _itemsToUpdate.Add(mapTile);
                

                mapTile.SetItem("Key", itemgo, tileX, tileY);
            }

            // Non-key types: DropItem is placed by floor height and becomes the tile's item, with
            // no growth.
            if (floorType == Map.tileType.Gold || floorType == Map.tileType.Bottle1
                || floorType == Map.tileType.Bottle2 || floorType == Map.tileType.Bottle3
                || floorType == Map.tileType.SpiderGenerator || floorType == Map.tileType.KingSpiderGenerator
                || floorType == Map.tileType.SkullGenerator || floorType == Map.tileType.AcidGenerator || floorType == Map.tileType.Ghost
                || floorType == Map.tileType.LargeSkullGenerator || floorType == Map.tileType.TinySkullGenerator
                || floorType == Map.tileType.CandleLight || floorType == Map.tileType.Web || floorType == Map.tileType.Teleporter || floorType == Map.tileType.FireGen
                || floorType == Map.tileType.Star  	
                )
            {
                GameObject itemgo = GetItemWithObject(floorHeight, tileX, tileY, DropItem);
                mapTile.item = itemgo;

		
            }


        }

        /// <summary>
        /// Rebuilds the item on the cell under (px, py): destroys the current item, then makes a
        /// new one with GetItem for keys, which then grow through UpdateSize, and for the listed
        /// pickup and generator types.
        /// </summary>
        public void Update(int px, int py)
        {

            int tileX = 0, tileY = 0;

            if (px > 0) {
                tileX = px / 16;
            }
            if (py > 0) {
                tileY = py / 16;
            }

            MapTile mapTile = GetTile(tileX,tileY);

           int floorHeight = _level.GetFloorValue(tileX, tileY);
           
            
            // Runs before the type check, so a cell whose type is in neither list ends up with no
            // item.
            mapTile.DestroyItem();

            tileType floorType = wgetworld(px, py);



            if (floorType == Map.tileType.Key1 || floorType == Map.tileType.Key2 || floorType == Map.tileType.Key3 )
            {
                if (_itemsToUpdate == null)
                {
                    _itemsToUpdate = new List<MapTile>();
                }
                // Unlike UpdatePickUp, a new key object is created here rather than reusing a
                // dropped one.
                GameObject itemgo=GetItem(floorType, floorHeight, tileX, tileY) ;
                
                mapTile.destsizex = 1;
                mapTile.destsizez = 1;
                mapTile.destsizey = 1;
                itemgo.transform.localScale=new Vector3(0.01f,0.01f,0.01f);
             

                var toberemove = _itemsToUpdate.Where(currentitem => currentitem.x == px && currentitem.y == py);
                
                
               if(toberemove.Any())
                {
                    _itemsToUpdate.Remove(toberemove.First());
                }
                _itemsToUpdate.Add(mapTile);
                
                mapTile.item = itemgo;
            }

            if (floorType == Map.tileType.Gold || floorType == Map.tileType.Bottle1
                || floorType == Map.tileType.Bottle2 || floorType == Map.tileType.Bottle3
                || floorType == Map.tileType.SpiderGenerator || floorType == Map.tileType.KingSpiderGenerator
                || floorType == Map.tileType.SkullGenerator || floorType == Map.tileType.AcidGenerator || floorType == Map.tileType.Ghost
                || floorType == Map.tileType.LargeSkullGenerator || floorType == Map.tileType.TinySkullGenerator
                || floorType == Map.tileType.CandleLight || floorType == Map.tileType.Web || floorType == Map.tileType.Teleporter || floorType == Map.tileType.FireGen
                || floorType == Map.tileType.Star   	
                )
            {
                GameObject itemgo = GetItem(floorType, floorHeight, tileX, tileY);
                mapTile.item = itemgo;
            }


        }

        /// <summary>
        /// Each call grows each listed item by 0.01 per axis until it reaches its destination size,
        /// then drops it from the list; from 0.01 to 1 this takes about a hundred calls.
        /// </summary>
        public void UpdateSize()
        {
            if (_itemsToUpdate == null)
            {
                return;
            }
            
            // Walks backward so that removing the current entry does not skip the next one.
            for (int i = _itemsToUpdate.Count - 1; i >= 0; i--)
            {
                MapTile mapTile = _itemsToUpdate[i];

                float xf = mapTile.item.transform.localScale.x;
                float yf = mapTile.item.transform.localScale.y;
                float zf = mapTile.item.transform.localScale.z;
                
                if (xf < mapTile.destsizex)
                {
                    xf += 0.01f;
                }
                if (yf < mapTile.destsizey)
                {
                    yf += 0.01f;
                }
                if (zf < mapTile.destsizez)
                {
                    zf += 0.01f;
                }

                mapTile.item.transform.localScale=new Vector3(xf,yf,zf);  

                if (xf >= mapTile.destsizex && yf >= mapTile.destsizey && zf >= mapTile.destsizez)
                {
                 _itemsToUpdate.Remove(mapTile);   
                }
            }
        }
        /// <summary>
        /// Integer form of wgetworld for the cell under (px, py), returning 0 when no level is
        /// loaded.
        /// </summary>
        public  int wgetworldblock(int px, int py) 
        {
            if (_level == null)
            {
                return 0;
            }

            int tileX=0, tileY=0;

            if (px > 0) 
            {
                tileX = px / 16;
            }

            if (py > 0) 
            {
                tileY = py / 16;
            }

		        return _level.GetConvertedValue(tileX, tileY);

        }

        /// <summary>
        /// Does its work only on every fourth call: the counter goes 1, 2, 3, returning each time,
        /// then 4 resets it to 0 and GameScreen.OverDistance runs on every stored tile.
        /// </summary>
        public void ApplyFog()
        {
            _applyFogCounter++;
            if (_applyFogCounter > 3)
            {
                _applyFogCounter = 0;
            }
            else
            {
                return;
            }

            foreach (var value in _go.Values)
            {
               MapTile mapTile = (MapTile)value;
	
			   if (mapTile != null)
			   	GameScreen.OverDistance(ref mapTile);

            }
        }

        /// <summary>
        /// Colours the item on the cell under (px, py) red, finding the tile through the shared
        /// MapLoad.gMapState map.
        /// </summary>
        public void DeactiveForce(int px,int py)
        {
            int tileX=0, tileY=0;

            if (px > 0) 
            {
                tileX = px / 16;
            }
            if (py > 0) 
            {
                tileY = py / 16;
            }

            MapTile mapTile=MapLoad.gMapState._map.GetTile(tileX,tileY);
            mapTile.setItemColour(Color.red);
        }
        
        /// <summary>
        /// If the cell under (px, py) is a force field, clears it in the level data, destroys its
        /// tile and calls Update to rebuild any item there; returns whether a force field was
        /// found.
        /// </summary>
        public bool DestroyForce(int px,int py)  
        {
            int tileX=0, tileY=0;

            if (px > 0) 
            {
                tileX = px / 16;
            }
            if (py > 0) 
            {
                tileY = py / 16;
            }

            Map.tileType floorType=wgetworld(px,py);

		    // Times 100, so only a floor value of 2 matches 200; that case passes 1 as SetValue's
		    // third argument, every other height passes 0.
		    int floorHeight=_level.GetFloorValue(tileX, tileY)*100;

            if (floorType==Map.tileType.ForceField)
            {
                if (floorHeight ==200)
                {
                    _level.SetValue(tileX, tileY,1,0);
                }
                else
                {
                    _level.SetValue(tileX, tileY,0,0);
                }

                MapTile mapTile=MapLoad.gMapState._map.GetTile(tileX,tileY);
                // Update runs after the destroy and calls DestroyItem on the same MapTile.
                mapTile.destroy();
                this.Update(px, py);
                return true;

            }
            return false;
        }
        
        /// <summary>
        /// Returns true when the cell under (px, py) has an item and false otherwise; when FadeItem
        /// returns false, the cell's level value is set to 1 through wputworldblock.
        /// </summary>
        public  Boolean DestroyWeb(int px, int py,int currentFloor) 
        {

            int tileX=0, tileY=0;

            if (px > 0)
            {
                tileX = px / 16;
            }
            if (py > 0)
            {
                tileY = py / 16;
            }

            MapTile mapItem =  GetTile(tileX, tileY);
            
            
            if (mapItem.item != null)
            {
                if (!mapItem.FadeItem())
                {
                   this.wputworldblock(px, py, 1); 
                }
                
                return true;
            }
            return false;
           

        }
        
        /// <summary>
        /// Sets the material colour on every renderer given.
        /// </summary>
        private void setColour(Renderer[] _rend,Color newcolour)
        {
            foreach(Renderer rend in _rend)
            {
                rend.material.color = newcolour;
            }
        }
    }
}
