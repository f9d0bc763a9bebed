/*
 * Header bindings for a lightbox: translatable header and sub-header text, and whether the
 * lightbox is nested.
 */
using Utilizr.Globalisation;

namespace GUI.View.LightBox.LegacyPasswordVault;

public interface ILightBoxHeaderViewModel
{
    ITranslatable LightBoxHeaderText { get; }

    ITranslatable LightBoxSubHeaderText { get; }

    bool IsNestedLightBox { get; }
}
