/*
 * Fills a bar gradually. SetProgress sets a target, and Update raises _curProgress by Speed per
 * second until it reaches or passes that target. Each step rebuilds the shown sprite as a cropped
 * part of the same texture. IsUI picks an Image cropped left to right or a SpriteRenderer cropped
 * bottom to top. StartProgress advances by one frame's step per call and sends "OnVictory" through
 * MessageCenter on every call once the value reaches MaxProgress. MaxProgress must be non-zero,
 * since both crops divide by it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonProgress : MonoBehaviour
{
    public static CommonProgress Instance;
    public bool IsUI;
    public float MaxProgress;
    [SerializeField] private Image _img;
    [SerializeField] private SpriteRenderer _sr;

    /// <summary>
    /// _curProgress can pass _targetProgress by up to one frame's step, because Update adds the
    /// step before the crop clamps it.
    /// </summary>
    private float _targetProgress ;
    private float _curProgress ;
    public float Speed =5;
    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (IsUI)
        {
            SetUITexture();
        }
        else
        {
            SetSpriteTexture();
        }
    }

    public void StartProgress()
    {
        _curProgress += Time.deltaTime * Speed;
        if (_curProgress >= MaxProgress)
        {
            MessageCenter.DispatchMessage("OnVictory", null);
        }

        if (IsUI) SetUITexture();
        else SetSpriteTexture();
    }
    private void Update()
    {
        if (IsUI) {
            if (_curProgress < _targetProgress)
            {
                _curProgress += Time.deltaTime * Speed;
                SetUITexture();
            }
        }
        else
        {
            if (_curProgress < _targetProgress)
            {
                _curProgress += Time.deltaTime * Speed;
                SetSpriteTexture();
            }
        }
    }

    private void SetUITexture()
    {
        // Every redraw assigns a new sprite over the same texture, so the full texture size stays
        // the reference for the crop.
        Texture2D inTexture2D = _img.sprite.texture;

        // For example, a 512-pixel-wide texture at progress 3 of 10 gives a width of 153.6.
        float width = inTexture2D.width * _curProgress/MaxProgress;
        float height = inTexture2D.height;

        // The width is kept at least 1 pixel to avoid an empty rect, and it is capped at the
        // texture width when progress passes the maximum.
        width = width <= 0 ? 1 : width;
        width = width >= inTexture2D.width ? inTexture2D.width : width;

        Sprite sprite = Sprite.Create(inTexture2D, new Rect(0,0, width, height), new Vector2(0.5f,0.5f));

        _img.sprite = sprite;
        // Resizes the Image to the cropped sprite, so the bar grows on screen instead of
        // stretching.
        _img.SetNativeSize();
    }

    private void SetSpriteTexture()
    {
        Texture2D inTexture2D = _sr.sprite.texture;

        float width = inTexture2D.width ;
        float height = inTexture2D.height * _curProgress / MaxProgress;

        height = height <= 0 ? 1 : height;
        height = height >= inTexture2D.height ? inTexture2D.height : height;

        // The bottom-centre pivot keeps the base fixed, so the sprite grows upward.
        Sprite sprite = Sprite.Create(inTexture2D, new Rect(0, 0, width, height), new Vector2(0.5f, 0.0f));

        _sr.sprite = sprite;
    }

    /// <summary>
    /// Only the target changes here, and Update animates toward it. A target below the current
    /// value leaves the display as it is.
    /// </summary>
    public void SetProgress(float progress)
    {
        _targetProgress = progress;
    }

    public void ResetProgress()
    {
        _curProgress = 0;
        // Redraws at once, because Update does not redraw while the current value already equals
        // the target.
        _targetProgress = 0;
        if (IsUI)
        {
            SetUITexture();
        }
        else
        {
            SetSpriteTexture();
        }
    }
}
