using System;

namespace MibeRex.Helpers
{

    internal static class EnvironmentHelpers
    {
        /// <summary>
        /// Gets the value of an environment variable with fallback to User and Machine levels.
        /// </summary>
        /// <param name="name">The environment variable name</param>
        /// <returns>The first non-null value found, or null if not found</returns>
        public static string? GetEnvironmentVariableWithFallback(string name)
        {
            // Process values come first, then User, then Machine; an empty string counts as found
            // and stops the search.
            var processValue = Environment.GetEnvironmentVariable(name, EnvironmentVariableTarget.Process);
            if (processValue != null)
                return processValue;

            // The User and Machine lookups only read the registry on Windows; on other platforms
            // they return null.
            var userValue = Environment.GetEnvironmentVariable(name, EnvironmentVariableTarget.User);
            if (userValue != null)
                return userValue;

            return Environment.GetEnvironmentVariable(name, EnvironmentVariableTarget.Machine);
        }
    }
}
