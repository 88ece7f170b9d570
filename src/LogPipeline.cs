/*
 * Collects log messages into an in-memory list, a timestamped file, or both, chosen by flag bits
 * passed to Startup. Startup sets the targets, creating the list and opening a writer under
 * persistentDataPath. Log then formats and writes each message, flushing after every line, and
 * appends a LogItem for on-screen display. Terminate closes the writer, drops the list and clears
 * the targets. Before Startup or after Terminate the target is None, so Log does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
/// <summary>
/// 日志管线
/// 1.Log To File
/// 2.Log To Console
/// 分开来处理构建
/// 对整个系统面，将需要实时日志化的Log独立出来
/// 目标：
/// 可选择日志在屏幕面上
/// 实时监测log，删除
/// 以一种不变的面貌存在
/// 获取log的时候，应该以什么方式
/// 可以将log重定向到控制台吧
/// </summary>
public class LogPipeline
{
    public const string FileFolder = "/log_pipeline";
    //文件系统日志
    //新一次开启的log生成一个文件

    [System.Flags]
    public enum LogTarget
    {
        None = 0x00,
        Console = 0x01,
        File = 0x02,
        All = Console | File,
    }

    public class LogItem
    {
        public string logTitle;
        public string logString;
        public string stackTrace;
        public LogType type;
        public bool isExpand;

        public LogItem(string logString, string stackTrace, LogType type)
        {
            // Titles keep at most the first 100 characters, which is what the console button
            // shows; the full text stays in logString.
            if (logString.Length > 100)
            {
                logTitle = logString.Substring(0, 100);
            }
            else
            {
                logTitle = logString;
            }
            this.logString = logString;
            this.stackTrace = stackTrace;
            this.type = type;
            isExpand = false;
        }
    }

    public static List<LogItem> logs;

    static StreamWriter fileWrite;
    static StringBuilder consoleWrite;

    static LogTarget _target;

    public static bool IsFileMode
    {
        get
        {
            // Tests a single bit, so All reports true for both modes.
            return (_target & LogTarget.File) > 0;
        }
    }
    public static bool IsConsoleMode
    {
        get
        {
            return (_target & LogTarget.Console) > 0;
        }
    }

    public static void Startup(LogTarget target)
    {
        _target = target;
        if (IsConsoleMode)
        {
            logs = new List<LogItem>();
        }

        if (IsFileMode)
        {
            string path = GenerateFilePath();
            try
            {
                // If the file cannot be opened, the File bit is cleared. Later Log calls then skip
                // file output instead of using a null writer, while console logging carries on.
                fileWrite = new StreamWriter(path);
            }
            catch
            {
                _target &= ~LogTarget.File;
            }
        }
    }


    public static void Terminate()
    {
        if (IsFileMode)
        {
            if (fileWrite!=null)
            {
                fileWrite.Close();
                fileWrite = null;
            }
        }

        if (IsConsoleMode)
        {
            logs = null;
        }
        _target = LogTarget.None;
    }
    /// <summary>
    /// 产生log的时候运行
    /// </summary>
    /// <param name="logString"></param>
    /// <param name="stackTrace"></param>
    /// <param name="type"></param>
    public static void Log(string logString, string stackTrace, LogType type)
    {
        if (IsFileMode)
        {
            fileWrite.WriteLine(LogFormat(logString, stackTrace, type));
            // Flushing on every line keeps the file complete up to the last message if the process
            // dies, at the cost of one write per log.
            fileWrite.Flush();
        }

        if (IsConsoleMode)
        {
            logs.Add(new LogItem(logString, stackTrace, type));
        }
    }
    /// <summary>
    /// Log的格式化,类型，以及,堆栈路径:格式化堆栈路径，以及长度  
    /// 用后者吧
    /// </summary>
    /// <param name="logString"></param>
    /// <param name="stackTrace"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string LogFormat(string logString,string stackTrace,LogType type)
    {
        if (type == LogType.Exception)
        {
            // Only exceptions keep their stack trace, placed on the line after the message.
            return string.Format("[{0}]{1}\n{2}", type, logString, stackTrace);
        }
        else
        {
            //关注于LogString
            return string.Format("[{0}]{1}", type, logString);
        }
    }


    public static string GenerateFileName()
    {
        System.DateTime dt = System.DateTime.Now;
        // Month and day are not zero-padded and the time is 24-hour with seconds, so two startups
        // within the same second produce the same name.
        return string.Format("dw_{0}.log", dt.ToString("yyyy_M_d_HHmmss"));
    }

    public static string GenerateFilePath()
    {
        string folder = GenerateFolder();
        string fileName = GenerateFileName();
        return string.Format("{0}/{1}", folder, fileName);
    }

    public static string GenerateFolder()
    {
        string folder = Application.persistentDataPath + FileFolder;
        try
        {
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }
        catch
        {
            D.error("[Log Pipeline]Create log folder error.");
        }
        // When the folder cannot be created, an error is logged and files go directly into
        // persistentDataPath.
        return Application.persistentDataPath;
    }
}
