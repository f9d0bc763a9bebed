using System.Collections.Generic;

namespace MibeRex.Common
{
    /// <summary>
    /// A web page matching a blocked content category.
    /// </summary>
    public class InfoOnWebContentCategoryMatch
    {
        public string Url { get; set; }

        public IList<int> Categories { get; set; }

        public int ProcessId { get; set; }

        public string ProcessPath { get; set; }

        public int Origin { get; set; }
    }
}
