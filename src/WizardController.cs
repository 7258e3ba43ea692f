/*
 * Connects the player's trigger contacts to the map state. The sound effects flag is copied from
 * Settings at Start. On each trigger, the kind of object is read from its name prefix, and a
 * two-digit x and a two-digit y come from the name itself (exit, door, teleporter, stairs) or from
 * its parent's name (bottle, key, coin, star). These grid coordinates are passed to
 * MapLoad.gMapState._wizard, multiplied by 16 for the position-based calls.
 */
using Platformer;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class WizardController : MonoBehaviour
{
    private float pushPower = 2.0f;
    
    private void Start()
    {
        // workaround to have sfx
        FirstPersonController control = GetComponent<FirstPersonController>();
        // Without a FirstPersonController there is nothing to set.
        if (control == null) return;
        
        if (!Settings.Soundfx) control.sfx = false;
        else control.sfx = true;
    }

    void Update() {}

    private void OnTriggerEnter(Collider other)
    {
        // This is read for every trigger, including exits and doors, so every trigger collider
        // needs a parent object.
        string parentName = other.gameObject.transform.parent.gameObject.name;
        int x = 0, y = 0;

        // Level exit code
        if (other.gameObject.name.StartsWith("Exit"))
        {
            // The part after the prefix is read as coordinates. For example, "Exit0312" gives x =
            // 3 and y = 12.
            GetCoor(other.gameObject.name.Substring(4), out x, out y);

            // The player object is turned off before ReachedExit is told about the exit.
            MapLoad.gMapState._wizard._go.SetActive(false);
            MapLoad.gMapState._wizard.ReachedExit(x, y);
        }
        // Item pickup code
        else if (other.gameObject.name.StartsWith("Bottle"))
        {
            // The coordinates come from the parent's name, skipping its first six characters. For
            // example, "Bottle0507" gives (5, 7), which is sent as (80, 112).
            GetCoor(parentName.Substring(6), out x, out y);
            MapLoad.gMapState._wizard.PickUpItem(new Vector2(x * 16, y * 16));
        }
        // Key code
        else if (other.gameObject.name.StartsWith("Key"))
        {
            GetCoor(parentName.Substring(3), out x, out y);
            MapLoad.gMapState._wizard.PickUpKey(new Vector2(x * 16, y * 16));
        }  
        // Coin code
        else if (other.gameObject.name.StartsWith("Coin"))
        {
            GetCoor(parentName.Substring(4), out x, out y);
            MapLoad.gMapState._wizard.PickUpItem(new Vector2(x * 16, y * 16));
        }
        // Star code
        else if (other.gameObject.name.StartsWith("Star"))
        {
            GetCoor(parentName.Substring(4), out x, out y);
            MapLoad.gMapState._wizard.PickUpItem(new Vector2(x * 16, y * 16));
        }
        // Door code
        else if (other.gameObject.name.StartsWith("Door"))
        {
            GetCoor(other.gameObject.name.Substring(4), out x, out y);
            MapLoad.gMapState._wizard.OpenDoor(new Vector2(x * 16, y * 16));
        }
        // Teleporter code
        else if (other.gameObject.name.StartsWith("Tele"))
        {
            GetCoor(other.gameObject.name.Substring(4), out x, out y);
            MapLoad.gMapState._wizard.Teleport(new Vector2(x * 16, y * 16));
        }
        // Stair code
        else if (other.gameObject.name.StartsWith("Up"))
        {
            GetCoor(other.gameObject.name.Substring(2), out x, out y);
            MapLoad.gMapState._wizard.PickUpKey(new Vector2(x * 16, y * 16));
        }
        // Stair code
        else if (other.gameObject.name.StartsWith("Down"))
        {
            GetCoor(other.gameObject.name.Substring(4), out x, out y);
            MapLoad.gMapState._wizard.PickUpKey(new Vector2(x * 16, y * 16));
        }
    }

    /// <summary>
    /// The name must have at least four characters, or Substring throws. If a pair of characters
    /// isn't a number, TryParse sets that coordinate to 0.
    /// </summary>
    private void GetCoor(string name, out int x, out int y)
    {
        int.TryParse(name.Substring(0, 2), out x);
        int.TryParse(name.Substring(2, 2), out y);
    }
}
