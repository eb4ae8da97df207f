/*
 * Works as an eraser. Each collider tagged "ItemCol" that touches this object counts off one stain
 * and is hidden. When stainCount reaches zero, sr fades in from transparent in Update, and once it
 * is opaque the script sends "FINISH_STEP" and postFinished. The sound and particles play on every
 * stain hit, not only the last.
 */
using DG.Tweening;
using UnityEngine;

public class HandlerCollider : MonoBehaviour
{
    // Start is called before the first frame update

    public int stainCount;

    public string postFinished = string.Empty;

    public SpriteRenderer sr;

    private bool brushOver;

    public bool DestroyOnOver;
    public GameObject DestroyObj; //销毁该物体.

    public string AudioEffect;

    public ParticleSystem TargetPs;

    void Start()
    {
        // Starts fully transparent, and the fade in Update brings it up.
        sr.material.color = new Color(1f, 1f, 1f, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (brushOver) //刷牙 橡皮擦功能
        {
            Color c = sr.material.color;
            // Adding deltaTime raises alpha by 1 per second, so the fade takes about one second.
            c.a += Time.deltaTime;
            sr.material.color = c;
            if (c.a >= 1)
            {
                brushOver = false;

                if(DestroyOnOver)
                {
                    // DestroyObj goes one second after the fade ends, not at once.
                    Destroy(DestroyObj, 1f);
                }

                MessageCenter.DispatchMessage("FINISH_STEP");
                MessageCenter.DispatchMessage(postFinished);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "ItemCol")
        {
            stainCount--;
            collision.gameObject.SetActive(false);
            // With stainCount 3, the third stain hit starts the fade.
            if (stainCount <= 0)
            {
                //开始处理其他逻辑
                brushOver = true;
                Debug.Log("完成橡皮擦功能");

                if (Singleton<Finger_Tips>.Instance != null)
                {
                    Singleton<Finger_Tips>.Instance.CloseFinger();
                }                                
            }

            if (!string.IsNullOrEmpty(AudioEffect))
            {
                Debug.Log("橡皮擦功能对应音效");
                Singleton<AudioManager>.Instance.PlayEffect(AudioEffect);
            }


            if(TargetPs != null)
            {
                TargetPs.Play();
            }
        }
    }

}
