// Stand-in for the publisher's tracking wrapper over Firebase and Facebook analytics: it holds the events it is given.
using System.Collections.Generic;

public class TrackEvent
{
    static TrackEvent instance;

    public readonly List<string> traced = new List<string>();

    public static TrackEvent Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TrackEvent();
            }
            return instance;
        }
    }

    public void TraceEventToFirebase(string name)
    {
        traced.Add(name);
    }

    public void TraceEventToFB(string name)
    {
        traced.Add(name);
    }
}
