/*
 * Drops the player after an obstacle hit by lerping y from its current height to placeToFall over
 * timeToFall seconds in a coroutine, keeping the x and z captured at impact.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerDeath : MonoBehaviour
{
    public float timeToFall;
    public float placeToFall;
    Vector3 position;
    float curY;

    public void HandlePlayerCollisionWithObstacle()
    {
        position = transform.position;
        StartCoroutine(DropPlayerDown());
    }

    IEnumerator DropPlayerDown()
    {
        curY = transform.position.y;
        float t = 0f;
        while(t < 1f)
        {
            position = new Vector3(position.x, Mathf.Lerp(curY, placeToFall, t), position.z);
            transform.position = position;
            yield return null;
            // Incremented after the yield, so the first frame stays at curY and the loop may stop
            // just short of placeToFall.
            t += Time.deltaTime / timeToFall;
        }
    }
}
