using Utilizr.Globalisation;

namespace SecurityService.Update;

/// <summary>
/// An update that cannot go on. The message is the translated text, so it can be shown to the
/// user as it is.
/// </summary>
public class UpdateException : Exception
{
    public UpdateException(ITranslatable message, Exception innerException = null)
        : base(message?.Translation, innerException)
    {
    }
}
