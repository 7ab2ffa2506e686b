/*
 * Focuses the camera on the given goal node once when constructed, then calls Orbit on every
 * update for as long as the activity runs.
 */
using Hackeon.Components;
using DalmeLio.Unity.UI;

namespace Hackeon.UI.Activities
{
    public class CompleteActivity : HackeonActivity
    {
        public CompleteActivity(ActivityController<HackeonSceneAdapterComponent> activityController, NodeComponent goalNode) : base(activityController)
        {
            Context.CameraAnimator.SetFocus(goalNode);
        }

        #region ActivityController<HackeonSceneAdapterComponent>.Activity overrides

        protected override void Update()
        {
            base.Update();

            Context.CameraAnimator.Orbit(0.25f, 0.0f);
        }

        #endregion
    }
}
