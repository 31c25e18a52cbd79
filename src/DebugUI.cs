/*
 * Test UI hooks that find the scene's L2DModelRenderer once in Awake and forward motion changes
 * and the render toggle to it.
 */
using UnityEngine;
using live2d;

public class DebugUI:MonoBehaviour {

	L2DModelRenderer m_l2dRenderer;
    int motion = 0;

	void Awake()
	{
		m_l2dRenderer = FindObjectOfType<L2DModelRenderer>();
	}

	public void OnClick()
	{
        motion++;
        // Cycles through the motions. With 3 motions, 2 becomes 3 and wraps to 0.
        motion = motion % m_l2dRenderer.MotionLength;
        m_l2dRenderer.SetMotionToStart(motion);
    }

	public void SetMotion(int index)
	{
        m_l2dRenderer.SetMotionToStart(index);

    }

    public void SetRenderEnable( bool b )
    {
        m_l2dRenderer.RenderEnable = b;
    }
}
