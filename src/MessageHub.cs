/*
 * Keeps one HubPort per action name, created on the first request and reused after that. Every
 * caller asking for the same action therefore shares one port.
 */
using System.Collections.Generic;

public class MessageHub
{
    private static MessageHub _inst;

    private Dictionary<string, HubPort> _ports = new Dictionary<string, HubPort>();

    public static MessageHub inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new MessageHub();
            }
            return _inst;
        }
    }

    public HubPort GetPortByAction(string action)
    {
        HubPort port;
        if (!_ports.TryGetValue(action, out port))
        {
            port = new HubPort(action);
            _ports.Add(action, port);
        }
        return port;
    }
}
