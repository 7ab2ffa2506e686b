/*
 * Keeps a stack of activities and feeds Unity's per-frame calls and mouse input only to the top
 * one. Push, replace and pop fire the lifecycle hooks in a fixed order on the activities involved.
 * Update turns raw button state into down, up, click, drag and wheel events with a small
 * per-button state machine. Activities reach the shared context and input through their
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalmeLio.Unity.Activities;
using UnityEngine;

// An Activity is like an Activity on Android: there are basic methods for lifecycle (open, suspend, resume, close) and updates.

namespace DalmeLio.Unity.UI
{
    public class ActivityController<TContext> where TContext : IActivityContext
    {
        /// <summary>
        /// Base for screens; subclasses override the empty hooks they need and call Open,
        /// OpenReplaceTop or Close to move themselves on the controller's stack.
        /// </summary>
        public class Activity
        {
            readonly ActivityController<TContext> _controller;
            protected Activity(ActivityController<TContext> controller)
            {
                _controller = controller;
            }

            Activity()
            {}

            /// <summary>
            /// Sentinel with no controller; all its hooks are empty, so dispatch to an empty stack
            /// does nothing.
            /// </summary>
            internal static readonly Activity Null = new Activity();
           
            public void Open()
            {
                Controller.Stack.PushActivity(this);
            }

            public void OpenReplaceTop()
            {
                Controller.Stack.ReplaceTopActivity(this);
            }

            public void Close()
            {
                // There is some danger to this - if sometihng has been pushed on top of us, we don't bother closing ourselves!
                if (!ReferenceEquals(this, Controller.Stack.Current))
                    this.W("Tried to close activity, but it is not the current activity!  Stack: {0}", Controller.Stack.ToString());
                else
                    Controller.Stack.PopActivity();
            }


            protected internal ActivityController<TContext> Controller { get { return _controller; } }
            protected internal TContext Context { get { return _controller._context; } }
            protected internal IInput Input { get { return _controller._context.Input; } }

            /// <summary>
            /// OnOpened and OnClosed run once per push and per pop or replace; OnActivated and
            /// OnDeactivated run whenever the activity gains or loses the top, and OnSuspended and
            /// OnResumed run only when another activity covers or uncovers it.
            /// </summary>
            protected internal virtual void OnOpened() { }
            protected internal virtual void OnClosed() { }
            protected internal virtual void OnSuspended() { }
            protected internal virtual void OnResumed() { }
            protected internal virtual void OnActivated() { }
            protected internal virtual void OnDeactivated() { }

            /// <summary>
            /// Called by the controller's Update for buttons 0 to 4; drag deltas are differences of
            /// IInput.MousePosition.
            /// </summary>
            protected internal virtual void OnMouseButtonDown(int button) { }
            protected internal virtual void OnMouseButtonUp(int button) { }
            protected internal virtual void OnMouseButtonClick(int button) { }
            protected internal virtual void OnMouseDragStart(int button, Vector3 dragStart, Vector3 thisDelta) { }
            protected internal virtual void OnMouseDragging(int button, Vector3 dragStart, Vector3 thisDelta, Vector3 totalDelta) { }
            protected internal virtual void OnMouseDragEnd(int button, Vector3 dragStart, Vector3 thisDelta, Vector3 totalDelta) { }
            protected internal virtual void OnMouseWheelBack() { }
            protected internal virtual void OnMouseWheelForward() { }

            protected internal virtual void Update() { }
            protected internal virtual void LateUpdate() { }
            protected internal virtual void OnGUI() { }
        }

        public class ActivityStack
        {
            /// <summary>
            /// Returns the Null sentinel rather than null when empty, so callers can dispatch
            /// without checking.
            /// </summary>
            public Activity Current
            {
                get
                {
                    if(_activities.Count > 0)
                        return _activities.Peek(); // NOTE: Meant to just be current
                    else
                        return Activity.Null;
                }
            }

            /// <summary>
            /// Pushing the activity already on top only warns; the check covers just the top, so an
            /// activity deeper in the stack can be pushed again.
            /// </summary>
            public void PushActivity(Activity activity)
            {
                Activity previous;
                if(_activities.Count > 0)
                {
                    previous = _activities.Peek();
                    if(activity == previous)
                    {
                        this.W("Activity {0} is already the top activity.", activity);
                        return;
                    }

                    // Possible gotcha - OnDeactivate will call this.Back/PopUntil -
                    // Will that cause us to pop our stack bad?
                    this.D("Suspending activity {0}.", previous);
                    // The covered activity gets OnDeactivated before OnSuspended, then the new one
                    // gets OnOpened before OnActivated.
                    previous.OnDeactivated();
                    previous.OnSuspended();
                }

                _activities.Push(activity);
                activity.OnOpened();
                activity.OnActivated();

                this.D("Pushed activity {0}.", activity);
                this.D("Activity stack is now {0}.", this);
            }

            // Useful for 'maximize window' i.e from main menu into presentation mode
            public void ReplaceTopActivity(Activity activity)
            {
                // Unlike PopActivity, an empty stack throws here instead of warning.
                if(_activities.Count == 0)
                    throw new InvalidOperationException("Can't replace top activity when there are none!");

                if(activity == this.Current)
                {
                    this.W("Activity {0} is already the top activity.", activity);
                    return;
                }

                // Possible gotcha - OnDeactivate will call this.Back/PopUntil -
                // Will that cause us to pop our stack bad?
                var previous = _activities.Pop();
                this.D("Replacing activity {0} with activity {1}.", previous, activity);
                // The replaced activity is closed, not suspended, and the one beneath it gets no
                // resume, since the new activity takes its place on top.
                previous.OnDeactivated();
                previous.OnClosed();

                _activities.Push(activity);
                activity.OnOpened();
                activity.OnActivated();

                this.D("Pushed activity {0}.", activity);
                this.D("Activity stack is now {0}.", this);
            }

            public void PopActivity()
            {
                if(_activities.Count == 0)
                {
                    this.W("PopActivity(), but there are no activities in the stack.");
                    return;
                }

                var current = _activities.Pop();

                this.D("Popping activity {0}.", current);
                current.OnDeactivated();
                current.OnClosed();

                // Emptying the stack resumes nothing; Current then returns the Null sentinel.
                if(_activities.Count == 0)
                    return;

                var top = _activities.Peek();
                top.OnResumed();
                top.OnActivated();

                this.D("Resumed activity {0}.", top);
            }

            public override string ToString()
            {
                // Stack enumerates top first, so Reverse lists bottom to top, e.g. MainMenu >
                // Settings when Settings is on top.
                var stackNames = _activities.Reverse().Select(a => a.GetType().Name).ToArray();
                var result = string.Join(" > ", stackNames);
                return result;
            }

            readonly Stack<Activity> _activities = new Stack<Activity>();
        }


        const int MOUSE_BUTTON_COUNT = 5;

        readonly TContext _context;
        readonly ActivityStack _stack = new ActivityStack();
        /// <summary>
        /// Per-button drag state: 0 idle, 1 pressed but not yet dragging, 2 dragging.
        /// </summary>
        int[] _dragState = new int[MOUSE_BUTTON_COUNT];
        /// <summary>
        /// The press position and the position at the last drag event, used for the total and
        /// per-event deltas.
        /// </summary>
        Vector3[] _dragStart = new Vector3[MOUSE_BUTTON_COUNT];
        Vector3[] _dragLastPosition = new Vector3[MOUSE_BUTTON_COUNT];

        public ActivityController(TContext context)
        {
            _context = context;
            // Logs the context's DpiSafe value at debug level, rounded to a whole number.
            this.D ("Detected DPI as {0:0}.", context.DpiSafe);
        }

        public ActivityStack Stack 
        {
            get {
                return _stack;
            }
        }

        /// <summary>
        /// Runs the top activity's Update before dispatching input, so if Update pushes or pops,
        /// this frame's input goes to the new top.
        /// </summary>
        public void Update()
        {
            // The currently visible Activity gets the priority on input.  
            _stack.Current.Update();

            for(int i=0; i<MOUSE_BUTTON_COUNT; i++)
            {
                if(_context.Input.GetMouseButtonDown(i))
                {
                    this.D("OnMouseButtonDown({0}).", i);
                    _stack.Current.OnMouseButtonDown(i);

                    // Pressing arms drag detection and records the press point as both start and
                    // last position.
                    _dragState[i] = 1; // starting
                    _dragStart[i] = _context.Input.MousePosition;
                    _dragLastPosition[i] = _context.Input.MousePosition;
                }
                else if(_context.Input.GetMouseButtonUp(i))
                {
                    this.D("OnMouseButtonUp({0}).", i);
                    _stack.Current.OnMouseButtonUp(i);

                    // If we were dragging, new event
                    if(_dragState[i] == 2)
                    {
                        // The release position closes the drag: thisDelta is measured from the
                        // last drag event and totalDelta from the press.
                        var totalDragDistance = _context.Input.MousePosition - _dragStart[i];
                        var thisDragDistance = _context.Input.MousePosition - _dragLastPosition[i];

                        this.D("OnMouseDragEnd({0}).", i);
                        _stack.Current.OnMouseDragEnd(i, _dragStart[i], thisDragDistance, totalDragDistance);
                    }
                    else
                    {
                        this.D("OnMouseButtonClick({0}).", i);
                        // Any release without an active drag counts as a click, even after small
                        // movement under the threshold.
                        _stack.Current.OnMouseButtonClick(i);
                    }

                    // stop any dragging we might have been doing
                    _dragState[i] = 0;
                }
            }

            // Runs after the button events, so a button released this frame is already idle and
            // gets no drag event.
            for(int i=0; i<_dragState.Length; i++)
            {
                var totalDragDistance = _context.Input.MousePosition - _dragStart[i];
                var thisDragDistance = _context.Input.MousePosition - _dragLastPosition[i];
                
                // Movement over 10 units from the press starts a drag: moving from (100,100) to
                // (106,109) is about 10.8, so it starts, and thisDelta equals the total here
                // because the last position is still the press point.
                if(_dragState[i] == 1)
                {
                    // Drag detection
                    if(totalDragDistance.magnitude > 10.0f)
                    {
                        this.D("OnMouseDragStart({0}).", i);
                        _stack.Current.OnMouseDragStart(i, _dragStart[i], thisDragDistance);
                        _dragLastPosition[i] = _context.Input.MousePosition;
                        _dragState[i] = 2;
                    }
                }
                else if(_dragState[i] == 2)
                {
                    // While dragging, an event fires only on frames where the pointer moved since
                    // the last one.
                    if(!Mathf.Approximately(thisDragDistance.sqrMagnitude, 0.0f))
                    {
                        _stack.Current.OnMouseDragging(i, _dragStart[i], thisDragDistance, totalDragDistance);
                        _dragLastPosition[i] = _context.Input.MousePosition;
                    }
                }
            }

            // Only the sign of the scroll axis matters, giving at most one wheel event per frame
            // whatever the amount.
            if(_context.Input.GetAxis("Mouse ScrollWheel") < 0.0f)
            {
                this.D("OnMouseWheelBack().");
                _stack.Current.OnMouseWheelBack();
            }
            else if(_context.Input.GetAxis("Mouse ScrollWheel") > 0.0f)
            {
                this.D("OnMouseWheelForward().");
                _stack.Current.OnMouseWheelForward();
            }
        }

        /// <summary>
        /// Only the top activity gets LateUpdate and OnGUI; covered activities receive no frame
        /// calls.
        /// </summary>
        public virtual void LateUpdate()
        {

            _stack.Current.LateUpdate();
        }

        public virtual void OnGUI()
        {
            _stack.Current.OnGUI();
        }
    }
}
