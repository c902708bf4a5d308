using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.License;

/// <summary>The licence the application runs with, as its services see it.</summary>
public interface ILicenseService
{
    PrismLicenseStatus LicenseStatus { get; }

    /// <summary>Reloads the status from the licence file.</summary>
    void UpdateLicenseStatus();

    PrismApplicationProfile ActiveProfile { get; }

    bool HasDeveloperFeature { get; }

    bool IsEnabled(PrismFeature feature);

    /// <summary>Throws when the feature is not enabled.</summary>
    void Assert(PrismFeature feature);

    /// <summary>Checks a licence key without installing it.</summary>
    PrismLicenseStatus CheckLicense(string licenseCode);

    void SaveLicense(string licenseCode);

    void RemoveLicense();

    /// <summary>The keys that later saves replaced, newest first.</summary>
    FSharpList<string> PreviousLicenseCodes { get; }

    PrismLicenseStatus LoadLicense();

    string GetLocalMachineCode();

    IEvent<FSharpHandler<Unit>, Unit> LicenseStatusChanged { get; }
}

/// <summary>
/// Reads the licence key from the licence file (prism.lic in the application's local data folder),
/// checks it and keeps the status that results; every feature gate asks it. A key is checked against
/// the vendor's signature, and this build holds no key to verify a signature with, so no key passes:
/// a missing or empty file, and every key, leave the status Unlicensed with its reason, and the
/// Unlicensed profile enables no feature.
/// </summary>
public sealed class LicenseManager
{
    internal const string NoLicenseInstalled = "No license installed";

    internal readonly string licenseFilePath;
    internal PrismLicenseStatus currentLicenseStatus;
    internal FSharpList<string> previousLicenseCodes = FSharpList<string>.Empty;
    internal readonly object gate = new object();

    internal LicenseManager(string licenseFilePath)
    {
        this.licenseFilePath = licenseFilePath;
        this.currentLicenseStatus = PrismLicenseStatus.NewUnlicensed(NoLicenseInstalled);
    }

    /// <summary>The application's one licence manager, on the licence file in the local data folder.</summary>
    public static LicenseManager Instance { get; } = new LicenseManager(DefaultLicenseFilePath);

    internal static string DefaultLicenseFilePath => Path.Combine(Vallavan.Basis.PrismEnv.LocalApplicationDataPath, "prism.lic");

    public string LicenseFilePath => this.licenseFilePath;

    /// <summary>Raised when Load finds a status other than the one held before.</summary>
    public event FSharpHandler<Unit> LicenseStatusChanged;

    /// <summary>Raised when Save has written the licence file.</summary>
    internal event FSharpHandler<Unit> licenseUpdated;

    /// <summary>The status of the last Load; Unlicensed until then.</summary>
    public PrismLicenseStatus CurrentLicenseStatus
    {
        get { lock (this.gate) return this.currentLicenseStatus; }
    }

    public FSharpList<string> PreviousLicenseCodes
    {
        get { lock (this.gate) return this.previousLicenseCodes; }
    }

    public bool IsEnabled(PrismFeature feature) => this.CurrentLicenseStatus.ActiveApplicationProfile.IsEnabled(feature);

    public bool HasDeveloperFeatures => this.IsEnabled(PrismFeature.Developer);

    public void Assert(PrismFeature feature)
    {
        if (!this.IsEnabled(feature))
            throw new InvalidOperationException($"The feature {feature} is not enabled by the current license ({this.CurrentLicenseStatus.ActiveApplicationProfile.Name}).");
    }

    /// <summary>
    /// Checks a licence key. An empty key is no licence. A key holds only with the vendor's signature,
    /// which this build has no key to verify, so every other key is refused with that reason.
    /// </summary>
    public PrismLicenseStatus Check(string licenseCode)
    {
        if (string.IsNullOrWhiteSpace(licenseCode))
            return PrismLicenseStatus.NewUnlicensed(NoLicenseInstalled);
        return PrismLicenseStatus.NewUnlicensed(LicenseFallbackReason.SignatureInvalid);
    }

    /// <summary>
    /// Reads and checks the licence file and keeps the result as the current status; raises
    /// LicenseStatusChanged when it differs from the one held before.
    /// </summary>
    public PrismLicenseStatus Load()
    {
        string code = File.Exists(this.licenseFilePath) ? File.ReadAllText(this.licenseFilePath) : "";
        var status = this.Check(code);
        bool changed;
        lock (this.gate)
        {
            changed = !status.Equals(this.currentLicenseStatus);
            this.currentLicenseStatus = status;
        }
        if (changed)
            this.LicenseStatusChanged?.Invoke(this, null);
        return status;
    }

    /// <summary>
    /// Writes the key to the licence file; an empty key removes the file. The key it replaces is kept
    /// in PreviousLicenseCodes. The status is read again by the next Load.
    /// </summary>
    public void Save(string licenseCode)
    {
        var code = (licenseCode ?? "").Trim();
        string replaced = File.Exists(this.licenseFilePath) ? File.ReadAllText(this.licenseFilePath).Trim() : "";
        if (code.Length == 0)
        {
            File.Delete(this.licenseFilePath);
        }
        else
        {
            Directory.CreateDirectory(Path.GetDirectoryName(this.licenseFilePath));
            File.WriteAllText(this.licenseFilePath, code);
        }
        if (replaced.Length > 0 && replaced != code)
        {
            lock (this.gate)
                this.previousLicenseCodes = FSharpList<string>.Cons(replaced, ListModule.Filter(FuncConvert.FromFunc<string, bool>(c => c != replaced), this.previousLicenseCodes));
        }
        this.licenseUpdated?.Invoke(this, null);
    }

    /// <summary>
    /// The code a licence is bound to this machine by: the first 16 hex digits of the SHA-256 of the
    /// machine name, upper case.
    /// </summary>
    public string GetLocalMachineCode()
    {
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName.ToUpperInvariant()));
        return Convert.ToHexString(hash, 0, 8);
    }
}
