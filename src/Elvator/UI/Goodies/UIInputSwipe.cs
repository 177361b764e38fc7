/*
 * Turns a press-and-drag on the attached object into a single swipe direction and passes it to a
 * configured action. OnPress starts a Swipe on touch down and drops it on release, and OnDrag
 * feeds each drag delta into it. Once the total passes the threshold, the direction is sent and
 * the swipe ends, so each press fires the action at most once.
 */
using UnityEngine;

using JaldaTor.Control;

using Elvator.Services;
using Elvator.UI.Master;

namespace Elvator.UI.Goodies
{
    public class UIInputSwipe : MonoBehaviour
    {
        /// <summary>
        /// When unset, presses and drags are ignored entirely.
        /// </summary>
        public UIAction action;
        private Swipe currentSwipe;

        public class Swipe
        {
            public enum Direction
            {
                NONE = 0,
                LEFT,
                RIGHT,
                DOWN,
                UP
            }

            /// <summary>
            /// Drag distance, in the units of the drag deltas, that either axis must exceed before
            /// a direction is reported.
            /// </summary>
            const float EXECUTE_THRESHOLD = 100F;

            private Vector2 cumulativeDragAmount;

            public Swipe()
            {
            }

            /// <summary>
            /// Horizontal is checked first, so a drag totalling (120, 150) reports RIGHT even
            /// though its vertical part is larger, while (30, -101) reports DOWN.
            /// </summary>
            public Swipe.Direction Add(Vector2 delta)
            {
                cumulativeDragAmount += delta;

                if (Mathf.Abs(cumulativeDragAmount.x) > EXECUTE_THRESHOLD)
                {
                    if (cumulativeDragAmount.x > 0)
                    {
                        return Swipe.Direction.RIGHT;
                    }
                    else
                    {
                        return Swipe.Direction.LEFT;
                    }
                }
                else if (Mathf.Abs(cumulativeDragAmount.y) > EXECUTE_THRESHOLD)
                {
                    if (cumulativeDragAmount.y > 0)
                    {
                        return Swipe.Direction.UP;
                    }
                    else
                    {
                        return Swipe.Direction.DOWN;
                    }
                }
                else
                {
                    return Swipe.Direction.NONE;
                }
            }
        }

        private void Awake()
        {
        }

        private void OnPress(bool isDown)
        {
            if (this.action == null)
            {
                return;
            }

            if (isDown)
            {
                // A second press while a swipe is active is ignored, so the accumulated drag is
                // not reset.
                if (this.currentSwipe != null)
                {
                    return;
                }

                this.currentSwipe = new Swipe();
            }
            else
            {
                if (this.currentSwipe == null)
                {
                    return;
                }

                this.currentSwipe = null;
            }
        }

        private void OnDrag(Vector2 delta)
        {
            if (this.action == null)
            {
                return;
            }

            if (this.currentSwipe == null)
            {
                return;
            }

            Swipe.Direction swipeDirection = this.currentSwipe.Add(delta);

            if (swipeDirection == Swipe.Direction.NONE)
            {
                return;
            }
            else
            {
                // The swipe is cleared before the action runs, so further drags in the same press
                // do nothing until a new press begins.
                this.currentSwipe = null;
            }

            this.action.ExecuteWithArgs(new object[] { swipeDirection });
        }
    }
}
