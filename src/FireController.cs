/*
 * Attached to a ball's collider, this script routes Unity collision callbacks to the matching
 * entry in the shared ball lists. On start it reads its own object name: names beginning "Simp"
 * make it a simple ball, all others a fire ball, and the digits after the fourth character give
 * the list index. Controller hits on mobs deal the fire's damage. Trigger entries into force, web
 * and special tiles pass the tile coordinates encoded in the tile's name to HitSpecial.
 */
using UnityEngine;
using System;
using Platformer;

public class FireController : MonoBehaviour {
  private int _fireIndex;
  private fireType _type;
  /// <summary>
  /// Alternates on Spe1 entries: the first is handled, the next is skipped, and so on.
  /// </summary>
  private int _colcount;

  private enum fireType
  {
    Simple, Fire
  }
  private string _lastCol = string.Empty;
  // Use this for initialization
  void Start () {
    // Fire07 gives index 7. A name without digits after four characters makes int.Parse throw.
    _fireIndex = int.Parse(name.Substring(4));
    if (name.StartsWith("Simp"))
    {
      _type = fireType.Simple;
    }
    else
    {
      _type = fireType.Fire;
    }
  }
  
  // Update is called once per frame
  void Update () {
	
	  }

  void OnControllerColliderHit(ControllerColliderHit hit)
  {
    string name = hit.gameObject.name;
    // Wizard hits only count for simple balls, and mob hits only for fire balls.
    if (name.StartsWith("Wiz") && _type == fireType.Simple)
    {
      MapLoad.gMapState._simpleBall[_fireIndex].HitWiz();
    }
    else if (name.StartsWith("Mob") && _type == fireType.Fire)
    {
      // Mob names are "Mob", one type letter and an index, so MobS12 is spider 12.
      string type = name.Substring(3, 1);
      int index = 0;
      switch (type)
      {
          case "K":
          case "S":
          case "O":
          case "A":
          case "B":
          case "N":
          case "Q":
          case "M":
          case "X":
              {
                  index = int.Parse(name.Substring(4));
                  var mob = GetMob(type, index);
                  int damage = MapLoad.gMapState._fire[_fireIndex].damage;
                  mob.Hit(damage);
                  break;
              }
      }
    }
  }

  void OnTriggerEnter(Collider other)
  {
    string name = other.gameObject.name;
    if (_lastCol == name)
    {
      return;
    }
    if (name.StartsWith("Spe1"))
    {
      if (_colcount == 0)
      {
        _colcount++;
      }
      else
      {
        _colcount = 0;
        return;
      }
    }
    if (name.StartsWith("Forc") || name.StartsWith("WebW") || name.StartsWith("Spe1") || name.StartsWith("Spe2") || name.StartsWith("Spe3"))
    {
      int x, y;
      GetCoor(name.Substring(4), out x, out y);
      Hit(x, y);
    }
  }

  void OnTriggerExit(Collider other)
  {
    // Leaving any trigger clears the name that OnTriggerEnter compares against.
    _lastCol = string.Empty;
  }

  void Hit(int x, int y)
  {
    if (_type == fireType.Fire)
    {
      MapLoad.gMapState._fire[_fireIndex].HitSpecial(x, y);
    }
    else if (_type == fireType.Simple)
    {
      MapLoad.gMapState._simpleBall[_fireIndex].HitSpecial(x, y);
    }
  }

  Platformer.IMob GetMob(string mobType, int index)
  {
    Platformer.IMob mob;
    // Each letter selects one of the shared mob lists; unknown letters give null.
    switch (mobType)
    {
        case "A":
           mob = MapLoad.gMapState._acid[index];
           break;
        case "S":
           mob = MapLoad.gMapState._spider[index];
           break;
        case "O":
           mob = MapLoad.gMapState._spiderKing[index];
           break;
        case "K":
           mob = MapLoad.gMapState._skull[index];
           break;
        case "M":
           mob = MapLoad.gMapState._smallskull[index];
           break;
        case "B":
           mob = MapLoad.gMapState._Ball[index];
           break;
        case "N":
           mob = MapLoad.gMapState._knight[index];
           break;
        case "Q":
           mob = MapLoad.gMapState._KingSkull[index];
           break;
        case "X":
           mob = MapLoad.gMapState._Boss[index];
           break;
        default:
           mob = null;           
           break;
    }
    return mob;
  }

  void GetCoor(string name, out int x, out int y)
  {
    // The first two characters are x and the next two are y, so "0312" gives (3, 12). Text that
    // cannot be parsed leaves that value at 0.
    int.TryParse(name.Substring(0, 2), out x);
    int.TryParse(name.Substring(2, 2), out y);
  }
}
