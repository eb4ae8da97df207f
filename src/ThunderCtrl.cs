/*
 * Loops thunder strikes. Each strike plays one of the armatures once and lights the particles two
 * seconds before that animation ends. It then schedules the next strike three to six whole seconds
 * later.
 */
using UnityEngine;
using DragonBones;

public class ThunderCtrl : MonoBehaviour
{
    private Vector3 selfPos;
    [SerializeField] private UnityArmatureComponent[] _thunderDB;
    private ParticleSystem _light;
    void Start()
    {
        _light = GetComponentInChildren<ParticleSystem>();
        selfPos = transform.localPosition;
        CreateThunder();
    }

    void CreateThunder()
    {
        // Snaps back to the local position saved in Start, undoing any movement since the last
        // strike.
        transform.localPosition = selfPos;
        int index = Random.Range(0,_thunderDB.Length);
        _thunderDB[index].animation.Play("Idle1",1);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(_thunderDB[index].animation.GetState("Idle1").totalTime-2, () =>
         {
             _light.Play();
         });
        // Integer range, so the delay is 3, 4, 5 or 6 seconds. The strike reschedules itself
        // through the callback with no end condition.
        int time = Random.Range(3, 7);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time, () =>
         {
             CreateThunder();
         });
    }
}
