// Stand-in for Mindscape.Raygun4Net.AspNetCore (crash reporting): client settings.
namespace Mindscape.Raygun4Net.AspNetCore
{
    public class RaygunSettings
    {
        public string ApiKey { get; set; }

        public string ApplicationVersion { get; set; }
    }
}
