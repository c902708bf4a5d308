using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The external interop a variable's type names: what kind it is (.NET, COM automation, OCX), the
/// parts of its reference text, and, through <see cref="ComResolver"/>, where the COM class it
/// names is registered on this machine. The interop references page classifies its rows with it.
/// </summary>
public static class ExternalInterop
{
  /// <summary>The kind of external type a variable declares.</summary>
  public sealed class Kind : IEquatable<Kind>, System.Collections.IStructuralEquatable
  {
    internal readonly int _tag;
    internal Kind(int tag) => this._tag = tag;

    public static class Tags
    {
      public const int DotNet = 0;
      public const int Automation = 1;
      public const int OCX = 2;
    }

    public static Kind DotNet { get; } = new Kind(Tags.DotNet);
    public static Kind Automation { get; } = new Kind(Tags.Automation);
    public static Kind OCX { get; } = new Kind(Tags.OCX);

    public int Tag => this._tag;
    public bool IsDotNet => this._tag == Tags.DotNet;
    public bool IsAutomation => this._tag == Tags.Automation;
    public bool IsOCX => this._tag == Tags.OCX;

    /// <summary>The page's kind switches name .NET types ".NET interop" and automation servers "native COM".</summary>
    public bool IsDotNetInterop => this.IsDotNet;
    public bool IsNativeCom => this.IsAutomation;

