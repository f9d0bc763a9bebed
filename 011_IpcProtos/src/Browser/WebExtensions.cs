using Utilizr.Globalisation;

namespace Ipc.Protos.Browser
{
    public static class WebExtensions
    {
        /// <summary>The product name of the browser; product names are not translated.</summary>
        public static ITranslatable ToFriendlyName(this Browser browser)
        {
            // Any Browser value not listed gets the translated fallback text instead of a product
            // name.
            return browser switch
            {
                Browser.Chrome => "Google Chrome".WrapAsTranslatable(),
                Browser.Edge => "Microsoft Edge".WrapAsTranslatable(),
                Browser.Firefox => "Mozilla Firefox".WrapAsTranslatable(),
                Browser.Opera => "Opera".WrapAsTranslatable(),
                Browser.Safari => "Safari".WrapAsTranslatable(),
                _ => L._I("Unknown browser"),
            };
        }
    }
}
