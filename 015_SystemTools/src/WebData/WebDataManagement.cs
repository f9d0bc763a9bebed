using SystemTools.WebData.Implementation;

namespace SystemTools.WebData
{
    /// <summary>
    /// The browsers whose data the cleaner knows how to read, each for one user.
    /// </summary>
    public class WebDataManagement
    {
        public List<AbstractWebData> Browsers { get; }

        private WebDataManagement(List<AbstractWebData> browsers)
        {
            Browsers = browsers;
        }

        public static WebDataManagement Create(string userSID)
        {
            return new WebDataManagement(new List<AbstractWebData>
            {
                new EdgeData(userSID),
                new ChromeData(userSID),
                new FirefoxData(userSID),
                new OperaData(userSID),
            });
        }
    }
}
