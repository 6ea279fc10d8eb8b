/*
 * Swipeable page menu where child pages sit side by side one panel width apart, Update eases the
 * panel toward the current page, and drag events step that page by one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragMenu : MonoBehaviour {

    public Image Target;
    public Sprite[] Sprites;
    public int Count = 3;
    public float Speed = 10f;

    private int current;
    private RectTransform transform;

    private bool canDrag;

    protected void Awake () {

        transform = (RectTransform) this.gameObject.transform;
    }

    protected IEnumerator Start () {

        // Waiting one frame lets layout set rect.width before the children are placed.
        yield return null;

        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild (i).localPosition = i * Vector2.right * transform.rect.width;
            transform.GetChild (i).gameObject.SetActive (true);
        }
    }

    protected void Update () {

        Vector2 target = new Vector2 (-current * transform.rect.width, 0);
        transform.localPosition = Vector3.Lerp (transform.localPosition, target, Time.deltaTime * Speed);
    }

    public void OnDragStart () {
        canDrag = true;
    }

    public void OnDragEnd () {
        canDrag = false;
    }

    public void OnDrag (BaseEventData baseData) {

        if (!canDrag) {
            return;
        }

        PointerEventData data = (PointerEventData) baseData;

        // Any single drag event that moves more than 25 pixels horizontally flips one page; a left
        // swipe (negative delta) advances, for example from page 0 to 1, and the result is clamped
        // to Count-1.
        if (Mathf.Abs (data.delta.x) > 25) {

            current -= (int) Mathf.Sign (data.delta.x);
            current = Mathf.Clamp (current, 0, Count - 1);

            // Further page changes are blocked until OnDragStart fires again, so one gesture moves
            // only one page; Sprites needs at least Count entries.
            canDrag = false;

            Target.sprite = Sprites[current];
        }
    }
}
