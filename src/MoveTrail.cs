/*
 * Flies a squad bullet along its local left axis, toward the enemies' side, and destroys it after
 * 1.5 seconds; the twin of EnemyMoveTrail.
 */
using UnityEngine;

public class MoveTrail : MonoBehaviour
{
    public int moveSpeed = 230;
    public int damage;
    void Update()
    {
        transform.Translate(Vector3.left * Time.deltaTime * moveSpeed, Space.Self);
        Destroy(gameObject, 1.5f);
    }
}
