/*
 * Plays a frame animation by swapping the SpriteRenderer's sprite from m_Sprites at _Fps frames
 * per second, also in edit mode, driven by Update2 from the UpdateInEditor base. m_CurrentTime
 * counts frames, not seconds. Enabling rewinds to _StartFrame, or to a random frame when
 * _StartFrame is negative.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("SpriteRenderer")]
public class SpriteSheet : UpdateInEditor
{
    private SpriteRenderer _SpriteRenderer;

	public Sprite[] m_Sprites;


	public bool _EndFrameDisable;
    public bool _EndFrameSetActiveFalse;

    public int _StartFrame;
    public int _Fps = 30;
    public bool _Loop = true;

    private float m_CurrentTime;
    private bool m_Completed;

    private int m_lastIndex = -1;

    private void Start()
    {
        _SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // OnEnable can run before Start has fetched the renderer, and Update2 returns early until
        // it is set.
        SetFrame();
    }

    private void SetFrame()
    {
        if (_StartFrame < 0)
        {
            GotoAndPlayRandom();
        }
        else
        {
            GotoAndPlay(_StartFrame);
        }
    }

    public void GotoAndPlay(int frame)
    {
        m_Completed = false;
        m_CurrentTime = frame;
    }

    public void GotoAndPlayRandom()
    {
        GotoAndPlay(Random.Range(0, m_Sprites.Length));
    }

    protected override void Update2()
    {
        if (m_Completed || _SpriteRenderer == null || m_Sprites == null || m_Sprites.Length == 0)
        {
            return;
        }

        // Example: at 30 fps, a 0.1 s step advances 3 frames.
        m_CurrentTime += GetDeltaTime() * _Fps;

        int index = (int)m_CurrentTime;
        if (_Loop)
        {
            if (index > m_Sprites.Length - 1)
            {
                // Wrapping drops any fractional frame, so the loop restarts exactly at frame 0.
                m_CurrentTime = 0;
                index = 0;
            }
        }
        else
        {
            if (index >= m_Sprites.Length)
            {
                index = m_Sprites.Length - 1;
                m_Completed = true;

                if (_EndFrameSetActiveFalse)
                {
                    gameObject.SetActive(false);
                }

                if (_EndFrameDisable)
                {
                    _SpriteRenderer.sprite = null;
                    return;
                }
            }
        }

        // The sprite is reassigned only when the frame index changes.
        if (m_lastIndex != index)
        {
            _SpriteRenderer.sprite = m_Sprites[index];
            m_lastIndex = index;
        }
    }
}
