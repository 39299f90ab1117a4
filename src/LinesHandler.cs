/*
 * Draws a tapering line ahead of the player while the left mouse button is held and
 * Utilities.CAN_CREATE_PATH is set. Each frame, the mouse is projected onto the z = 0 plane. The
 * point is moved to a fixed x ahead of the player and has its y clamped to the borders from
 * defineBorders. It is then appended as a LineRenderer vertex. Releasing the button clears
 * lastPointExists, so the next press empties the line and starts again. The line's end width comes
 * from HandleWidth: the lower the point, the wider the line.
 */
using UnityEngine;

public class LinesHandler : MonoBehaviour
{
    public Color c1 = Color.yellow;
    public Color c2 = Color.red;
    public GameObject player;

    private GameObject lineGO;
    private LineRenderer lineRenderer;
    private int vertexCount;
    private Vector3 playerSize;
    private float topBorder;
    private float bottomBorder;
    private Vector3 lastDotPosition;
    private bool lastPointExists;
    private float belowMamoth = 0.2f;
    private float distanceFromPlayer = 3;
    private float maxY = 2;
    private float currentWidth;
    private Shader shader;

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        // The line starts empty; vertices are only added while the button is held.
        lineRenderer.SetVertexCount(0);
        defineBorders();
        lineRenderer.sortingLayerName = "Player";
        // Order -1 draws the line behind renderers at order 0 in the "Player" sorting layer.
        lineRenderer.sortingOrder = -1;
    }

    void Update()
    {
        if (Utilities.CAN_CREATE_PATH)
        {
            // GetMouseButton is also true on the press frame, so this branch runs on every frame
            // the button is down.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
            {
                Ray ray3d = Camera.main.ScreenPointToRay(Input.mousePosition);
                // Moves from the ray origin along its direction until z reaches 0, giving the
                // point where the mouse ray meets the z = 0 plane.
                Vector3 currentMousePosition = ray3d.origin - ray3d.direction / ray3d.direction.z * ray3d.origin.z;
                // The x ignores the mouse and stays distanceFromPlayer ahead of the player; y is
                // kept between bottomBorder and topBorder.
                currentMousePosition = new Vector3(player.transform.position.x + distanceFromPlayer, Mathf.Clamp(currentMousePosition.y, bottomBorder, topBorder), currentMousePosition.z);
                currentWidth = HandleWidth(currentMousePosition.y);
                // On the first frame of a press, the point is only remembered and the old line is
                // wiped, so that point never becomes a vertex.
                if (!lastPointExists)
                {
                    lastDotPosition = currentMousePosition;
                    lastPointExists = true;
                    lineRenderer.SetVertexCount(0);
                    vertexCount = 0;
                }
                else
                {
                    // Identical consecutive points add no vertex.
                    if (currentMousePosition != lastDotPosition)
                    {
                        // Limits each step to maxY: with the last y at 0 and the mouse at 3.5, the
                        // new y becomes 2.
                        if (Mathf.Abs(currentMousePosition.y - lastDotPosition.y) > maxY)
                        {
                            if (currentMousePosition.y > lastDotPosition.y)
                            {
                                currentMousePosition = new Vector3(currentMousePosition.x, lastDotPosition.y + maxY, currentMousePosition.z);
                            }
                            else
                            {
                                currentMousePosition = new Vector3(currentMousePosition.x, lastDotPosition.y - maxY, currentMousePosition.z);
                            }
                        }
                        lineRenderer.SetVertexCount(vertexCount + 1);
                        // The whole line runs from zero width at its first vertex to the width for
                        // the newest point's height.
                        lineRenderer.SetWidth(0, currentWidth);
                        // The vertex is drawn belowMamoth lower, but lastDotPosition keeps the
                        // unshifted y, so the step limit compares unshifted values.
                        lineRenderer.SetPosition(vertexCount, new Vector3(currentMousePosition.x, currentMousePosition.y - belowMamoth, currentMousePosition.z));
                        vertexCount++;
                        lastDotPosition = currentMousePosition;
                        lastPointExists = true;
                    }
                }
            }
            else
            {
                // The reset happens only on the release frame.
                if (Input.GetMouseButtonUp(0))
                {
                    lastPointExists = false;
                }
            }
        }
    }

    void defineBorders()
    {
        playerSize = player.GetComponent<SpriteRenderer>().bounds.size;
        // The z distance from the camera to this object is used so that viewport corners map onto
        // this object's plane.
        float depth = (transform.position - Camera.main.transform.position).z;
        bottomBorder = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, depth)).y + 0.3f;
        // With the screen's top edge at y = 6 and a player 1 unit tall, topBorder is 6 / 3 - 1 =
        // 1.
        topBorder = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, depth)).y / 3 - playerSize.y;
    }

    /// <summary>
    /// Maps a height to a width in 0.5-unit bands below topBorder. With topBorder = 1, a height of
    /// 0.7 gives 0.3 and a height of -0.8 gives 0.6. Update's clamp means the first branch is only
    /// taken at exactly topBorder.
    /// </summary>
    float HandleWidth(float height)
    {
        if (height >= topBorder)
        {
            return 0.2f;
        }
        else if (height < topBorder && height > topBorder - 0.5f)
        {
            return 0.3f;
        }
        else if (height < topBorder - 0.5f && height > topBorder - 1.0f)
        {
            return 0.4f;
        }
        else if (height < topBorder - 1.0f && height > topBorder - 1.5f)
        {
            return 0.5f;
        }
        else if (height < topBorder - 1.5f && height > topBorder - 2.0f)
        {
            return 0.6f;
        }
        else
        {
            return 0.7f;
        }
    }
}
