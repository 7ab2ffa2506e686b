/*
 * Effect contract: switch on, switch off, and clear.
 */
using UnityEngine;

namespace DalmeLio.Unity.Effects
{
    public interface IEffect
    {
        void TurnOn();
        void TurnOff();
        void Clear();
    }
}
