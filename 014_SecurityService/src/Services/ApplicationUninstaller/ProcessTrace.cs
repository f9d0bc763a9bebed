/*
 * Holds one observed process event (ID, name, parent ID, running or stopped state, exit code) and
 * links it to child traces to form a tree. The constructor reads the live process's start time by
 * looking it up by ID, so it must run while the process still exists to get a real value.
 * ProcessFinished moves a trace to Stopped, the only state in which ExitCode can be read. Equals
 * compares ID and state, while IsEquivalent compares ID only, which lets callers match a Running
 * and a Stopped trace of the same process.
 */
using System.Diagnostics;

namespace SecurityService.Services.ApplicationUninstaller;

[DebuggerDisplay("Name=(ProcessName), ID=(ProcessID), State=(ProcessTraceType), ParentID=(ParentProcessID), Children=(Children.Count)")]
public class ProcessTrace
{
    const string wmiProcessID = "ProcessID";
    const string wmiProcessName = "ProcessName";
    const string wmiParentProcessID = "ParentProcessID";
    const string wmiExitStatus = "ExitStatus";
    const string wmiTimeCreated = "TIME_CREATED";


    #region Properties

    private uint _exitCode;

    public uint ProcessID { get; private set; }

    public uint ParentProcessID { get; private set; }

    public string ProcessName { get; private set; }

    public DateTime Generated { get; private set; }

    public DateTime Started { get; set; }

    public ProcessTraceType ProcessTraceType { get; private set; }

    public List<ProcessTrace> Children { get; set; }

    /// <summary>
    /// Reading throws InvalidOperationException unless the trace is Stopped. A Stopped trace built
    /// without an exit code reads 0.
    /// </summary>
    public uint ExitCode
    {
        get
        {
            if (ProcessTraceType != ProcessTraceType.Stopped)
            {
                throw new InvalidOperationException("Cannot get exit code as process has not exited.");
            }
            return _exitCode;
        }
        private set => _exitCode = value;
    }

    #endregion

    #region Constructors

    private ProcessTrace(ProcessTraceType type)
    {
        ProcessTraceType = type;
        Children = new List<ProcessTrace>();
    }

    /// <summary>
    /// exitCode is stored whatever the type, but it becomes readable only once the trace is
    /// Stopped.
    /// </summary>
    public ProcessTrace(uint processID, string processName, uint parentProcessID, ProcessTraceType type, DateTime generated, uint? exitCode = null)
        : this(type)
    {
        ProcessID = processID;
        ProcessName = processName;
        ParentProcessID = parentProcessID;
        Generated = generated;
        if (exitCode.HasValue)
        {
            ExitCode = exitCode.Value;
        }

        SetStartTime(ProcessID);
    }

    #endregion

    /// <summary>
    /// If the process has already exited, its ID is not found, reading StartTime fails, or the ID
    /// exceeds int.MaxValue so Convert.ToInt32 overflows, Started falls back to DateTime.MinValue.
    /// </summary>
    private void SetStartTime(uint processID)
    {
        try
        {
            var process = Process.GetProcessById(Convert.ToInt32(processID));
            Started = process.StartTime;
        }
        catch (Exception)
        {
            Started = DateTime.MinValue;
        }
    }

    public void ProcessFinished(uint exitCode)
    {
        ExitCode = exitCode;
        ProcessTraceType = ProcessTraceType.Stopped;
    }

    #region Overrides

    public bool IsEquivalent(object obj)
    {
        var converted = obj as ProcessTrace;
        if (converted == null)
        {
            return false;
        }
        if (converted.ProcessID == ProcessID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Equal only when both ID and state match, so a Running and a Stopped trace of PID 42 are
    /// equivalent but not equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        var converted = obj as ProcessTrace;
        if (converted == null)
        {
            return false;
        }

        if (IsEquivalent(converted) && converted.ProcessTraceType == ProcessTraceType)
        {
            return true;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return $"{ProcessID}{ProcessName}{ProcessTraceType}".GetHashCode();
    }

    #endregion
}
