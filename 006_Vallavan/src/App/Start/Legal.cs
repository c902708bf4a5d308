namespace Vallavan.Prism
{
    /// <summary>
    /// The documents that ship beside the application (LegalDocuments finds their files): the
    /// licence agreement, and the notices the others are part of (3rd-party-licenses.txt).
    /// </summary>
    public enum LegalDocument
    {
        PrismEULA,
        ThirdPartyLicenses,
        PrivacyStatement,
        TermsOfUse,
    }

    /// <summary>What the running build was made as; the startup log and the main window tell it.</summary>
    public enum PrismTargetEnvironment
    {
        Debug,
        Release,
        ReleaseMsix,
    }
}
