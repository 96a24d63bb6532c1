/*
 * Holds one log entry: its Unity log type, its message and a console UI.
 */
using UnityEngine;

public class debugmessageinfo
{
    public LogType type;
    public string message;
    public UIConsoleEX ui_console;
}
