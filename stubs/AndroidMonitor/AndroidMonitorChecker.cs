// Stand-in for the device-model checker the publisher's SDK adds to the main scene: there is no device
// to check, so creating it does nothing.
public static class AndroidMonitorChecker
{
    public static void CreateChecker()
    {
    }
}
