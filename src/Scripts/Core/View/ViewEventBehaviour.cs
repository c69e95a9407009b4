/*
 * Links view behaviours into a parent-child tree and routes two kinds of events through it. A back
 * key press travels down from a view into its children, with the most recently added child visited
 * first. A game event goes up from a view to its parents. Overrides of OnBackKeyPress and
 * OnGameEvent set stopPropagation to end the walk.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using UnityEngine;

namespace Assets.Scripts.Core.View
{
    [System.Serializable]
    public class ViewEventBehaviour : MonoBehaviour, IViewEventBehavior
    {
        [Header("ViewEvents")]
        [SerializeField, DisableInInspector]
        internal ViewEventBehaviour ParentViewEventBehaviour;

        [SerializeField, DisableInInspector]
        internal List<ViewEventBehaviour> ChildViews;

        public ViewEventBehaviour()
        {
            ChildViews = new List<ViewEventBehaviour>(3);
        }

        public object Context
        {
            get { return this; }
        }

        public IViewEventBehavior ParentView
        {
            get { return ParentViewEventBehaviour; }
        }

        public int ChildCount()
        {
            return ChildViews.Count;
        }

        public IViewEventBehavior GetChildAt(int index)
        {
            if (index < ChildViews.Count && index >= 0)
            {
                return ChildViews[index];
            }
            return null;
        }

        /// <summary>
        /// Only ViewEventBehaviour instances are accepted. The parent link is set even for a child
        /// already in the list, and the result is true only when the child is newly added, so
        /// duplicates are not stored.
        /// </summary>
        public bool AddChildView(IViewEventBehavior viewEventBehavior)
        {
            var v = viewEventBehavior as ViewEventBehaviour;
            if (v == null)
            {
                return false;
            }
            v.ParentViewEventBehaviour = this;

            if (!ChildViews.Contains(v))
            {
                ChildViews.Add(v);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the child's parent link whenever it has one, and returns whether the child was
        /// actually in this view's list.
        /// </summary>
        public bool RemoveChildView(IViewEventBehavior viewEventBehavior)
        {
            var v = viewEventBehavior as ViewEventBehaviour;
            if (v == null)
            {
                return false;
            }
            if (v.ParentView != null)
            {
                v.ParentViewEventBehaviour = null;
            }
            return ChildViews.Remove(v);
        }

        /// <summary>
        /// Returns true whenever a parent exists, whatever the parent's removal reports.
        /// </summary>
        public bool RemoveFromParent()
        {
            if (ParentView != null)
            {
                ParentView.RemoveChildView(this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Depth-first walk: each child's whole subtree runs before the next child, from the last
        /// index down. For children [A, B, C], C's subtree runs first, and a stop anywhere ends the
        /// walk and comes back out as true.
        /// </summary>
        public void PropagateBackKeyPress(out bool stopPropagation)
        {
            OnBackKeyPress(out stopPropagation);

            if (stopPropagation == false)
            {
                for(int child = ChildViews.Count - 1; child >= 0; child--)
                {
                    ChildViews[child].PropagateBackKeyPress(out stopPropagation);
                    if (stopPropagation)
                    {
                        break;
                    }
                }
            }
        }

        public virtual void OnBackKeyPress(out bool stopPropagation)
        {
            stopPropagation = false;
        }

        /// <summary>
        /// With bubbles false only this view handles the event; otherwise it climbs parent by
        /// parent until a handler stops it or the root is reached.
        /// </summary>
        public void PropagateGameEvent(string eventID, bool bubbles = true, object param = null)
        {
            bool stopPropagation;
            OnGameEvent(eventID, out stopPropagation, param);

            if (!stopPropagation && bubbles && (ParentView != null))
            {
                ParentView.PropagateGameEvent(eventID, bubbles, param);
            }
        }

        public virtual void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
        {
            stopPropagation = false;
        }
    }
}
