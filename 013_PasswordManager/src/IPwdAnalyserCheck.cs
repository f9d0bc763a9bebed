namespace PasswordManager
{
    /// <summary>
    /// One rule of the strength analysis; PwdAnalyser counts the rules a password satisfies.
    /// </summary>
    public interface IPwdAnalyserCheck
    {
        bool SatisfiesRequirements(string password);
    }
}
