/*
 * Toggles a minimap button between its original rect and one twice the size each time Click runs.
 * Start saves the original size and position and works out the enlarged ones, so it must run
 * before the first Click.
 */
using UnityEngine;
using UnityEngine.UI;
using Platformer;

namespace Assets.Scripts
{
    public class MiniMapResizer : MonoBehaviour
    {
        public Button MiniMapImage;
        private Vector2 _orgsize;
        private Vector2 _orgpos;
        private Vector2 _newpos;
        private Vector2 _largesize;
        private RectTransform _rectTrans;
        private bool _small = true;

        public void Start()
        {
            _rectTrans = MiniMapImage.GetComponent<RectTransform>();
            _orgsize = new Vector2(_rectTrans.sizeDelta.x, _rectTrans.sizeDelta.y);
            _orgpos = new Vector2(_rectTrans.position.x, _rectTrans.position.y);
            _largesize = _orgsize * 2;
            // The enlarged rect moves left by half the original width and down by the original
            // height over 1.6. For example, a 200x160 rect at (800, 600) moves to (700, 500).
            _newpos = new Vector2(_rectTrans.position.x - _rectTrans.sizeDelta.x / 2, _rectTrans.position.y - _rectTrans.sizeDelta.y / 1.6f);
        }

        public void Click()
        {
            _small = !_small;
            if (_small)
            {
                _rectTrans.sizeDelta = _orgsize;
                _rectTrans.position = _orgpos;
            }
            else
            {
                _rectTrans.sizeDelta = _largesize;
                _rectTrans.position = _newpos;
            }
        }

    }
}
