/*
 * Marks a drop target for DragNDropObject. OnDrop claims the drag by writing itself into the
 * shared currentPlaceholder, provided the slot has room and any allowed-object filter passes. The
 * dragged object's own end-of-drag code then does the actual move.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DragNDropPlaceholder : MonoBehaviour
				  , IDropHandler
{
    [System.Serializable]
    public class GOBoolUnityEvent : UnityEvent<GameObject, bool> { }

    public bool allowMultipleObjects;

	public bool onlyAllowedObjects;
	public DragNDropObject[] allowedObjects;

    [SerializeField]
	public GOBoolUnityEvent onItemDropped;

	public DragNDropObject item
    {
        get
        {
            // GetComponentInChildren also searches this object itself. The child count check only
            // skips that search when the slot has no children.
            if (transform.childCount > 0)
            {
                return transform.GetComponentInChildren<DragNDropObject>();
            }
            return null;
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        // The slot accepts when it allows several objects or is empty, and then either when
        // filtering is off or when the dragged object is in the allowed list.
        if (allowMultipleObjects || item == null)
            if ((onlyAllowedObjects && DragNDropObject.draggingObject != null && CheckAllowedObjects(DragNDropObject.draggingObject.GetComponent<DragNDropObject>())) || !onlyAllowedObjects)
            {
                DragNDropObject.currentPlaceholder = this;
            }
    }

    /// <summary>
    /// The check compares each entry by Equals and returns false for an empty list.
    /// </summary>
    public bool CheckAllowedObjects(DragNDropObject dObject)
    {
        foreach (DragNDropObject obj in allowedObjects)
        {
            if (obj.Equals(dObject))
            {
                return true;
            }
        }
        return false;
    }
}
