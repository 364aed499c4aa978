/*
 * Each frame, moves the object along direction, scaled by deltaTime*sailSpeed and capped at one
 * full direction step.
 */
using UnityEngine;

public class Ship : MonoBehaviour
{
    public float sailSpeed;
    public Vector3 direction;

    void Start()
    {

    }
    void Update()
    {
        transform.position = Vector3.Lerp(transform.position, this.transform.position + direction, Time.deltaTime * sailSpeed);
    }
}
