namespace Ipc.Util
{
    /// <summary>
    /// Names shared by the service parent and the child it starts: the switches the parent adds to
    /// the child's command line, and the service name.
    /// </summary>
    public static class Globals
    {
        public const string SERVICE_NAME = Brand.ServiceConfig.SERVICE_NAME;

        public const string SWITCH_RUNNINGASSERVICE = "--run-service";
        /// <summary>
        /// Passed as SWITCH_PARENTSERVICEPID=&lt;pid&gt;.
        /// </summary>
        public const string SWITCH_PARENTSERVICEPID = "--parent-pid";
        public const string SWITCH_OPEN_APP = "--open-app";
        public const string SWITCH_NOCLIENTDELAY = "--no-client-delay";
        public const string SWITCH_IS_RECOVERING_FROM_CRASH = "--recovering-from-crash";
        public const string SWITCH_OOBEJUSTFINISHED = "--oobe-just-finished";
    }
}
