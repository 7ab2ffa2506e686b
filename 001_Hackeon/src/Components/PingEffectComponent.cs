/*
 * Drives a particle system as an on/off ping effect whose particle start size follows a radius.
 */
using UnityEngine;
using DalmeLio.Unity.Effects;
using DalmeLio.Unity.Attributes;

namespace Hackeon.Components {
    public class PingEffectComponent : MonoBehaviour, IEffect {
        [Auto]
        protected ParticleSystem _particleSystem;

        public void Awake() {
            this.ExecuteBootstrapAttributes();
        }

        public float Radius {
            set {
                // Start size is three times the radius, so a radius of 2 gives particles of size
                // 6.
                _particleSystem.startSize = value * 3f;
            }
        }

        public void TurnOn() {
            _particleSystem.enableEmission = true;
        }

        public void TurnOff() {
            _particleSystem.enableEmission = false;
        }

        public void Clear() {
            _particleSystem.enableEmission = true;
        }
    }
}
