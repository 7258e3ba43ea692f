using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Platformer
{
    public class AudioSourceController : MonoBehaviour
    {
        // Destroy this AudioSourcePair object after clip finish playing to save memory
        IEnumerator Start()
        {
            yield return new WaitForSeconds(GetComponent<AudioSource>().clip.length);
            // Destroy this gameobject
            Destroy(gameObject);
        }
    }
}
