// Stand-in for Mindscape.Raygun4Net (crash reporting): the user details attached to a report.
namespace Mindscape.Raygun4Net
{
    public class RaygunIdentifierMessage
    {
        public RaygunIdentifierMessage(string user)
        {
            Identifier = user;
        }

        public string Identifier { get; set; }

        public bool IsAnonymous { get; set; }

        public string FullName { get; set; }

        public string UUID { get; set; }
    }
}
