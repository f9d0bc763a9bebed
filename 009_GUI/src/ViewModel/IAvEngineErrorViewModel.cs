/*
 * Antivirus engine install error screen. It exposes the current QualeRaInstallError, an optional
 * help link and a restart flag, together with translatable title, message and button texts and
 * commands. It also holds settable icon names and sizes for the buttons and the buttons' LazyUI.
 * InitText and ErrorStillOccurring let the owner refresh the text and report that the error
 * persists.
 */
using System.Windows.Input;
using GUI.Util;
using Ipc.Protos.Antivirus;
using Utilizr.Globalisation;
using Utilizr.WPF.Util;

namespace GUI.ViewModel
{
    public interface IAvEngineErrorViewModel
    {
        QualeRaInstallError CurrentError { get; }

        SS_URL? KnowledgeBaseHelpLink { get; }

        bool IsRestartError { get; }

        ITranslatable TitleText { get; }

        ITranslatable MessageText { get; }

        ITranslatable PrimaryButtonText { get; }

        ITranslatable SecondaryButtonText { get; }

        ICommand PrimaryButtonClickCommand { get; }

        ICommand SecondaryButtonClickCommand { get; }

        string ButtonIcon { get; set; }

        double ButtonIconWidth { get; set; }

        double ButtonIconHeight { get; set; }

        string ButtonHelpInfoIcon { get; set;  }

        double ButtonHelpInfoIconWidth { get; set;  }

        double ButtonHelpInfoIconHeight { get; set;  }

        LazyUI ButtonsUI { get; }

        void ErrorStillOccurring();

        void InitText();
    }
}
