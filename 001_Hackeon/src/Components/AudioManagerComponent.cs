/*
 * Holds four sound clips set in the inspector, and Unity adds an AudioSource to any object given
 * this component.
 */
using UnityEngine;

namespace Hackeon.Components {
    [RequireComponent(typeof(AudioSource))]
    public class AudioManagerComponent : MonoBehaviour {
        public AudioClip NodeClickSound;
        public AudioClip HackSucccessSound;
        public AudioClip StartWatchtowerSound;
        public AudioClip TerminateProgramSound;
    }
}
