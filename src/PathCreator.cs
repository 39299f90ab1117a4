using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Creates dots in the scene while the mouse button is down, that together form a path.
/// Rather than converging a lot of Quads together to create a path, each dot in the scene is a point of intersection between
/// a pair of points that composes a Line. From that pair of points, starting and ending, is created a Quad. Then the length
/// of each Quad is changed to be proportional to the distance between mouse positions.
/// </summary>
public class PathCreator : MonoBehaviour {
    public UnityEvent onDecreaseEnergyForPathCreation;
    public UnityEvent onIncreaseEnergyWhenPathIsNotCreated;
    public UnityEvent OnPathCreate;

    /// <summary>
    /// Prefab transform that will feed the dots in the scene.
    /// </summary>
    public Transform PathPrefab;
    /// <summary>
    /// The planeWidth is the width of the Plane Object, before the scaling operation. Here it can be seen as Units, Bits, or
    /// whatever, it doesn't matter, to the scaling between two points to work, it just have to be a multiple of the
    /// planeWidth.
    /// </summary>
    public float planeWidth;
    public float interval;

    private Vector3 lastDotPosition;
    private bool lastPointExists;

    public GameObject player;
    private Vector3 playerSize;
    private float topBorder;
    private float bottomBorder;
    private float offSet = 0.2f;
    private float distanceFromPlayer = 3;
    private float maxY = 2;

    void Start()
    {
        defineBorders();
        lastPointExists = false;
    }

    /// <summary>
    /// CancelInvoke drops the refill timer, so energy only drains while pressed. A piece is
    /// attempted every interval seconds, with a drain every 0.05 s.
    /// </summary>
    public void HandlePlayerMousePressed()
    {
        CancelInvoke();
        InvokeRepeating("CreatePath", 0f, interval);
        InvokeRepeating("DecreaseEnergyForPathCreation", 0, 0.05f);
    }

    /// <summary>
    /// The reset makes the next press start a new chain instead of joining the old end. The refill
    /// runs every 0.5 s until the next press.
    /// </summary>
    public void HandlePlayerMouseRleased()
    {
        lastPointExists = false;
        CancelInvoke();
        InvokeRepeating("IncreseEnergyWhenNotCreatingPath", 0f, 0.5f);
    }

    /// <summary>
    /// Main function of this class, this create the path based on mouse movement.
    /// If it's the first point - to check if there are any points to draw lines to -, it just remembers the point,
    /// because if there were a point already, the second if would be called.
    /// </summary>
    void CreatePath()
    {
        // When this is false, no pieces are made, but the drain timer still runs while pressed.
        if (Utilities.CAN_CREATE_PATH)
        {
            Ray ray3d = Camera.main.ScreenPointToRay(Input.mousePosition);
            Vector3 currentMousePosition = ray3d.origin - ray3d.direction / ray3d.direction.z * ray3d.origin.z;
            currentMousePosition = new Vector3(player.transform.position.x + distanceFromPlayer, Mathf.Clamp(currentMousePosition.y, bottomBorder, topBorder), currentMousePosition.z);

            if (!lastPointExists)
            {
                lastDotPosition = currentMousePosition;
                lastPointExists = true;
                // Fires once per stroke, at its first point, and not while paused.
                if (!Utilities.IS_GAME_PAUSED)
                {
                    OnPathCreate.Invoke();
                }
            }
            else
            {
                // If the mouse has not moved, nothing is spawned.
                if (currentMousePosition != lastDotPosition)
                {
                    // For example, from y 0 toward y 3.5, the next point is placed at y 2.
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
                    CreatePathBetweenTwoPoints(lastDotPosition, currentMousePosition);
                    lastDotPosition = currentMousePosition;
                    lastPointExists = true;
                }
            }
        }
    }

    /// <summary>
    /// Takes the end and start position, calculates the center point between them and creates a dot in the scene with
    /// correct position, rotation and scale,
    /// </summary>
    /// <param name="start">Last position of the mouse</param>
    /// <param name="end">Current position of the mouse</param>
    void CreatePathBetweenTwoPoints(Vector3 start, Vector3 end)
    {
        // Midpoint of the segment. This object moves there too.
        Vector3 center = (end - start) / 2 + start;
        transform.position = center;
        Vector3 quadLocalScale = (end - start);
        Transform go = Instantiate(PathPrefab, center, Quaternion.identity);
        // Turns the prefab's x axis onto the segment.
        go.transform.rotation = Quaternion.FromToRotation(Vector3.right, quadLocalScale);
        // From (0,0) to (3,4): centre (1.5,2), length 5, x scale 5.2. The extra offSet lets
        // neighbours overlap at their shared point.
        go.transform.localScale = new Vector3(quadLocalScale.magnitude + offSet, planeWidth, quadLocalScale.magnitude);
    }

    void defineBorders()
    {
        playerSize = player.GetComponent<SpriteRenderer>().bounds.size;
        float depth = (transform.position - Camera.main.transform.position).z;
        // Keeps the path at least planeWidth above the screen's bottom edge.
        bottomBorder = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, depth)).y + planeWidth;
        topBorder = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, depth)).y / 3 - playerSize.y;
    }

    void DecreaseEnergyForPathCreation()
    {
        onDecreaseEnergyForPathCreation.Invoke();
    }

    void IncreseEnergyWhenNotCreatingPath()
    {
        onIncreaseEnergyWhenPathIsNotCreated.Invoke();
    }

    public void OnPlayerCollisionWithObstacle()
    {
        // Stops new pieces. Nothing in this class sets the flag true again.
        Utilities.CAN_CREATE_PATH = false;
    }
}
