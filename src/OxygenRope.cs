/*
 * Draws a rope through this object's children with a LineRenderer, with one point per child. Each
 * frame the last point is pinned to _endPos instead of the last child.
 */
using UnityEngine;

public class OxygenRope : MonoBehaviour
{
    private LineRenderer _line;
    [SerializeField] private Transform _endPos;
    void Start()
    {
        _line = GetComponent<LineRenderer>();
        _line.positionCount = transform.childCount;
    }

    
    void Update()
    {
        for (int i = 0; i < transform.childCount-1; i++)
        {
            _line.SetPosition(i, transform.GetChild(i).position);
        }
        // With 4 children, points 0 to 2 follow children 0 to 2 and point 3 follows _endPos.
        _line.SetPosition(transform.childCount-1, _endPos.position);
    }
}
