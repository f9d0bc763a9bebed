// Stand-in for Mindscape.Raygun4Net.AspNetCore (crash reporting). Sending builds nothing and
// writes nothing anywhere: no network, no file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mindscape.Raygun4Net.AspNetCore
{
    public class RaygunClient
    {
        private readonly RaygunSettings _settings;

        public RaygunClient(RaygunSettings settings)
        {
            _settings = settings ?? new RaygunSettings();
            ApplicationVersion = _settings.ApplicationVersion;
        }

        public RaygunClient(string apiKey)
            : this(new RaygunSettings { ApiKey = apiKey })
        {
        }

        public string ApplicationVersion { get; set; }

        public RaygunIdentifierMessage UserInfo { get; set; }

        public event EventHandler<RaygunCustomGroupingKeyEventArgs> CustomGroupingKey;

        public Task Send(Exception exception, IList<string> tags, IDictionary userCustomData)
        {
            if (exception != null)
            {
                // The grouping handlers still run, as they would before a real send.
                CustomGroupingKey?.Invoke(this, new RaygunCustomGroupingKeyEventArgs(exception));
            }
            return Task.CompletedTask;
        }
    }
}
