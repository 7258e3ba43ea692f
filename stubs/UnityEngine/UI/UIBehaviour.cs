// Stand-in for UnityEngine.EventSystems.UIBehaviour: the base of the UI components, with IsActive.
using System;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        // enabled and on an active object
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
