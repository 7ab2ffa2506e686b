/*
 * Shows a text label in the world that turns to match the main camera's rotation every frame and
 * fades in or out by blending its colour over half a second. Awake starts the text fully
 * transparent and then fades it in, so a newly spawned copy appears without further calls. TurnOff
 * fades it back to transparent without destroying the object.
 */
using UnityEngine;

using DalmeLio.Unity;
using DalmeLio.Unity.Attributes;
using DalmeLio.Unity.UnityPatterns;
using DalmeLio.Unity.Effects;

using Hackeon.Components;

namespace Hackeon.Components {
    public class FloatingTextComponent : MonoBehaviour, IEffect {
        public Color TextColour = Color.white;

        [AutoFromChildren]
        protected TextMesh _textMesh;

        public void Awake() {
            this.ExecuteBootstrapAttributes();

            _textMesh.color = TextColour.WithAlpha(0);

            TurnOn();
        }

        public string Text {
            get {
                return _textMesh.text;
            }
            set {
                _textMesh.text = value;
            }
        }

        public float Scale {
            set {
                // Scale 1 gives a local scale of 0.1 on each axis, and the tutorial's Scale = 2
                // gives 0.2.
                _textMesh.transform.localScale = Vector3.one / 10 * value;
            }
        }

        public void Update() {
            transform.rotation = Camera.main.transform.rotation;
        }

        public void TurnOn() {
            // Stopping any running blend first keeps a fade-in and a fade-out from both writing
            // the colour.
            StopAllCoroutines();
            StartCoroutine(_textMesh.color.BlendToC(TextColour, 0.5f, (c) => _textMesh.color = c));
        }

        public void TurnOff() {
            StopAllCoroutines();
            StartCoroutine(_textMesh.color.BlendToC(TextColour.WithAlpha(0), 0.5f, (c) => _textMesh.color = c));
        }

        public void Clear() {
            StopAllCoroutines();
        }
    }
}
