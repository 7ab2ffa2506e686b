/*
 * Base for the game's activities. It exposes the scene Context's camera, camera animator, level
 * data, node list adapter and audio manager as shortcuts, and adds a helper that plays a one-shot
 * clip.
 */
using Hackeon.Components;
using UnityEngine;
using Hackeon.Models;
using DalmeLio.Unity;
using DalmeLio.Unity.Adapters;
using DalmeLio.Unity.UI;
using DalmeLio.Unity.Components;

namespace Hackeon.UI.Activities
{
    public class HackeonActivity : ActivityController<HackeonSceneAdapterComponent>.Activity
    {
        #region Constructors

        public HackeonActivity(ActivityController<HackeonSceneAdapterComponent> activityController)
            : base(activityController) {}

        #endregion

        #region Protected members

        protected Camera Camera
        {
            get { return Context.Camera; }
        }

        protected CameraAnimatorComponent CameraAnimator
        {
            get { return Context.CameraAnimator; }
        }

        protected Level LevelData
        {
            get { return Context.LevelData; }
        }

        protected ListAdapter<Node, NodeComponent> NodeListAdapter
        {
            get { return Context.NodeListAdapter; }
        }

        protected AudioManagerComponent AudioManager
        {
            get { return Context.AudioManager; }
        }

        protected void PlayAudioClip(AudioClip clip)
        {
            // A null or destroyed clip is not passed to PlayOneShot; instead W is called with a
            // message.
            if (clip)
                AudioManager.audio.PlayOneShot(clip);
            else
                this.W("Null clip passed.");
        }

        #endregion
    }
}
