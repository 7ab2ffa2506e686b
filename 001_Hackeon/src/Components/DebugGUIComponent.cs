/*
 * Draws a debug label in the screen's top-left corner that shows the scene adapter's activity
 * stack as text, or a warning when no adapter was found.
 */
using UnityEngine;
using System.Collections;

using DalmeLio.Unity;
using DalmeLio.Unity.Attributes;
using Hackeon.UI.Activities;
using DalmeLio.Unity.Effects;

using Vectrosity;

namespace Hackeon.Components {
    public class DebugGUIComponent : MonoBehaviour {
        [AutoFromScene]
        protected HackeonSceneAdapterComponent SceneAdapter;

        public void Awake() {
            this.ExecuteBootstrapAttributes();
        }

        public void OnGUI() {
            string message = "";

            // Unity's object bool check treats a missing or destroyed adapter as false.
            if (!SceneAdapter)
                message = "No scene adapter!";
            else
            message = SceneAdapter.ActivityController.Stack.ToString();

            GUI.Label(new Rect(0, 0, 500, 500), message);
        }
    }
}
