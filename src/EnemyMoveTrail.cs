/*
 * Flies an enemy bullet along its local right axis and destroys it after 1.5 seconds.
 */
using UnityEngine;

public class EnemyMoveTrail : MonoBehaviour
{
    public int moveSpeed = 230;
    public int damage;
    void Update()
    {
        transform.Translate(Vector3.right * Time.deltaTime * moveSpeed, Space.Self);
        Destroy(gameObject, 1.5f);
    }
}
