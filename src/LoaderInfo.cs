/*
 * Describes one HTTP request and, after loading, its outcome: the bytes on success, otherwise an
 * error message and a timeout flag.
 */
using System.Collections;

public class LoaderInfo
{
    public enum Request_Type
    {
        POST,
        GET
    }

    public string Action;
    public string URL;
    public Request_Type Type = Request_Type.GET;
    public Hashtable PostData;
    public bool AutoRetry;
    public int RetryMaxTime;
    public float TimeOut = 30f;

    public byte[] ResData;
    public string ErrorMsg;
    public bool IsTimeOut;
}
