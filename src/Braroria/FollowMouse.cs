/*
 * Drags UI items with the pointer. A single instance, set in Start, moves itself under the mouse
 * each frame, and StartFollowing reparents an item beneath it. Ending the drag, through
 * StopFollowing or the Destroy button, returns the item to its remembered parent, either directly
 * or animated by the transition.
 */
using Braroria;
using UnityEngine;

namespace Braroria
{
    public class FollowMouse : MonoBehaviour
    {
    	public delegate void SnapBackFinished();

        public static FollowMouse Instance;
        [HideInInspector]
        public Transform transform;

        public TransitionalObject transition;
        public Canvas canvas;
        [HideInInspector]
        public Transform oldParent;
        [HideInInspector]
        public Transform currentObject;
        [HideInInspector]
        public bool ignoreInput;
    	public SnapBackFinished snapFinishedDelegate;

    	public bool hasObject {
    		get {
    			return currentObject != null;
            }
        }

    	// Use this for initialization
    	void Start ()
        {
            Instance = this;
            transform = base.transform;
    	}

    	// Update is called once per frame
    	void Update ()
        {
            if (transition == null || transition.State != TransitionalObjects.BaseTransition.TransitionState.TransitionIn)
            {
                Vector2 position;
                // Converts the screen point into the canvas rect's local space through the canvas
                // camera, then back to world space, so the follower sits under the cursor.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out position);
                transform.position = canvas.transform.TransformPoint(position);
            }
            // ignoreInput skips the Destroy button check for exactly one frame, then clears
            // itself.
            if (ignoreInput)
            {
                ignoreInput = false;
                return;
            }
            if (currentObject != null && CnControls.CnInputManager.GetButtonDown("Destroy"))
            {
                SnapBack(); 
            }
    	}

        /// <summary>
        /// With a transition, the item is reparented at once but keeps its current offset, and the
        /// transition animates it to local zero. The delegate is not called here in that case.
        /// Without a transition, the item jumps to zero and the delegate runs immediately. Either
        /// way, a stack split on a DraggableGridItem is cancelled.
        /// </summary>
        private void SnapBack()
        {
    		if (transition != null) 
            {
    			currentObject.SetParent (oldParent);
    			transition.MovingTransition.transform = currentObject;
    			transition.MovingTransition.startPoint = currentObject.localPosition;
    			transition.MovingTransition.endPoint = Vector3.zero;
    			transition.TriggerTransition ();
    		} 
            else
            {
    			currentObject.SetParent (oldParent);
    			currentObject.localPosition = Vector3.zero;
                if (snapFinishedDelegate != null)
                {
                    snapFinishedDelegate();
                }
            }
    		DraggableGridItem item = currentObject.GetComponent<DraggableGridItem> ();
    		if (item != null) {
    			item.CancelSplittingStack ();
    		}
        }

    	public void StartFollowing(Transform currentObject, SnapBackFinished snapFinishedDelegate)
        {
            // The previous parent is stored before reparenting because both snap-back and dropping
            // return the item there.
            oldParent = currentObject.parent;
            currentObject.SetParent(transform);
            this.currentObject = currentObject;
    		this.snapFinishedDelegate = snapFinishedDelegate;
        }

    	public void StartFollowing(Transform currentObject)
    	{
    		StartFollowing (currentObject, null);
        }

    	public void StopFollowing (bool snapBack)
    	{
            if (currentObject != null)
            {
                if (snapBack)
                {
                    SnapBack();
                }
                else
                {
                    // Dropping without snap-back still returns the item to its stored parent at
                    // local zero, stops any running transition, and runs the delegate at once.
                    currentObject.SetParent(oldParent);
                    currentObject.localPosition = Vector3.zero;
    				currentObject = null;
    				if (transition != null) {
    					transition.Stop ();
    				}
    				if (snapFinishedDelegate != null) {
    					snapFinishedDelegate ();
                    }
                }
                currentObject = null;
            }
    	}

    	public void SnapToNewParent (Transform newParent)
    	{
    		// Only the return target changes. The item stays under the follower until the drag
    		// ends.
    		oldParent = newParent;
        }
    }
}
