/*
 * Links a mob GameObject to its entry in the shared map state, so that contact with the wizard
 * updates that mob's flags. Start parses the object's name into a type letter and an index. The
 * collision and trigger callbacks then fetch the mob through GetMob, which picks an array in
 * MapLoad.gMapState by type letter. Trigger enter sets touching, and trigger exit clears both
 * touching and attacking.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Platformer;

public class MobController : MonoBehaviour
{
    private int _MobIndex;
    private string _MobType;

    static Dictionary<string, int> ax;

    static Dictionary<string, int> ay;

    // Use this for initialization
    void Start()
    {
        // Names are read as "Mob", then one type letter, then a decimal index. For example, MobS12
        // gives type S and index 12. A letter not listed here leaves index 0 and type null, and a
        // non-numeric suffix makes Int32.Parse throw.
        if (this.name.StartsWith("Mob"))
        {
            switch (this.name.Substring(3, 1))
            {
                case "A":
                    _MobIndex = Int32.Parse(this.name.Substring(4));
                    _MobType = "A";
                    break;
                case "S":
                    _MobIndex = Int32.Parse(this.name.Substring(4));
                    _MobType = "S";
                    break;
                case "O":
                    _MobIndex = Int32.Parse(this.name.Substring(4));
                    _MobType = "O";
                    break;
                case "Q":
                    _MobIndex = Int32.Parse(this.name.Substring(4));
                    _MobType = "Q";
                    break;
                case "M":
                    _MobIndex = Int32.Parse(this.name.Substring(4));
                    _MobType = "M";
                    break;
                case "N":
                    _MobIndex = Int32.Parse(this.name.Substring(4));
                    _MobType = "N";
                    break;
                case "X":
                    _MobIndex = Int32.Parse(this.name.Substring(4));
                    _MobType = "X";
                    break;

            }
        }
        else
        {
            // Names without the Mob prefix are still parsed from the fifth character on and get
            // type K. GetMob has no case for K, so such mobs never get flags set.
            _MobIndex = Int32.Parse(this.name.Substring(4));
            _MobType = "K";
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.gameObject.name.StartsWith("Wizard"))
        {
            // This checks this controller's own object name, so only Mob-named controllers flag an
            // attack when they hit the wizard.
            string name = hit.controller.gameObject.name;
            if (name.StartsWith("Mob"))
            {
                Platformer.IMob mob = GetMob();
                if (mob != null)
                {
                    mob.AttackWiz = true;
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.StartsWith("Wizard"))
        {
            Platformer.IMob mob = GetMob();
            if (mob != null)
            {
                mob.TouchingWiz = true;
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name.StartsWith("Wizard"))
        {
            Platformer.IMob mob = GetMob();
            if (mob != null)
            {
                mob.TouchingWiz = false;
                mob.AttackWiz = false;
            }
        }
    }

    private Platformer.IMob GetMob()
    {
        switch (_MobType)
        {
            case "A":
                return Platformer.MapLoad.gMapState._acid[_MobIndex];
            case "S":
                return Platformer.MapLoad.gMapState._spider[_MobIndex];
            case "O":
                return Platformer.MapLoad.gMapState._spiderKing[_MobIndex];
            case "M":
                return Platformer.MapLoad.gMapState._smallskull[_MobIndex];
            case "N":
                return Platformer.MapLoad.gMapState._knight[_MobIndex];
            case "Q":
                return Platformer.MapLoad.gMapState._KingSkull[_MobIndex];
            case "X":
                return Platformer.MapLoad.gMapState._Boss[_MobIndex];
        }
        // An unlisted or unset type returns null, and every caller checks for null before using
        // the result.
        return (null);
    }
}
