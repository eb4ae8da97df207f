/*
 * Keeps a reference to another transform, pos, and checks its distance from it every frame.
 */
using UnityEngine;

public class test : MonoBehaviour
{
    [SerializeField]
    private Transform pos;
    void Start ()
    {
		
	}
	
	void Update ()
    {
        if(Vector2.Distance(pos.position,transform.position)>0.5f)
        {
        }
	}
}
