/*
 * Drifts the glass sideways forever. It moves to a random x from -15 to 14 over one second, then
 * waits 6 to 8 whole seconds. It then slides off to x 30, jumps back to x -30 and starts again.
 */
using UnityEngine;
using DG.Tweening;

public class GlassCtrl : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        MoveGlass();
    }

    private void OnDisable()
    {
    }
    void MoveGlass()
    {
        // The integer Random.Range excludes its upper bound, so 15 is never picked.
        int randomPos = Random.Range(-15, 15);
        transform.DOMoveX(randomPos, 1);

        int randomTime = Random.Range(6, 9);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(randomTime, ()=> 
        {
            transform.DOMoveX(30, 1).onComplete= delegate 
            {
                transform.DOMoveX(-30, 0);
                MoveGlass();
            };
        });
    }
}
