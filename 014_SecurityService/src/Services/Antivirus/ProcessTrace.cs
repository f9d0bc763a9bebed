/*
 * Models one process start or stop event: the constructor stores the event's IDs, name, time and
 * type, then tries to read the live process's start time. ProcessFinished later turns a trace into
 * a stopped one with its exit code, and Children lets traces form a parent-child tree.
 * IsEquivalent compares process IDs only, while Equals also requires the same trace type.
 */
using System.Diagnostics;

namespace SecurityService.Services.Antivirus;

[DebuggerDisplay("Name={ProcessName}, ID={ProcessID}, State={ProcessTraceType}, ParentID={ParentProcessID}, Children={Children.Count}")]
public class ProcessTrace
{
	private const string wmiProcessID = "ProcessID";
	private const string wmiProcessName = "ProcessName";
	private const string wmiParentProcessID = "ParentProcessID";
	private const string wmiExitStatus = "ExitStatus";
	private const string wmiTimeCreated = "TIME_CREATED";

	public uint ProcessID { get; private set; }
	public uint ParentProcessID { get; private set; }
	public string ProcessName { get; private set; }
	public DateTime Generated { get; private set; }
	public DateTime Started { get; set; }
	public ProcessTraceType ProcessTraceType { get; private set; }
	public List<ProcessTrace> Children { get; set; }

	public uint ExitCode
	{
		get
		{
			// Reading is allowed only once the type is Stopped, even if an exit code was passed to
			// the constructor.
			if (ProcessTraceType != ProcessTraceType.Stopped) {
				throw new InvalidOperationException("Only stopped processes have an exit code");
			}

			return _exitCode;
		}
		private set => _exitCode = value;
	}

	private uint _exitCode;

	//initialization methods
	private ProcessTrace(ProcessTraceType type)
	{
		ProcessTraceType = type;
		Children = new List<ProcessTrace>();
	}

	public ProcessTrace(uint processID, string processName, uint parentProcessID, ProcessTraceType type, DateTime generated, uint? exitCode = null) : this(type)
	{
		ProcessID = processID;
		ProcessName = processName;
		ParentProcessID = parentProcessID;
		Generated = generated;
		if (exitCode is not null) {
			ExitCode = (uint)exitCode;
		}

		SetStartTime(ProcessID);
	}

	/// <summary>
	/// If the process has already exited or cannot be opened, the lookup throws and Started falls
	/// back to DateTime.MinValue.
	/// </summary>
	private void SetStartTime(uint processID)
	{
		try {
			var process = Process.GetProcessById(Convert.ToInt32(processID));
			Started = process.StartTime;
		}
		catch (Exception) {
			Started = DateTime.MinValue;
		}
	}

	public void ProcessFinished(uint exitCode)
	{
		ExitCode = exitCode;
		ProcessTraceType = ProcessTraceType.Stopped;
	}

	public bool IsEquivalent(object obj)
	{
		if (obj is not ProcessTrace trace) {
			return false;
		}

		if (trace.ProcessID == ProcessID) {
			return true;
		}

		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is not ProcessTrace trace) {
			return false;
		}

		// A start trace and a stop trace for process 42 are equivalent but not equal.
		if (IsEquivalent(trace) && trace.ProcessTraceType == ProcessTraceType) {
			return true;
		}

		return false;
	}

	public override int GetHashCode()
	{
		var hash = $"{ProcessID}, {ProcessName}, {ProcessTraceType}";
		return hash.GetHashCode();
	}
}
