/*
 * When a particle hits the heart, its first child grows to double size, plays a sound and shrinks
 * back. The collider is off during the grow so hits don't stack.
 */
using UnityEngine;
using DG.Tweening;

public class kindheartCtrl : MonoBehaviour
{
    Transform _child;
    // Use this for initialization
    void Start()
    {
        _child = transform.GetChild(0);
    }

    private void OnParticleCollision(GameObject other)
    {
        GetComponent<Collider2D>().enabled = false;
        _child.DOScale(2, 0.2f).onComplete = () =>
        {
            AudioManager.Instance.PlayEffect("咚", false);
            GetComponent<Collider2D>().enabled = true;
            _child.DOScale(1, 0.1f);
        };
    }
}
