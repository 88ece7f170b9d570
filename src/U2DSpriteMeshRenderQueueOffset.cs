/*
 * Each frame, sets the target's shared material render queue to the source material's queue plus
 * m_Offset, e.g. 3000 + 2 = 3002.
 */
using UnityEngine;

public class U2DSpriteMeshRenderQueueOffset : MonoBehaviour
{
    public U2DSpriteMesh m_Source;
    public Renderer m_Target;
    public int m_Offset;

    void Update()
    {
        if(m_Target != null && m_Source != null)
            m_Target.sharedMaterial.renderQueue = m_Source.material.renderQueue + m_Offset;
    }
}
