/*
 * Forwards messages to Unity's console and appends each to an in-memory developerLog, both only
 * when GameDebug.developerMode is set. The log only grows; Instance exposes one eagerly created
 * object whose constructor clears it.
 */
using UnityEngine;

public sealed class LogManager
{
  LogManager()
  {
    developerLog = string.Empty;
  }

  private static readonly LogManager instance = new LogManager();

  public static LogManager Instance
  {
    get
    {
      return instance;
    }
  }

  static bool enabled
  {
    get
    {
      return GameDebug.developerMode;
    }
  }

  public static string developerLog { get; private set; }

  static void addToDeveloperLog(object str)
  {
    if (GameDebug.developerMode)
      developerLog += string.Format ("[{0:0.00}] ", Time.realtimeSinceStartup) + str + "\n";
  }

  public static void Log(object str)
  {
    if (enabled)
      Debug.Log (str);

    addToDeveloperLog (str);
  }

  public static void LogWarning(object str)
  {
    if (enabled)
      Debug.LogWarning (str);

    addToDeveloperLog (str);
  }

  public static void LogError(object str)
  {
    if (enabled)
      Debug.LogError (str);

    addToDeveloperLog (str);
  }
}
