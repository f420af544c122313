using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Buffers every log message in memory and writes the buffer to a timestamped file in the Documents
/// folder when M is pressed.
/// </summary>
public class ConsoleLogOutput : MonoBehaviour
{
    List<string> logEntries = new List<string>();

    // Folder path prefix
    string folderPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "410debug");

    void Start()
    {
        // Ensure the directory exists
        System.IO.Directory.CreateDirectory(folderPath);

        // Enable logging
        Application.logMessageReceived += HandleLog;
        Debug.Log("Log Enabled.");
    }

    void Update()
    {
        // Check if the 'M' key is pressed
        if (Input.GetKeyDown(KeyCode.M))
        {
            // Dump log data to a file
            DumpLogToFile();
        }
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Store log entries in a list
        logEntries.Add(logString);
        // Each log entry takes two lines in the buffer, message then stack trace, and the buffer
        // grows until the next dump.
        logEntries.Add(stackTrace);
    }

    /// <summary>
    /// The handler is removed while writing so log calls made during the dump are not added to the
    /// list being written.
    /// </summary>
    void DumpLogToFile()
    {
        // Disable logging
        Application.logMessageReceived -= HandleLog;

        // Create a timestamp for the filename
        string timestamp = System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        // The timestamp is to the second, so two dumps within one second write to the same file,
        // the second appended after the first.
        string filename = "LogOutput_" + timestamp + ".txt";
        
        // Combine the filename with the folder path
        string filePath = System.IO.Path.Combine(folderPath, filename);

        // Write log data to the file
        using (StreamWriter writer = new StreamWriter(filePath, true))
        {
            foreach (string entry in logEntries)
            {
                writer.WriteLine(entry);
            }
        }

        // Clear log entries after dumping
        logEntries.Clear();

        // Log a message indicating that log data has been dumped
        Debug.Log("Log data dumped to " + filePath);

        // Re-enable logging for future use
        Application.logMessageReceived += HandleLog;
        // This message is logged after re-subscribing, so it becomes the first entry of the next
        // dump.
        Debug.Log("Log Enabled. Press M to dump the log to a new file.");
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }
}
