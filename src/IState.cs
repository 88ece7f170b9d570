/*
 * A keyed state with hashtable data and enter, process, exit and dispose steps.
 */
using System.Collections;

public interface IState
{
    string Key { get; }

    Hashtable Data { get; set; }

    void OnEnter();

    void OnProcess();

    void OnExit();

    void Dispose();
}
