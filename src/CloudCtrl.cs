/*
 * Drifts a cloud sideways at a random speed, clouds that start right of zero moving left, and
 * snaps it back to its start once |x| passes 50.
 */
using UnityEngine;

public class CloudCtrl : MonoBehaviour
{
    private Vector3 _selfPos;
    private int _speed;

    void Start()
    {
        _selfPos = transform.position;
        // Integer Random.Range excludes the max, so speed is 1 to 4 units per second.
        _speed = Random.Range(1, 5);
        if (_selfPos.x > 0f)
            _speed *= -1;
    }

    
    void Update()
    {
        transform.position += new Vector3(_speed, 0f, 0f) * Time.deltaTime;
        if(Mathf.Abs(transform.position.x) > 50f)
        {
            transform.position = _selfPos;
        }
    }
}
