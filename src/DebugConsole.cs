/*
 * A single in-game console that maps a command word to an action, keeps a history of entered lines
 * and steps back and forth through it. Awake enforces one instance and registers the built-in
 * commands. EnterCommand splits each line on spaces and calls the action registered for the first
 * token, passing the remaining tokens as parameters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DebugConsole : MonoBehaviour
{
    private static DebugConsole _instance = null;
    /// <summary>
    /// Index of the entry PreviousCommand returns next. RecordEntry points it at the newest entry.
    /// </summary>
    private int commandHistoryIndex = 0;
    private List<string> commandHistory = new List<string>();
    private Dictionary<string, Action<string[]>> commandDictionary = new Dictionary<string, Action<string[]>>();
    private Dictionary<string, string> helpStrings = new Dictionary<string, string>();
    private string unParsedEntry;

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Debug.LogError("There should be only one DebugConsole object");
            Destroy(this.gameObject);
            return;
        }

        _instance = this;
        DebugMenu menu = GetComponent<DebugMenu>();

        // "-spi" without an argument does nothing.
        AddToCommandDictionary("-spi", (string[] parameters) =>
        {
            if (parameters.Length > 0)
                menu.AddEquipment(parameters[0]);
        });

        AddToCommandDictionary("help", ShowCommands);
        AddToCommandDictionary("?", ShowCommands);
    }

    public static DebugConsole Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogError("DebugConsole hasn't been created yet.");
            }

            return _instance;
        }
    }

    public string PreviousCommand()
    {
        string result = string.Empty;

        // Returns the entry at the index and then moves back, so the first call after a new entry
        // returns that entry. Once the index reaches -1, calls return an empty string.
        if (commandHistoryIndex >= 0 && commandHistoryIndex < commandHistory.Count)
        {
            result = commandHistory[commandHistoryIndex];
            --commandHistoryIndex;
        }

        return result;
    }

    public string NextCommand()
    {
        string result = string.Empty;

        // Moves forward before reading, so from -1 the next call returns the oldest entry. At the
        // newest entry it returns an empty string.
        if (commandHistoryIndex < commandHistory.Count - 1)
        {
            ++commandHistoryIndex;
            result = commandHistory[commandHistoryIndex];
        }

        return result;
    }

    public void AddToCommandDictionary(string command, Action<string[]> action, string help = null)
    {
        // The first action registered for a command is kept. Help text goes through
        // Dictionary.Add, which throws if the command already has help.
        if (!commandDictionary.ContainsKey(command))
        {
            commandDictionary.Add(command, action);
        }

        if (!string.IsNullOrEmpty(help))
        {
            helpStrings.Add(command, help);
        }
    }

    private void RecordEntry(string entry)
    {
        commandHistoryIndex = commandHistory.Count;
        commandHistory.Add(entry);
    }

    public void EnterCommand(string entry)
    {
        unParsedEntry = entry;
        string trimmedEntry = entry.Trim();

        if (string.IsNullOrEmpty(trimmedEntry))
        {
            return;
        }

        // The untrimmed line is recorded, even when its first word is not a known command.
        RecordEntry(unParsedEntry);
        // Splitting on a single space turns repeated spaces into empty parameters. "help  x", for
        // example, gives the tokens help, an empty string and x.
        string[] tokens = trimmedEntry.Split(' ');

        if (tokens.Length == 0 || !commandDictionary.ContainsKey(tokens[0]))
        {
            return;
        }

        string[] parameters = new string[tokens.Length - 1];
        for (int i = 1; i < tokens.Length; ++i)
        {
            parameters[i - 1] = tokens[i];
        }

        commandDictionary[tokens[0]](parameters);
    }

    void ShowCommands(string[] parameters)
    {
        foreach (var d in commandDictionary.Keys)
        {
            if (helpStrings.ContainsKey(d))
            {
                continue;
            }
        }
    }
}
