/*
 * Gives the object a random local rotation at start, then moves it every frame along axis in its
 * own space at speed units per second.
 */
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
    public bool gravity;
    private Vector3 dir;
    public float speed = 30f;
    public Vector3 rotation = Vector3.forward;
    public Vector3 axis = Vector3.forward;

    private void Start()
    {
        dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
        // rotation masks which axes get a random angle; the default keeps only Z.
        dir.Scale(rotation);
        transform.localEulerAngles = dir;
    }

    private void Update()
    {
        transform.Translate(axis * speed * Time.deltaTime, Space.Self);
    }
}
