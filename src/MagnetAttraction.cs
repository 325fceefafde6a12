/*
 * When a collider tagged "Piece" enters this trigger, DOTween moves its Rigidbody to this object's
 * position over four seconds.
 */
using DG.Tweening;
using UnityEngine;

public class MagnetAttraction : MonoBehaviour
{
    private void OnTriggerEnter(Collider piece)
    {
        if (piece.tag == "Piece")
        {
            Debug.Log("Piece");
            var body = piece.gameObject.GetComponent<Rigidbody>();
            body.DOMove(transform.position, 4f, false);
        }
    }
}
