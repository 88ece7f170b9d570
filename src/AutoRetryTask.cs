/*
 * Holds the action delegate that a retry task runs.
 */
using System;

public class AutoRetryTask
{
    public Action ExecuteHandler;
}
