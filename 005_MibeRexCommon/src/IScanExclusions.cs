using System;
using System.Collections.Generic;

namespace MibeRex.Common
{
    /// <summary>
    /// Controls scan exclusions.
    /// </summary>
    public interface IScanExclusions
    {
        /// <summary>
        /// Event triggered when exclusion list is updated.
        /// </summary>
        event EventHandler<ExclusionInfo> ExclusionUpdated;

        /// <summary>
        /// Gets scan exclusion folders.
        /// </summary>
        /// <returns>List of paths.</returns>
        IList<string> GetExcludedPaths();

        /// <summary>
        /// Adds scan exclusion.
        /// </summary>
        /// <param name="path">Path to be excluded.</param>
        void AddExcludedPath(string path);

        /// <summary>
        /// Removes scan exclusion.
        /// </summary>
        /// <param name="path">Path to be removed.</param>
        void RemoveExcludedPath(string path);

        /// <summary>
        /// Gets process exclusion list.
        /// </summary>
        /// <returns>List of processes.</returns>
        IList<string> GetExcludedProcesses();

        /// <summary>
        /// Adds process exclusion.
        /// </summary>
        /// <param name="process">Process name.</param>
        void AddExcludedProcess(string process);

        /// <summary>
        /// Removes process exclusion.
        /// </summary>
        /// <param name="process">Process name.</param>
        void RemoveExcludedProcess(string process);
    }
}
