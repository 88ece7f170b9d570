public enum JobEvent
{
    None,
    JOB_FAKE_MARCH
}
