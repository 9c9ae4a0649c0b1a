/*
 * Coroutine-driven bob: DoBobCycle moves an offset linearly from zero to BobAmount over
 * BobDuration, then back to zero over the same time, and callers read it through Offset each
 * frame.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    [Serializable]
    public class LerpControlledBob
    {
        public float BobDuration;
        public float BobAmount;

        private float m_Offset = 0f;
        
        
        // provides the offset that can be used
        public float Offset()
        {
            return m_Offset;
        }
        

        public IEnumerator DoBobCycle()
        {
            // make the camera move down slightly
            float t = 0f;
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(0f, BobAmount, t/BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }

            // make it move back to neutral
            t = 0f;
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(BobAmount, 0f, t / BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            // Forces an exact zero at the end; with a BobDuration of zero or less both loops are
            // skipped and only this runs.
            m_Offset = 0f;
        }
    }
}
