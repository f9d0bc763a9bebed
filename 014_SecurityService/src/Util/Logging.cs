using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace SecurityService.Util
{
    internal static class Logging
    {
        /// <summary>
        /// Name of the method that reads this property, for log lines.
        /// </summary>
        public static string CurrentMethodName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new StackFrame(1).GetMethod()?.Name;
        }
    }
}
