using UnityEngine;

/// <summary>
/// Moves its object by the amount asked without passing into the colliders on collisionMask. Rays
/// are cast from the edges of the BoxCollider2D, inset by a small skin, along the horizontal and
/// then the vertical part of each move, and the move is shortened at what they hit. A slope no
/// steeper than maxClimbAngle turns the horizontal move into a move up along it.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class Controller2D : MonoBehaviour
{
    const float skinWidth = 0.015f;

    public LayerMask collisionMask;
    public int horizontalRayCount = 4;
    public int verticalRayCount = 4;
    public float maxClimbAngle = 80;

    public CollisionInfo collisions;

    BoxCollider2D box;

    public struct CollisionInfo
    {
        public bool above, below;
        public bool climbingSlope;
        public float slopeAngle;
    }

    void Awake()
    {
        box = GetComponent<BoxCollider2D>();
    }

    public void Move(Vector3 velocity)
    {
        collisions = new CollisionInfo();
        Bounds bounds = box.bounds;
        Vector2 min = new Vector2(bounds.min.x + skinWidth, bounds.min.y + skinWidth);
        Vector2 max = new Vector2(bounds.max.x - skinWidth, bounds.max.y - skinWidth);
        if (velocity.x != 0)
        {
            HorizontalCollisions(ref velocity, min, max);
        }
        if (velocity.y != 0)
        {
            VerticalCollisions(ref velocity, min, max);
        }
        transform.position += velocity;
    }

    void HorizontalCollisions(ref Vector3 velocity, Vector2 min, Vector2 max)
    {
        float directionX = Mathf.Sign(velocity.x);
        float rayLength = Mathf.Abs(velocity.x) + skinWidth;
        float spacing = (max.y - min.y) / (horizontalRayCount - 1);
        for (int i = 0; i < horizontalRayCount; i++)
        {
            // The lowest ray first, so that a slope at the feet is found before it blocks a higher one.
            Vector2 origin = new Vector2(directionX > 0 ? max.x : min.x, min.y + spacing * i);
            RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.right * directionX, rayLength, collisionMask);
            if (!hit)
            {
                continue;
            }
            float angle = Vector2.Angle(hit.normal, Vector2.up);
            if (i == 0 && angle <= maxClimbAngle)
            {
                ClimbSlope(ref velocity, angle);
            }
            if (!collisions.climbingSlope || angle > maxClimbAngle)
            {
                velocity.x = (hit.distance - skinWidth) * directionX;
                rayLength = hit.distance;
            }
        }
    }

    void ClimbSlope(ref Vector3 velocity, float angle)
    {
        float distance = Mathf.Abs(velocity.x);
        float climbY = Mathf.Sin(angle * Mathf.Deg2Rad) * distance;
        // A jump that already rises faster than the slope keeps its own course.
        if (velocity.y <= climbY)
        {
            velocity.y = climbY;
            velocity.x = Mathf.Cos(angle * Mathf.Deg2Rad) * distance * Mathf.Sign(velocity.x);
            collisions.below = true;
            collisions.climbingSlope = true;
            collisions.slopeAngle = angle;
        }
    }

    void VerticalCollisions(ref Vector3 velocity, Vector2 min, Vector2 max)
    {
        float directionY = Mathf.Sign(velocity.y);
        float rayLength = Mathf.Abs(velocity.y) + skinWidth;
        float spacing = (max.x - min.x) / (verticalRayCount - 1);
        for (int i = 0; i < verticalRayCount; i++)
        {
            // Cast from where the horizontal part of the move has already taken the box.
            Vector2 origin = new Vector2(min.x + spacing * i + velocity.x, directionY > 0 ? max.y : min.y);
            RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.up * directionY, rayLength, collisionMask);
            if (hit)
            {
                velocity.y = (hit.distance - skinWidth) * directionY;
                rayLength = hit.distance;
                collisions.below |= directionY < 0;
                collisions.above |= directionY > 0;
            }
        }
    }
}
