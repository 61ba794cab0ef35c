/*
 * Drags one object, either a UI element with a CanvasGroup or a world sprite with a trigger
 * BoxCollider2D, and drops it into a DragNDropPlaceholder. OnBeginDrag records the source
 * placeholder in shared static fields and turns off the object's own raycast target so that drops
 * reach what lies beneath it. The placeholder's OnDrop, which the EventSystem calls before
 * OnEndDrag, can swap in a new target. OnEndDrag then moves the object into that placeholder, with
 * or without a tween. If there is no placeholder, the object stays where it was released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DragNDropObject : MonoBehaviour
                             , IBeginDragHandler
			     , IDragHandler
             , IEndDragHandler
{
    const float returnSpeed = 15;

    [Header("Events")]
    [SerializeField]
    public UnityEvent onDragStarted;

    [Header("Events")]
    [SerializeField]
    public UnityEvent onDragCompleted;

    public bool useTweenForReturn = true;

    public LeanTweenType easeType = LeanTweenType.easeInOutCubic;

    /// <summary>
    /// These static fields are shared with DragNDropPlaceholder, so only one drag is tracked at a
    /// time.
    /// </summary>
    public static GameObject draggingObject;
    public static DragNDropPlaceholder currentPlaceholder;

    CanvasGroup group;
    BoxCollider2D bc;
    Vector3 initScale;
    Vector3 tempV3;

    void Awake()
    {
        // An object with a RectTransform is treated as UI and uses a CanvasGroup. Any other object
        // gets a collider, and a Physics2DRaycaster is added to the main camera so that 2D
        // colliders receive pointer events.
        if (GetComponent<RectTransform>() != null)
        {
            group = GetComponent<CanvasGroup>();
            if (group == null)
                group = gameObject.AddComponent<CanvasGroup>();
        }
        else
        {
            if (Camera.main.gameObject.GetComponent<Physics2DRaycaster>() == null)
            {
                Camera.main.gameObject.AddComponent<Physics2DRaycaster>();
            }

            bc = GetComponent<BoxCollider2D>();
            if (bc == null)
            {
                bc = gameObject.AddComponent<BoxCollider2D>();
            }
            bc.isTrigger = true;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        draggingObject = gameObject;
        // The starting placeholder is the fallback target. If no other placeholder accepts the
        // drop, the object tweens back into it.
        currentPlaceholder = transform.parent ? transform.parent.GetComponent<DragNDropPlaceholder>() : null;
        initScale = transform.localScale;

        if (currentPlaceholder != null)
        {
            // The object is detached from its placeholder while dragging and keeps its world
            // position, so it is not clipped or laid out by it.
            transform.SetParent(transform.root, true);
        }

        if(bc && transform.parent)
        {
            tempV3 = transform.localScale;
            // Each axis is divided by the parent's world scale, so a local scale of 2 under a
            // parent scaled 4 becomes 0.5.
            tempV3.x /= transform.parent.lossyScale.x;
            tempV3.y /= transform.parent.lossyScale.y;
            tempV3.z /= transform.parent.lossyScale.z;
            transform.localScale = tempV3;
        }

        if (group)
        {
            // With its own raycast target disabled, the pointer hits the placeholder under the
            // object instead of the object itself.
            group.blocksRaycasts = false;
        }

        if (bc)
        {
            bc.enabled = false;
        }

        onDragStarted.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // A UI element on a canvas with no event camera (screen-space overlay) lives in screen pixels.
        if (group && eventData.pressEventCamera == null)
            transform.position = Input.mousePosition;
        else
            transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (group)
        {
            group.blocksRaycasts = true;
        }

        if(bc)
        {
            bc.enabled = true;
        }

        // With no placeholder at all, the object keeps its dropped position and only its scale is
        // restored.
        if (currentPlaceholder == null)
        {
            transform.localScale = initScale;
            draggingObject = null;
            return;
        }

        if (useTweenForReturn)
        {
            // The tween lasts the distance divided by 15, capped at 0.4 s. A distance of 3 gives
            // 0.2 s and a distance of 30 gives 0.4 s.
            float d = Vector2.Distance(transform.position, currentPlaceholder.transform.position);
            LeanTween.move(gameObject, 
                           currentPlaceholder.transform.position, 
                           Mathf.Clamp(d / returnSpeed, 0, 0.4f)).setEase(easeType).setOnComplete(CompleteDrag).setIgnoreTimeScale(true);
        }
        else
        {
            CompleteDrag();
        }


    }

    /// <summary>
    /// The object is reparented without keeping its world position, so zero local position centres
    /// it in the placeholder. The bool passed to onItemDropped is the allowed-list check and is
    /// sent even when onlyAllowedObjects is off.
    /// </summary>
    void CompleteDrag()
    {
        transform.SetParent(currentPlaceholder.transform, false);
        transform.localPosition = Vector3.zero;
        transform.localScale = initScale;
        onDragCompleted.Invoke();
        currentPlaceholder.onItemDropped.Invoke(gameObject, 
                                                currentPlaceholder.CheckAllowedObjects(this));

        draggingObject = null;
    }
}
