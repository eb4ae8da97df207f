/*
 * Turns the object each frame so its local up axis points at Pos.
 */
using UnityEngine;


public class OxygenSwitch : MonoBehaviour
{
    public Transform Pos;
    void Update()
    {
        transform.up = Pos.position - transform.position;
    }
}
