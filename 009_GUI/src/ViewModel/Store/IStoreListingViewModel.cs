using System.Collections.Generic;
using GUI.Model;
using GUI.Controls;

using Ipc.Protos.Browser;
using Utilizr.Globalisation;
using Utilizr.WPF.Util;
    
namespace GUI.ViewModel.Store;
    
/// <summary>
/// Content shown on one store listing page.
/// </summary>
public interface IStoreListingViewModel
{
    ShowcaseItem ShowcaseItem { get; } 

    ITranslatable TitleText { get; }

    ITranslatable MessageText { get; }

    List<BulletPointInfo> BulletPoints { get; }

    List<StorePlatformSupportItem> SupportedPlatforms { get; }

    /// <summary>
    /// Filled for browser-based products, with SupportedBrowsersLabel as its heading.
    /// </summary>
    List<Browser> SupportedBrowsers { get; }

    ITranslatable SupportedBrowsersLabel { get; }
    
    bool ShowQrCode { get; }

    /// <summary>
    /// Used only while ShowQrCode is true.
    /// </summary>
    string QrCode { get; }

    /// <summary>
    /// UI shown in place of the QR code.
    /// </summary>
    LazyUI AlternativeQrCodeUI { get; }

    // Added because the ScrollViewer select all behaviour was scrolling
    // to the content that had most text selected instead of the first.
    bool ResetScrollViewerToTop { get; set; }
}
