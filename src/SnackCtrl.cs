/*
 * A draggable snack that feeds a passenger. It sets the passenger's mouth animation on press and
 * release. On trigger contact it shrinks into the mouth, calls that object's HDPassengerCtrl and
 * destroys itself. SetPassengerDB must be called before any mouse event, since both handlers use
 * the armature.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class SnackCtrl : GoodsCtrl
{
    private UnityArmatureComponent _passengerDB;

    public void SetPassengerDB(UnityArmatureComponent DB)
    {
        _passengerDB = DB;
    }

    protected override void PlayVoice()
    {
        // Random.Range(0, 2) returns 0 or 1, so the line plays about half the time.
        if (Random.Range(0, 2) == 0)
        {
            Debug.Log("我要吃这个");
            VoiceManager.Instance.PlayVoices("我要吃这个");
        }
    }
    protected override void OnMouseDown()
    {
        base.OnMouseDown();
        _passengerDB.animation.Play("OpenMouth",1);
    }

    protected override void OnMouseUp()
    {
        base.OnMouseUp();
        // After the snack has been eaten _isMouse is false, so the passenger is not forced back to
        // Idle.
        if (!_isMouse)
            return;
        _passengerDB.animation.Play("Idle", -1);
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        _isMouse = false;
        // Turning off the passenger's collider keeps other snacks from triggering on it.
        collision.enabled = false;
        transform.DOScale(0.2f, 0.3f);
        // Aims 0.4 left and 0.5 above the passenger's pivot while shrinking to 0.2 over the same
        // 0.3 seconds.
        transform.DOMove(collision.transform.position + new Vector3(-0.4f, 0.5f, 0f), 0.3f).onComplete = () =>
          {
              Singleton<AudioManager>.Instance.PlayEffect("吃东西", false);
              Debug.Log("吃东西");
              collision.GetComponent<HDPassengerCtrl>().SetSnackDB();
              Destroy(gameObject);
          };
    }
}
