// Stand-in for the AV engine that MibeRex connects to: paths and processes left out of scans.

using Torroren.Sdk;

namespace AvEngine;

public sealed class Exclusions(EventHub events)
{
    private readonly List<string> _paths = new();
    private readonly List<string> _processes = new();

    public IList<string> Paths
    {
        get { lock (_paths) return _paths.ToList(); }
    }

    public IList<string> Processes
    {
        get { lock (_processes) return _processes.ToList(); }
    }

    public ExclusionResult AddPath(string path) => Change(_paths, ExclusionAction.Add, ExclusionTypeOf(path), NormalizePath(path));

    public ExclusionResult RemovePath(string path) => Change(_paths, ExclusionAction.Remove, ExclusionTypeOf(path), NormalizePath(path));

    public ExclusionResult AddProcess(string process) => Change(_processes, ExclusionAction.Add, ExclusionType.Process, process);

    public ExclusionResult RemoveProcess(string process) => Change(_processes, ExclusionAction.Remove, ExclusionType.Process, process);

    /// <summary>
    /// True when the path is an excluded file or lies in an excluded folder.
    /// </summary>
    public bool IsExcluded(string path)
    {
        var full = NormalizePath(path);
        lock (_paths)
        {
            return _paths.Any(p => full == p || full.StartsWith(p.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal));
        }
    }

    private ExclusionResult Change(List<string> list, ExclusionAction action, ExclusionType type, string value)
    {
        ExclusionResult result;
        if (string.IsNullOrWhiteSpace(value))
        {
            result = ExclusionResult.InvalidArgument;
        }
        else
        {
            lock (list)
            {
                if (action == ExclusionAction.Add)
                {
                    result = list.Contains(value) ? ExclusionResult.AlreadyExists : ExclusionResult.Success;
                    if (result == ExclusionResult.Success)
                        list.Add(value);
                }
                else
                {
                    result = list.Remove(value) ? ExclusionResult.Success : ExclusionResult.Failure;
                }
            }
        }

        events.Publish(new Event
        {
            ExclusionUpdated = new EventExclusionUpdated { Action = action, Type = type, Result = result, Value = value ?? string.Empty }
        });
        return result;
    }

    private static ExclusionType ExclusionTypeOf(string path) =>
        !string.IsNullOrWhiteSpace(path) && Directory.Exists(LongPath.Strip(path)) ? ExclusionType.Folder : ExclusionType.File;

    private static string NormalizePath(string path) =>
        string.IsNullOrWhiteSpace(path) ? path : Path.GetFullPath(LongPath.Strip(path));
}
