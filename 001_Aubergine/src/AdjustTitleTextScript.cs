/*
 * Moves the object to a screen-relative x once at start, shrinks it on narrower screens, and then
 * reapplies that position every frame with the current depth.
 */
using UnityEngine;

public class AdjustTitleTextScript : MonoBehaviour
{
    public float depth;
    private Vector3 pos;
    public int offset = 10;

    void Start()
    {
        var wp = Camera.main.ScreenToWorldPoint(new Vector3(offset, 0, 0));
        pos = transform.localPosition;
        pos.x = wp.x;
        transform.localPosition = pos;

        // A 4:3 screen has aspect 1.33, which is below 1.5, so it gets the smaller scale.
        if (Camera.main.aspect < 1.5f)
        {
            var scale = transform.localScale;
            scale.x = scale.y = .1f;
            transform.localScale = scale;
        }
    }
    void Update()
    {
        // The x and y set in Start are written back every frame, so any other change to them does
        // not last.
        pos.z = depth;
        transform.localPosition = pos;
    }
}
