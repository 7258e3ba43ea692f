/*
 * Plays a sprite-sheet animation by scaling the shared material's main texture to one grid cell
 * and stepping its offset framesPerSecond times a second, forever.
 */
using UnityEngine;
using System.Collections;

public class AnimatedTexture : MonoBehaviour
{
    private int index = 0;
    public int columns = 2;
    public int rows = 2;
    public float framesPerSecond = 10f;

    void Start()
    {
        StartCoroutine(updateTiling());

        //set the tile size of the texture (in UV units), based on the rows and columns
        
        Vector2 size = new Vector2(1f / columns, 1f / rows);
        GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", size);
    }
    private IEnumerator updateTiling()
    {
        while (true)
        {
            index++;
            if (index >= rows * columns) index = 0;
            // The x offset is the fractional part of index/columns, and the y offset is the whole
            // row over rows. For example, a 2x2 sheet at index 3 gives (0.5, 0.5).
            Vector2 offset = new Vector2((float)index / columns - (index / columns), (float)(index / columns) / rows);

            GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
            yield return new WaitForSeconds(1F / framesPerSecond);
        }
    }
}
