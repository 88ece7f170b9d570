/*
 * Component whose nested GBRAData holds a remaining time and a job id.
 */
using UnityEngine;

public class GoldBoostResAttachment : MonoBehaviour
{
    public class GBRAData
    {
        public long remainTime;
        public long jobId;
    }
}
