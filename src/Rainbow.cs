/*
 * Eases every child renderer's colour toward red, blue, then green, cycling.
 */
using UnityEngine;

public class RainBow : MonoBehaviour
{
    Color _color;
    Color[] LerpTab = new Color[3];
    Renderer[] _rend;
    int looper;
    public float ColorTransTime = 2;
    void Start()
    {
        _color = Color.red;
        _rend = GetComponentsInChildren<Renderer>();
        LerpTab[0] = Color.red;
        LerpTab[1] = Color.blue;
        LerpTab[2] = Color.green;
    }
    // Update is called once per frame
    void Update()
    {
        float timetochange = Time.deltaTime * ColorTransTime;
        _color = Color.Lerp(_color, LerpTab[looper], timetochange);
        // The Lerp only approaches its target, so moving on depends on Unity's approximate Color
        // equality.
        if (_color == LerpTab[looper]) { looper++; looper = looper % LerpTab.Length; }
        foreach (Renderer rend in _rend)
            rend.material.color = _color;
    }
}
