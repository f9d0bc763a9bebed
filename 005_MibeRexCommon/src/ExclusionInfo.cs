/*
 * Enums naming an exclusion change's action, its result, and the kind of item excluded.
 */
namespace MibeRex.Common
{
    public enum ExclusionAction
    {
        Add,

        Remove
    }

    /// <summary>
    /// Success is the first member, value zero, so a default ExclusionResult reads as Success.
    /// </summary>
    public enum ExclusionResult
    {
        Success,
        AlreadyExusts,
        InvalidArgument,
        Failure
    }

    public enum ExclusionType
    {
        File,

        Folder,

        Process
    }
}
