/*
 * Builds a tree of process traces rooted at the tracked process and keeps it current as new start
 * and stop traces arrive. It raises events when the whole tree has stopped, and when it stops
 * being so. The constructor links children from a flat list by parent ID and start time.
 * AddOrUpdate then finds the right node by a depth-first search. HasExitCodeError walks the same
 * tree looking for any nonzero exit code.
 */
using Utilizr.Logging;

namespace SecurityService.Services.ApplicationUninstaller;

public class ProcessTraceTree
{
    public event EventHandler? AllExited;

    public event EventHandler? AllUnexited;

    /// <summary>
    /// Set when AllExited fires and cleared when AllUnexited fires, so AllUnexited is raised once
    /// per change back from all exited, not on every update.
    /// </summary>
    private bool _allExitedFired = false;

    const string _logCat = "process-tree";

    public ProcessTrace TracingProcess { get; set; }
    public List<ProcessTrace> Subprocesses { get; set; }


    public bool HasExitCodeError
    {
        get => HasExitCodeErrors(TracingProcess);
    }

    public ProcessTraceTree(ProcessTrace monitoringProcess, IEnumerable<ProcessTrace> flatCollection)
    {
        TracingProcess = monitoringProcess;
        Subprocesses = new List<ProcessTrace>();
        // If the flat list already holds a Stopped trace of the tracked process, that trace
        // becomes the root, so the tree starts with its state and exit code.
        var tmpStopped = flatCollection.FirstOrDefault(p => TracingProcess.IsEquivalent(p) && p.ProcessTraceType == ProcessTraceType.Stopped);
        if (tmpStopped != null)
        {
            TracingProcess = tmpStopped;
        }
        ProcessChildren(TracingProcess, flatCollection);
    }

    private void ProcessChildren(ProcessTrace root, IEnumerable<ProcessTrace> flatCollection)
    {
        var allChildren = flatCollection.Where(p => p.ParentProcessID == root.ProcessID);
        // A child must have started strictly after its parent. An entry whose start time fell back
        // to DateTime.MinValue is never attached. Neither is one naming itself as parent, because
        // its times are equal, and that also stops this recursion.
        var running = allChildren.Where(p => p.ProcessTraceType == ProcessTraceType.Running && root.Started < p.Started);
        var stopped = allChildren.Where(p => p.ProcessTraceType == ProcessTraceType.Stopped && root.Started < p.Started);

        // firstly, check the running ones as they take presedence
        foreach (var runningChild in running)
        {
            root.Children.Add(runningChild);
            ProcessChildren(runningChild, flatCollection);
        }
        
        // now stopped childen to see if already has a "Running" version
        foreach (var stoppedChild in stopped)
        {
            // A Stopped trace whose ID matches an already attached Running child only marks that
            // child finished, so each process appears once under a parent.
            var converted = root.Children.FirstOrDefault(p => stoppedChild.IsEquivalent(p));
            // if already has a "running" version then this stopped is obsolete, so update state to Stopped
            if (converted != null)
            {
                converted.ProcessFinished(stoppedChild.ExitCode);
            }
            else
            {
                root.Children.Add(stoppedChild);
                ProcessChildren(stoppedChild, flatCollection);
            }

        }

    }

    // use this to recursively check whether the tracing process tirgged in this subtree
    public bool AddOrUpdate(ProcessTrace toAddOrUpdate)
    {
        return AddOrUpdate(TracingProcess, toAddOrUpdate);
    }

    // note bool return is to do with a recursive case that should never happen
    private bool AddOrUpdate(ProcessTrace toCheck, ProcessTrace toAddOrUpdate)
    {
        // Depth-first: returns true as soon as some node handles the update. Returns false if no
        // node in the tree is the update's process or its parent, in which case the update is
        // dropped.
        Log.Info(_logCat, "Add/Update proc {0}:{1}/{3}:{2} **** in {4}:{5}/{7}:{6}", toCheck.ProcessName, toCheck.ProcessID, toCheck.ParentProcessID, toCheck.ProcessTraceType, toAddOrUpdate.ProcessName, toAddOrUpdate.ProcessID, toAddOrUpdate.ParentProcessID, toAddOrUpdate.ProcessTraceType);
        // A stop for the node itself marks it finished. The all-exited test here covers only this
        // node's subtree, whereas the parent branch below checks from the root.
        if (toCheck.IsEquivalent(toAddOrUpdate) && toAddOrUpdate.ProcessTraceType == ProcessTraceType.Stopped)
        {
            toCheck.ProcessFinished(toAddOrUpdate.ExitCode);
            if (HaveAllExited(toCheck))
            {
                OnAllExited();
                Log.Info(_logCat, "Process Tree: All exited....");

            }
            else
            {
                OnAllUnexited();
                Log.Info(_logCat, "Process Tree: ***** Not all exited....");
            }
            return true;
        }

        // This node is the update's parent. A new ID is appended without any start time check, and
        // afterwards the whole tree is rechecked.
        if (toCheck.ProcessID == toAddOrUpdate.ParentProcessID)
        {
            var converted = toCheck.Children.FirstOrDefault(p => toAddOrUpdate.IsEquivalent(p));
            if (converted == null)
            {
                Log.Info(_logCat, "Process Tree: Child not present, adding....");
                toCheck.Children.Add(toAddOrUpdate);
            }
            else if (toAddOrUpdate.ProcessTraceType == ProcessTraceType.Stopped)
            {
                Log.Info(_logCat, "Process Tree: Child present, updating....");
                // Only a Stopped update marks a child that is already present as finished; a
                // Running update leaves it as it is.
                converted.ProcessFinished(toAddOrUpdate.ExitCode);
            }
            if (HaveAllExited(TracingProcess))
            {
                Log.Info(_logCat, "Process Tree: All exited....");
                OnAllExited();
            }
            else
            {
                Log.Info(_logCat, "Process Tree: ***** Not all exited....");
                OnAllUnexited();
            }
            return true;
        }

        foreach (var child in toCheck.Children)
        {
            if (AddOrUpdate(child, toAddOrUpdate))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false on the first Running node anywhere below processTrace. For example, a Stopped
    /// root with one Running grandchild gives false.
    /// </summary>
    private bool HaveAllExited(ProcessTrace processTrace)
    {
        if (processTrace.ProcessTraceType == ProcessTraceType.Running)
        {
            Log.Info(_logCat, "Proc: {ProcessName}:{PID} is still running, cannot exit", processTrace.ProcessName, processTrace.ProcessID);
            return false;
        }

        foreach (var child in processTrace.Children)
        {
            if (!HaveAllExited(child))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Stops at the first nonzero exit code. Every node it reaches must be Stopped, since reading
    /// ExitCode on a Running trace throws.
    /// </summary>
    private bool HasExitCodeErrors(ProcessTrace process)
    {
        if (process.ExitCode != 0)
        {
            return true;
        }
        foreach (var p in process.Children)
        {
            if (HasExitCodeErrors(p))
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Raises AllExited on every all-exited result, including repeated ones, and arms AllUnexited.
    /// </summary>
    protected virtual void OnAllExited()
    {
        AllExited?.Invoke(this, new EventArgs());
        _allExitedFired = true;
    }

    protected virtual void OnAllUnexited()
    {
        if (!_allExitedFired)
        {
            return;
        }
        _allExitedFired = false;
        AllUnexited?.Invoke(this, new EventArgs());
    }
}
