/*
 * Plays a looping hint gesture. Each cycle puts the hand at a start point, fades it in, shrinks it
 * as a press, slides it to the end point, then grows and fades it out before starting again. Each
 * cycle reads _startPos, _endPos and _isHandMove afresh, so ModifyPos and OnStopTips take effect
 * only when the next cycle begins.
 */
using DG.Tweening;
using UnityEngine;

public class CMTipHand : MonoBehaviour
{
    public static CMTipHand Instance;
    public bool IsPlayTips;

    private SpriteRenderer _hand;
    private Vector3 _startPos;
    private Vector3 _endPos;
    private bool _isHandMove;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        _hand = GetComponent<SpriteRenderer>();

        if (IsPlayTips)
        {
            // The offset subtracted here is added back in OnStartTips, so the hand presses in
            // place: position (2,3,0) gives (1,4,0) + (1,-1,0) = (2,3,0) as both start and end.
            OnStartTips(transform.position - new Vector3(1,-1,0), transform.position);
        }
    }

    public void OnStartTips(Vector3 startPos, Vector3 endPos)
    {
        Debug.Log("播放提示手");
        _isHandMove = true;
        // The start is shifted one unit right and one down from the given point, so the hand
        // slides up and to the left into endPos.
        _startPos = startPos + new Vector3(1, -1, 0);
        _endPos = endPos;
        TipsHandMove();
    }
    public void OnStartTips2(Vector3 pos)
    {
        // Kills tweens on the transform and the hand's fade so that a running cycle stops before the
        // new one begins at a single fixed point.
        transform.DOKill();
        _hand.DOKill();
        _isHandMove = true;
        _startPos = pos;
        _endPos = pos;
        TipsHandMove();
    }
    public void ModifyPos(Vector3 startPos, Vector3 endPos)
    {
        _isHandMove = true;
        // Only fades the hand out and stores the new points. The running loop picks them up when
        // it next calls TipsHandMove.
        _hand.DOFade(0,0.2f);
        _startPos = startPos + new Vector3(1, -1, 0);
        _endPos = endPos;
    }

    public void OnStopTips()
    {
        Debug.Log("停止提示手");
        // The current cycle still plays to its end; the cleared flag stops the loop at its next
        // restart.
        _isHandMove = false;
    }

    private void TipsHandMove()
    {
        if (!_isHandMove) { return; }
        transform.position = _startPos;
        transform.localScale = new Vector3(1.2f,1.2f,1);
        // Each step starts in the previous tween's onComplete: fade in for 0.5 s, shrink to 0.8
        // over 0.5 s, then move for 1 s. Growing and fading out run together for 0.5 s, so one
        // cycle takes about 2.5 s.
        _hand.DOFade(1, 0.5f).onComplete = () =>
        {
            transform.DOScale(0.8f, 0.5f).onComplete = () =>
            {
                transform.DOMove(_endPos, 1).onComplete = () =>
                {
                    // The regrow is not awaited, and only the fade's completion restarts the loop.
                    transform.DOScale(1.2f, 0.5f);
                    _hand.DOFade(0, 0.5f).onComplete = () =>
                    {
                        TipsHandMove();
                    };
                };
            };
        };
    }
}
