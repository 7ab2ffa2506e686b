/*
 * Copies the Player-tagged object's position onto this transform each frame, searching by tag
 * again while none is assigned or it was destroyed.
 */
using UnityEngine;

namespace DalmeLio.Unity.Components
{
    public class PlayerLojackComponent : MonoBehaviour
    {
        public GameObject Player;

        void Update()
        {
            if (!this.Player)
            {
                Player = GameObject.FindGameObjectWithTag("Player");
            }

            if (this.Player)
            {
                this.transform.position = Player.transform.position;
            }
        }
    }
}
