/*
 * Destroys whatever object enters this trigger.
 */
using UnityEngine;

public class ThunderDes : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Destroy(collision.gameObject);

    }
}
