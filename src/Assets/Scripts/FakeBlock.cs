/*
 * Each frame, makes the block's sprite fully transparent while the launcher's position lies on or
 * inside its collider, and fully opaque otherwise.
 */
using UnityEngine;

public class FakeBlock : MonoBehaviour
{
    SpriteRenderer renderer;
    Launcher launcher;
    Collider2D collider;
    // Start is called before the first frame update
    void Start()
    {
        renderer = GetComponent<SpriteRenderer>();
        launcher = GameObject.FindObjectOfType<Launcher>();
        collider = GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // ClosestPoint returns the query point itself when that point is inside the collider, so a
        // distance of exactly zero means the launcher overlaps the block.
        if (Vector2.Distance(launcher.transform.position,collider.ClosestPoint(launcher.transform.position)) != 0)
        {
            // Only alpha changes; the sprite keeps its red, green and blue values.
            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, 1);
        }
        else
        {
            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, 0);
        }
    }
}
