using System;
using System.Linq;

namespace Utilizr.Util
{
    /// <summary>
    /// Base of a program's command line switches; reads the process's own arguments.
    /// </summary>
    public abstract class SwitchesBase
    {
        protected string[] Arguments { get; }

        protected System.Collections.Generic.IEnumerable<string> CommandLineArguments => Arguments;

        /// <summary>
        /// The parts of a comma separated value, trimmed; empty parts dropped; empty for null.
        /// </summary>
        protected string[] SplitCommaSeparatedArgValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return Array.Empty<string>();
            return value.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
        }

        protected SwitchesBase()
            : this(Environment.GetCommandLineArgs().Skip(1).ToArray())
        {
        }

        protected SwitchesBase(string[] arguments)
        {
            Arguments = arguments ?? Array.Empty<string>();
        }

        /// <summary>
        /// Whether an argument equals the name.
        /// </summary>
        protected bool HasArgument(string name, StringComparison comparison)
        {
            return Arguments.Any(a => string.Equals(a, name, comparison));
        }

        /// <summary>
        /// The value of an argument "name=value" (or "name:value"); null when there is none.
        /// </summary>
        protected string ExtractValueFromArg(string name, StringComparison comparison)
        {
            foreach (var arg in Arguments)
            {
                if (arg.Length <= name.Length || !arg.StartsWith(name, comparison))
                    continue;
                var separator = arg[name.Length];
                if (separator == '=' || separator == ':')
                    return arg.Substring(name.Length + 1).Trim('"');
            }
            return null;
        }
    }
}
