// Stand-in for Microsoft.Phone.Tasks, the phone's launchers: Show() writes to standard output
// what the phone would open.
using System;

namespace Microsoft.Phone.Tasks
{
    public class MarketplaceReviewTask
    {
        public void Show()
        {
            Console.WriteLine("MarketplaceReviewTask: review page of this application");
        }
    }

    public class MarketplaceSearchTask
    {
        public string SearchTerms;

        public void Show()
        {
            Console.WriteLine("MarketplaceSearchTask: " + SearchTerms);
        }
    }

    public class WebBrowserTask
    {
        public Uri Uri;

        public void Show()
        {
            Console.WriteLine("WebBrowserTask: " + Uri);
        }
    }
}
