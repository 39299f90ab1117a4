/*
 * Keeps this object 0.9 units below the player's position, set once in Start and then again every
 * frame.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    public GameObject player;
    private Vector3 position;

    void Start()
    {
        position = player.transform.position;
        transform.position = new Vector3(position.x, position.y - 0.9f, position.z);
    }

    void Update()
    {
        position = player.transform.position;
        transform.position = new Vector3(position.x, position.y - 0.9f, position.z);   
    }
}
