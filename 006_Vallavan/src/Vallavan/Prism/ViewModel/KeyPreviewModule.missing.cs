namespace Vallavan.Prism.ViewModel;

using Vallavan.License;

public static partial class KeyPreviewModule {
    /// <summary>
    ///   The kind of license a key holds, as a title: a trial or a developer license is named as
    ///   such, any other is plainly "License" (never empty, as inSentence needs)
    /// </summary>
    public static string title(PrismLicense license) =>
        license.IsTrial ? "Trial license"
        : license.ApplicationProfile.Edition.IsDeveloper ? "Developer license"
        : "License";
}
