/*
 * Disables this object's Renderer on Awake, if it has one, leaving the object active.
 */
using UnityEngine;

namespace DalmeLio.Unity.Components
{
    public class HideAtAwakeComponent : MonoBehaviour
    {
        public void Awake()
        {
            var renderer = this.GetComponent<Renderer>();
            if (renderer)
                renderer.enabled = false;
        }
    }
}