    public override string ToString() => this._tag switch { Tags.Automation => "Automation", Tags.OCX => "OCX", _ => "DotNet" };
    public bool Equals(Kind obj) => obj is not null && obj._tag == this._tag;
    public override bool Equals(object obj) => obj is Kind k && this.Equals(k);
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) => this.Equals(obj);
    public override int GetHashCode() => this._tag;
    public int GetHashCode(System.Collections.IEqualityComparer comp) => this._tag;
  }

  /// <summary>What the registered server of a COM class turned out to be.</summary>
  public sealed class ComClassification : IEquatable<ComClassification>, System.Collections.IStructuralEquatable
  {
    internal readonly int _tag;
    internal ComClassification(int tag) => this._tag = tag;

    public static class Tags
    {
      public const int NativeCom = 0;
      public const int DotNetInterop = 1;
      public const int Unknown = 2;
    }

    public static ComClassification NativeCom { get; } = new ComClassification(Tags.NativeCom);
    public static ComClassification DotNetInterop { get; } = new ComClassification(Tags.DotNetInterop);
    public static ComClassification Unknown { get; } = new ComClassification(Tags.Unknown);

    public int Tag => this._tag;
    public bool IsNativeCom => this._tag == Tags.NativeCom;
    public bool IsDotNetInterop => this._tag == Tags.DotNetInterop;
    public bool IsUnknown => this._tag == Tags.Unknown;

    public override string ToString() => this._tag switch { Tags.DotNetInterop => "DotNetInterop", Tags.Unknown => "Unknown", _ => "NativeCom" };
    public bool Equals(ComClassification obj) => obj is not null && obj._tag == this._tag;
    public override bool Equals(object obj) => obj is ComClassification c && this.Equals(c);
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) => this.Equals(obj);
    public override int GetHashCode() => this._tag;
    public int GetHashCode(System.Collections.IEqualityComparer comp) => this._tag;
  }

  /// <summary>Where a COM class is registered: its server file and what that server is.</summary>
  public sealed class ComResolution
  {
    internal ComClassification comClassification;
    internal string dllPath;

    public ComResolution(ComClassification classification, string dllPath)
    {
      this.comClassification = classification;
      this.dllPath = dllPath;
    }

    public ComClassification Classification => this.comClassification;
    public string DllPath => this.dllPath;
  }

  /// <summary>The managed class behind a COM class registered for .NET interop.</summary>
  public sealed class DotNetComponent
  {
    internal string assembly;
    internal string className;
    internal string runtimeVersion;

    public DotNetComponent(string assembly, string className, string runtimeVersion)
    {
      this.assembly = assembly;
      this.className = className;
      this.runtimeVersion = runtimeVersion;
    }

    public string Assembly => this.assembly;
    public string ClassName => this.className;
    public string RuntimeVersion => this.runtimeVersion;
  }

  /// <summary>
  /// Looks COM classes up in this machine's registry (HKEY_CLASSES_ROOT\CLSID\{clsid}\InprocServer32,
  /// else LocalServer32). A server that is mscoree.dll is a .NET assembly registered for COM interop;
  /// its Assembly, Class and RuntimeVersion values name the managed component. Results are cached
  /// per CLSID for the resolver's lifetime (one scan).
  /// </summary>
  public sealed class ComResolver
  {
    internal readonly ConcurrentDictionary<string, Tuple<FSharpOption<ComResolution>, FSharpOption<DotNetComponent>>> cache =
      new ConcurrentDictionary<string, Tuple<FSharpOption<ComResolution>, FSharpOption<DotNetComponent>>>(StringComparer.OrdinalIgnoreCase);

    public FSharpOption<ComResolution> Resolve(string clsid) => this.Lookup(clsid).Item1;

    public FSharpOption<DotNetComponent> DotNetComponentOf(string clsid) => this.Lookup(clsid).Item2;

    internal Tuple<FSharpOption<ComResolution>, FSharpOption<DotNetComponent>> Lookup(string clsid)
    {
      if (string.IsNullOrWhiteSpace(clsid) || !OperatingSystem.IsWindows())
        return Tuple.Create<FSharpOption<ComResolution>, FSharpOption<DotNetComponent>>(null, null);
      var key = "{" + clsid.Trim().Trim('{', '}') + "}";
      return this.cache.GetOrAdd(key, ReadRegistry);
    }

    internal static Tuple<FSharpOption<ComResolution>, FSharpOption<DotNetComponent>> ReadRegistry(string key)
    {
      if (!OperatingSystem.IsWindows())
        return Tuple.Create<FSharpOption<ComResolution>, FSharpOption<DotNetComponent>>(null, null);
      try
      {
        foreach (var serverKey in new[] { "InprocServer32", "LocalServer32" })
        {
          using var server = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"CLSID\" + key + @"\" + serverKey);
          if (server == null)
            continue;
          var path = (server.GetValue("") as string ?? "").Trim().Trim('"');
          var assembly = server.GetValue("Assembly") as string;
          var isManaged = path.EndsWith("mscoree.dll", StringComparison.OrdinalIgnoreCase) || !string.IsNullOrWhiteSpace(assembly);
          var classification = isManaged ? ComClassification.DotNetInterop
            : string.IsNullOrWhiteSpace(path) ? ComClassification.Unknown : ComClassification.NativeCom;
          var component = isManaged
            ? FSharpOption<DotNetComponent>.Some(new DotNetComponent(assembly ?? "", server.GetValue("Class") as string ?? "", server.GetValue("RuntimeVersion") as string ?? ""))
            : null;
          var dll = isManaged ? (server.GetValue("CodeBase") as string ?? path) : path;
          return Tuple.Create(FSharpOption<ComResolution>.Some(new ComResolution(classification, dll)), component);
        }
      }
      catch (Exception)
      {
        // An unreadable key counts as not registered.
      }
      return Tuple.Create<FSharpOption<ComResolution>, FSharpOption<DotNetComponent>>(null, null);
    }
  }

  /// <summary>The parts of one external type reference.</summary>
  public sealed class Parsed
  {
    internal Kind kind;
    internal string typeName;
    internal string assembly;
    internal string rawRef;
    internal string clsid;
    internal bool withEvents;
    internal bool suppressDispose;
    internal FSharpOption<DotNetComponent> dotNetComponent;
    internal string runOn;
    internal string version;
    internal bool isSigned;
    internal string publicKeyToken;
    internal FSharpOption<ComResolution> comResolution;
  }

  internal const string UnknownAutomationServer = "Unknown Automation Server";

  /// <summary>
  /// A type name the export wrote in place of a real one (NAV writes "Unknown Automation Server"
  /// when the server's type library is not registered), or none at all.
  /// </summary>
  public static bool isUnknownTypeName(string typeName) =>
    string.IsNullOrWhiteSpace(typeName)
    || typeName.StartsWith(UnknownAutomationServer, StringComparison.OrdinalIgnoreCase)
    || string.Equals(typeName.Trim(), "Unknown", StringComparison.OrdinalIgnoreCase);

  /// <summary>
  /// The external reference a type definition declares, or None for every other type. A .NET
  /// reference reads "'Assembly, Version=.., Culture=.., PublicKeyToken=..'.Namespace.Type" (or a
  /// bare type name); an automation reference reads "'{TypeLibGuid} Version:{Clsid}:'Library'.Class",
  /// and it is an OCX when its text says so. " WITHEVENTS", " RUNONCLIENT" and " SUPPRESSDISPOSE"
  /// after the reference set the flags; the resolver fills in where the COM class is registered.
  /// </summary>
  public static FSharpOption<Parsed> tryParse(FSharpOption<ComResolver> resolver, TypeDefinition typeDefinition)
  {
    if (typeDefinition is not TypeDefinition.TypeDotNet dotNet)
      return null;
    var raw = dotNet.Item1.ToString().Trim();
    if (raw.Length == 0)
      return null;

    var text = raw;
    bool withEvents = false, runOnClient = false, suppressDispose = false;
    // The flags may follow the reference in any order.
    for (var found = true; found;)
    {
      var events = TakeFlag(ref text, "WITHEVENTS");
      var client = TakeFlag(ref text, "RUNONCLIENT");
      var dispose = TakeFlag(ref text, "SUPPRESSDISPOSE");
      withEvents |= events; runOnClient |= client; suppressDispose |= dispose;
      found = events || client || dispose;
    }
    if (dotNet.Item2 != null)
    {
      var extra = dotNet.Item2.Value.ToString();
      withEvents |= string.Equals(extra, "WithEvents", StringComparison.OrdinalIgnoreCase);
      runOnClient |= string.Equals(extra, "RunOnClient", StringComparison.OrdinalIgnoreCase);
    }

    var parsed = new Parsed
    {
      rawRef = raw, withEvents = withEvents, suppressDispose = suppressDispose,
      runOn = runOnClient ? "Client" : "Server", assembly = "", version = "", publicKeyToken = "", clsid = "",
    };

    if (text.StartsWith("'{", StringComparison.Ordinal) || text.StartsWith("{", StringComparison.Ordinal))
    {
      // Automation: '{typelib} ver:{clsid}:'library'.class
      var parts = text.Trim('\'').Split(':');
      var library = parts.Length > 2 ? string.Join(":", parts, 2, parts.Length - 2) : "";
      var dot = library.LastIndexOf("'.", StringComparison.Ordinal);
      var libraryName = dot >= 0 ? library.Substring(0, dot).Trim('\'') : library.Trim('\'');
      var className = dot >= 0 ? library.Substring(dot + 2).Trim('\'') : "";
      var head = parts[0].Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
      parsed.clsid = parts.Length > 1 ? parts[1].Trim().Trim('{', '}') : "";
      parsed.version = head.Length > 1 ? head[1] : "";
      parsed.assembly = libraryName;
      parsed.typeName = isUnknownTypeName(libraryName) ? libraryName : (className.Length > 0 ? className : libraryName);
      parsed.kind = text.IndexOf("OCX", StringComparison.OrdinalIgnoreCase) >= 0 || text.IndexOf("ActiveX", StringComparison.OrdinalIgnoreCase) >= 0
        ? Kind.OCX : Kind.Automation;
    }
    else
    {
      // .NET: 'assembly, Version=.., PublicKeyToken=..'.Type, or a bare type name
      parsed.kind = Kind.DotNet;
      if (text.StartsWith("'", StringComparison.Ordinal) && text.IndexOf("'.", 1, StringComparison.Ordinal) is var end && end > 0)
      {
        parsed.assembly = text.Substring(1, end - 1);
        parsed.typeName = text.Substring(end + 2).Trim('\'');
        foreach (var part in parsed.assembly.Split(','))
        {
          var kv = part.Split('=', 2);
          if (kv.Length != 2)
            continue;
          if (kv[0].Trim().Equals("Version", StringComparison.OrdinalIgnoreCase))
            parsed.version = kv[1].Trim();
          else if (kv[0].Trim().Equals("PublicKeyToken", StringComparison.OrdinalIgnoreCase))
            parsed.publicKeyToken = kv[1].Trim();
        }
      }
      else
      {
        parsed.typeName = text.Trim('\'', '"');
      }
      parsed.isSigned = !string.IsNullOrWhiteSpace(parsed.publicKeyToken) && !parsed.publicKeyToken.Equals("null", StringComparison.OrdinalIgnoreCase);
    }

    if (resolver != null && parsed.clsid.Length > 0)
    {
      parsed.comResolution = resolver.Value.Resolve(parsed.clsid);
      parsed.dotNetComponent = resolver.Value.DotNetComponentOf(parsed.clsid);
    }
    return FSharpOption<Parsed>.Some(parsed);
  }

  internal static bool TakeFlag(ref string text, string flag)
  {
    var at = text.LastIndexOf(" " + flag, StringComparison.OrdinalIgnoreCase);
    if (at < 0 || at + flag.Length + 1 != text.Length)
      return false;
    text = text.Substring(0, at).TrimEnd();
    return true;
  }
}
