/*
 * Builds 1000 coloured 3D lines that spread out from this object's position and shows one more
 * line after each wait, shortening the wait every time. TurnOn destroys any earlier line and
 * restarts the sequence. The line is cleared 30 seconds after the last one appears.
 */
using System.Collections;

using Vectrosity;
using UnityEngine;
using DalmeLio.Unity.Attributes;
using DalmeLio.Unity.Effects;

namespace Hackeon.Components {
    public class WinEffectComponent : MonoBehaviour, IEffect {
        [AutoFromScene]
        protected HackeonSceneAdapterComponent SceneAdapter;

        public Material LineMaterial;

        public float LineWidth = 16;

        public float WaitTime = 1.5f;
        public float WaitDecayFactor = 0.9f;

        public Color[] LineColours;

        VectorLine _line;

        public void TurnOn() {
            StopAllCoroutines();
            Clear();
            StartCoroutine(PlayWinEffectsThenExitC());
        }

        public void TurnOff() {
            StopAllCoroutines();
            Clear();
        }

        public void Clear() {
            VectorLine.Destroy(ref _line);
        }

        IEnumerator PlayWinEffectsThenExitC() {
            var numLines = 1000;

            var points = new Vector3[numLines * 2];

            var colours = new Color[numLines];
            for (int i = 0; i < numLines; i++) {
                points[i * 2] = transform.position;
                // Each pair runs from the centre to a random point 10000 units away.
                points[i * 2 + 1] = transform.position + (Random.onUnitSphere * 10000);

                // Colours cycle through LineColours, so with 3 colours line index 4 takes the
                // second one.
                colours[i] = LineColours[i % LineColours.Length];
            }

            _line = new VectorLine("Win Effect", points, LineMaterial, LineWidth);
            _line.SetColors(colours);

            for (int i = 0; i < numLines; i++) {
                _line.maxDrawIndex = i * 2 + 1;
                _line.Draw3DAuto();
                yield return new WaitForSeconds(WaitTime);

                // WaitTime itself shrinks: 1.5, 1.35, 1.215 seconds with the defaults, and the
                // reduced value carries into the next TurnOn.
                WaitTime *= WaitDecayFactor;
            }

            yield return new WaitForSeconds(30);
            Clear();
        }
    }
}
