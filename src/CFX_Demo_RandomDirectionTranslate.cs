/*
 * Moves the object every frame along a direction chosen once at start, optionally adding gravity
 * to its motion.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
    public bool gravity;
    private Vector3 dir;
    public float speed = 30f;
    public Vector3 baseDir = Vector3.zero;
    public Vector3 axis = Vector3.forward;

    private void Start()
    {
        // The random vector is normalized, then masked per axis by axis and offset by baseDir, so
        // with axis = forward only the Z part remains.
        dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)).normalized;
        dir.Scale(axis);
        dir += baseDir;
    }

    private void Update()
    {
        transform.Translate(dir * speed * Time.deltaTime);
        if (gravity)
        {
            transform.Translate(Physics.gravity * Time.deltaTime);
        }
    }
}
