/*
 * Drives LicenseManager against a licence file in a temporary folder for each test. Load reads the
 * file and sets CurrentLicenseStatus, Save writes a key and keeps the one it replaces, and feature
 * checks follow the loaded status. With no file, or with a key that fails its signature, the
 * status is unlicensed and each feature checked here is off.
 */
using Vallavan.License;

namespace Vallavan.Library.Tests;

public sealed class LicenseGateTests : IDisposable
{
    /// <summary>
    /// Not created here; Dispose deletes it only if it exists, because a test that never saves may
    /// leave no folder.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "vallavan-licence-" + Guid.NewGuid().ToString("N"));

    private LicenseManager Manager() => new LicenseManager(Path.Combine(this.folder, "prism.lic"));

    public void Dispose()
    {
        if (Directory.Exists(this.folder))
            Directory.Delete(this.folder, true);
    }

    [Fact]
    public void WithoutALicenceFileTheStatusIsUnlicensedAndNoFeatureIsEnabled()
    {
        var manager = this.Manager();

        var status = manager.Load();

        Assert.True(status.IsUnlicensed);
        Assert.False(status.HasValidLicense);
        Assert.Same(status, manager.CurrentLicenseStatus);
        Assert.False(manager.IsEnabled(PrismFeature.FindObjectUsages));
        Assert.False(manager.HasDeveloperFeatures);
        Assert.True(status.ActiveApplicationProfile.IsEndUserFeatureLimited);
        Assert.Throws<InvalidOperationException>(() => manager.Assert(PrismFeature.CodeGraph));
    }

    [Fact]
    public void ASavedKeyIsRefusedAndTheReplacedKeyIsKept()
    {
        var manager = this.Manager();
        manager.Save("first-key");
        manager.Save("second-key");

        var status = manager.Load();

        Assert.True(status.IsUnlicensed);
        // Neither saved key carries a valid signature, so the unlicensed status gives
        // SignatureInvalid as its reason.
        Assert.Equal(LicenseFallbackReason.SignatureInvalid, ((PrismLicenseStatus.Unlicensed)status).Item);
        Assert.False(manager.IsEnabled(PrismFeature.FindObjectUsages));
        Assert.Equal(new[] { "first-key" }, manager.PreviousLicenseCodes);
        Assert.Equal("second-key", File.ReadAllText(manager.LicenseFilePath));
    }

    [Fact]
    public void LoadRaisesLicenseStatusChangedOnlyWhenTheStatusChanges()
    {
        var manager = this.Manager();
        int raised = 0;
        manager.LicenseStatusChanged += (_, _) => raised++;

        manager.Load();
        Assert.Equal(0, raised);

        manager.Save("a-key");
        manager.Load();
        manager.Load();
        // Two Loads of the same key raise the event once, because the second Load finds the status
        // unchanged.
        Assert.Equal(1, raised);

        // Saving an empty string removes the licence file, and the next Load sees a different
        // status and raises the event again.
        manager.Save("");
        manager.Load();
        Assert.False(File.Exists(manager.LicenseFilePath));
        Assert.Equal(2, raised);
    }
}
