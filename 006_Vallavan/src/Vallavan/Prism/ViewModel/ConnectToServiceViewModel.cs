/*
 * Builds the pieces used to connect to a service. ConnectToServiceError records which service and
 * endpoint failed and why, and turns that into a message and telemetry. ConnectToServiceViewModel
 * binds itself to the connect window and runs authentication as an F# async. BcServiceType is a
 * two-case value for on-premises or online. Create links the window's Closing event to a
 * cancellation token source. The static ConnectToServiceAsync builds and disposes its own client,
 * credential manager and dialog service on each run, while the instance overload reuses the view
 * model's fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using BcCredentialManager = Vallavan.Prism.BcService.BcCredentialManager;
using BcServiceClient = Vallavan.Prism.BcService.BcServiceClient;
using BcServiceInfo = Vallavan.Prism.BcService.BcServiceInfo;
using DevelopmentService = Vallavan.Prism.DevelopmentService;
using ConnectResult = Microsoft.FSharp.Core.FSharpResult<System.Tuple<Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo, Vallavan.Prism.BcService.BcServiceInfo.Credentials>, Vallavan.Prism.ViewModel.ConnectToServiceError>;

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Windows;
  /// <summary>
  /// Immutable record of a failed connection. Equality, ordering and hashing all use the three
  /// fields in the order service, endpoint, error.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class ConnectToServiceError : IEquatable<ConnectToServiceError>, IComparable<ConnectToServiceError>, IComparable, IStructuralEquatable, IStructuralComparable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly BcServiceInfo.ServiceInfo service;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly BcServiceInfo.ServiceEndPoint endpoint;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly BcServiceClient.ServiceError error;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public BcServiceInfo.ServiceInfo Service
    {
      [DebuggerNonUserCode]
      get
      {
        return service;
      }
    }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public BcServiceInfo.ServiceEndPoint Endpoint
    {
      [DebuggerNonUserCode]
      get
      {
        return endpoint;
      }
    }

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public BcServiceClient.ServiceError Error
    {
      [DebuggerNonUserCode]
      get
      {
        return error;
      }
    }

    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties
      , typeof(ConnectToServiceError))]
    public ConnectToServiceError(BcServiceInfo.ServiceInfo service, BcServiceInfo.ServiceEndPoint endpoint, BcServiceClient.ServiceError error)
    {
      this.service = service;
      this.endpoint = endpoint;
      this.error = error;
    }

    /// <summary>
    /// Compares the fields one after another and returns the first nonzero result, so error only
    /// matters when service and endpoint are equal. A null argument makes this instance greater, so
    /// it returns 1.
    /// </summary>
    public int CompareTo(ConnectToServiceError obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int num = Operators.Compare(service, obj.service);

          if (num < 0)
          {
            return num;

          }

          if (num > 0)
          {
            return num;

          }

          int num2 = Operators.Compare(endpoint, obj.endpoint);

          if (num2 < 0)
          {
            return num2;

          }

          if (num2 > 0)
          {
            return num2;

          }

          return Operators.Compare(error, obj.error);

        }

        return 1;

      }

      if (obj != null)
      {
        return -1;

      }

      return 0;

    }

    /// <summary>
    /// The cast throws InvalidCastException for an object of another type, so comparing with a
    /// foreign type fails instead of returning a result. A null argument still takes the null
    /// branch.
    /// </summary>
    public int CompareTo(object obj)
    {
      return CompareTo((ConnectToServiceError)obj);
    }

    /// <summary>
    /// Uses the same field order as the typed CompareTo, but asks each field to compare itself
    /// structurally with the supplied comparer.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      ConnectToServiceError objTyped = (ConnectToServiceError)obj;

      if (this != null)
      {
        if ((ConnectToServiceError)obj != null)
        {
          int num3 = service.CompareTo(objTyped.service, comp);

          if (num3 < 0)
          {
            return num3;

          }

          if (num3 > 0)
          {
            return num3;

          }

          int num4 = endpoint.CompareTo(objTyped.endpoint, comp);

          if (num4 < 0)
          {
            return num4;

          }

          if (num4 > 0)
          {
            return num4;

          }

          return error.CompareTo(objTyped.error, comp);

        }

        return 1;

      }

      if ((ConnectToServiceError)obj != null)
      {
        return -1;

      }

      return 0;

    }

    /// <summary>
    /// Mixes the field hashes in the order error, endpoint, then service, using shifts and a fixed
    /// additive constant. The order changes the result. Starting from 0, the first step gives
    /// -1640531527 + hash(error), and each later step folds the running value in with (h &lt;&lt;
    /// 6) + (h &gt;&gt; 2).
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
      {
        int num3 = 0;

        num3 = -1640531527 + (error.GetHashCode(comp) + ((num3 << 6) + (num3 >> 2)));

        num3 = -1640531527 + (endpoint.GetHashCode(comp) + ((num3 << 6) + (num3 >> 2)));

        num3 = -1640531527 + (service.GetHashCode(comp) + ((num3 << 6) + (num3 >> 2)));

        return num3;

      }

      return 0;

    }

    /// <summary>
    /// Uses the generic equality comparer so that the default hash agrees with the structural
    /// Equals below.
    /// </summary>
    public override int GetHashCode()
    {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Stops at the first unequal field, so error is only compared when service and endpoint
    /// already match under the comparer.
    /// </summary>
    public bool Equals(ConnectToServiceError obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        if (obj != null)
        {
          if (service.Equals(obj.service, comp))
          {
            if (endpoint.Equals(obj.endpoint, comp))
            {
              return error.Equals(obj.error, comp);

            }

            return false;

          }

          return false;

        }

        return false;

      }

      return (obj == null);

    }

    /// <summary>
    /// A null or an object of another type gives false rather than an exception.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (obj is ConnectToServiceError)
      {
        return Equals((ConnectToServiceError)obj, comp);
      }

      return false;
    }

    /// <summary>
    /// Adds a port only for on-premises services. An OData endpoint gets ODataPort, a Dev endpoint
    /// gets DevPort, and any other endpoint or any online service gets no port. For example, an
    /// on-premises host "bc" with an OData endpoint and ODataPort 7048 yields "Error connecting to
    /// &lt;endpoint&gt; on bc:7048 - &lt;error message&gt;".
    /// </summary>
    public string ErrorMessage()
    {
      string port;

      if (service.IsOnPrem)
      {
        port = endpoint.IsOData ? $":{service.ODataPort}" : (endpoint.IsDev ? $":{service.DevPort}" : "");
      }
      else
      {
        port = "";
      }

      return $"Error connecting to {endpoint} on {service.Host}{port} - {error.Message}";

    }

    /// <summary>
    /// Starts from the service's telemetry dictionary and adds the error kind. Dictionary.Add
    /// throws ArgumentException if that dictionary already holds an "ErrorKind" key.
    /// </summary>
    public Dictionary<string, string> TelemetryArgs
    {
      get
      {
        Dictionary<string, string> dictionary = service.TelemetryArgs;

        dictionary.Add("ErrorKind", error.Kind);

        return dictionary;
      }
    }

    /// <summary>
    /// Prefixes ErrorMessage with the type name, so logs show the same text the user sees, plus a
    /// label.
    /// </summary>
    public override string ToString()
    {
      return string.Concat("ConnectToServiceError", ": ", ErrorMessage());
    }

    /// <summary>
    /// Same short-circuit order as the comparer overload, but uses each field's own default Equals.
    /// </summary>
    public bool Equals(ConnectToServiceError obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          if (service.Equals(obj.service))
          {
            if (endpoint.Equals(obj.endpoint))
            {
              return error.Equals(obj.error);

            }

            return false;

          }

          return false;

        }

        return false;

      }

      return (obj == null);

    }

    public override bool Equals(object obj)
    {
      if (obj is ConnectToServiceError)
      {
        return Equals((ConnectToServiceError)obj);
      }

      return false;
    }

  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  [SealedAttribute]
  public sealed partial class ConnectToServiceViewModel : WindowViewModel
  {
    /// <summary>
    /// Long-lived services used by the instance ConnectToServiceAsync. They are never disposed
    /// there.
    /// </summary>
    internal readonly IPrismService prismService;

    internal readonly BcServiceClient.Context bcClientService;

    internal readonly BcCredentialManager.CredentialManager credentialManager;

    internal readonly IDialogService dialogService;

    /// <summary>
    /// Gets the connect window from the window service and makes a new view model its DataContext.
    /// Closing the window cancels the given token source every time, even if another Closing
    /// handler later cancels the close. The caller receives both the view model and the window so
    /// it can show the window and await work.
    /// </summary>
    public static Tuple<ConnectToServiceViewModel, Window> Create(IPrismService context, CancellationTokenSource cancellationTokenSource)
    {
      Window window = context.WindowService.GetWindow(WindowKind.ConnectToServiceWindow);

      ConnectToServiceViewModel viewModel = new ConnectToServiceViewModel(context);

      window.DataContext = viewModel;

      window.Closing += (object sender, CancelEventArgs args) => cancellationTokenSource.Cancel();

      return new Tuple<ConnectToServiceViewModel, Window>(viewModel, window);

    }

    /// <summary>
    /// Delay means nothing runs until the returned async is started, and each start calls the task
    /// method afresh. The result is always Some, never None. An exception from authentication
    /// surfaces through AwaitTask.
    /// </summary>
    public static FSharpAsync<FSharpOption<ConnectResult>> ConnectToServiceAsync(IPrismService prismService, BcServiceInfo.ServiceInfo serviceInfo, bool storeEntraCredentials)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<FSharpOption<ConnectResult>>>(_arg1 =>
        FSharpAsync.AwaitTask(ConnectToServiceTaskAsync(prismService, serviceInfo, storeEntraCredentials))));
    }

    /// <summary>
    /// Creates a client context, a credential manager and a dialog service hosting the Entra
    /// account control for this call only. The using blocks dispose them after authentication
    /// finishes or throws. StartAsTask receives null options and a null token, so this run is not
    /// tied to the window's cancellation token source.
    /// </summary>
    private static async Task<FSharpOption<ConnectResult>> ConnectToServiceTaskAsync(IPrismService prismService, BcServiceInfo.ServiceInfo serviceInfo, bool storeEntraCredentials)
    {
      using (var bcClientService = new BcServiceClient.Context(prismService.LogService.Location))
      using (var credentialManager = new BcCredentialManager.CredentialManager())
      using (var dialogService = new DevelopmentService.DialogService(prismService.WindowService.GetControl(ControlKind.MsEntraAccountControl)))
      {
        ConnectResult result = await FSharpAsync.StartAsTask(serviceInfo.AuthenticateAsync(bcClientService, credentialManager, dialogService, storeEntraCredentials), null, null);

        return FSharpOption<ConnectResult>.Some(result);
      }
    }

    /// <summary>
    /// Unlike the static overload, this one reuses the instance's client, credential manager and
    /// dialog service and returns the bare result. Because of Delay, AuthenticateAsync is only
    /// called when the async runs, not when this method is called.
    /// </summary>
    public FSharpAsync<ConnectResult> ConnectToServiceAsync(BcServiceInfo.ServiceInfo serviceInfo, bool storeEntraCredentials)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<ConnectResult>>(_arg1 =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.ReturnFrom(serviceInfo.AuthenticateAsync(bcClientService, credentialManager, dialogService, storeEntraCredentials))));
    }

  }

  /// <summary>
  /// Two-case value with one shared instance per case: tag 0 is OnPrem and tag 1 is Cloud. Because
  /// the constructor is internal, only these two instances can exist outside this assembly, yet
  /// equality is still by tag, not by reference.
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [CompilationMapping(SourceConstructFlags.SumType)]
  [RequireQualifiedAccess]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  public sealed class BcServiceType : IEquatable<BcServiceType>, IComparable<BcServiceType>, IComparable, IStructuralEquatable, IStructuralComparable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// The instance that OnPrem always returns, so OnPrem results share one reference.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly BcServiceType _unique_OnPrem = new BcServiceType(0);

    /// <summary>
    /// The instance that Cloud always returns, so Cloud results share one reference.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly BcServiceType _unique_Cloud = new BcServiceType(1);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static BcServiceType OnPrem
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      [DebuggerNonUserCode]
      get
      {
        return _unique_OnPrem;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsOnPrem
    {
      [DebuggerNonUserCode]
      get
      {
        return Tag == 0;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static BcServiceType Cloud
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      [DebuggerNonUserCode]
      get
      {
        return _unique_Cloud;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsCloud
    {
      [DebuggerNonUserCode]
      get
      {
        return Tag == 1;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
      [DebuggerNonUserCode]
      get
      {
        return _tag;
      }
    }

    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(BcServiceType))]
    [DebuggerNonUserCode]
    internal BcServiceType(int _tag)
    {
      this._tag = _tag;
    }

    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
      // Formats the value with F#'s "%+0.8A" format, which the DebuggerDisplay attribute shows in
      // the debugger.
      return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<BcServiceType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
      // Uses F#'s structured "%+A" formatting, so the text is the case name rather than the Label.
      return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<BcServiceType, string>, Unit, string, string, BcServiceType>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders by tag, so OnPrem sorts before Cloud. The tag difference is returned, so Cloud
    /// compared with OnPrem gives 1 - 0 = 1. A null argument sorts before this instance.
    /// </summary>
    public int CompareTo(BcServiceType obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int thisTag = _tag;

          int otherTag = obj._tag;

          if (thisTag == otherTag)
          {
            return 0;

          }

          return thisTag - otherTag;

        }

        return 1;

      }

      if (obj != null)
      {
        return -1;

      }

      return 0;

    }

    public int CompareTo(object obj)
    {
      return CompareTo((BcServiceType)obj);
    }

    /// <summary>
    /// Ignores the comparer because the tag alone decides the order. A non-null object of another
    /// type throws InvalidCastException at the cast.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      if (this != null)
      {
        if ((BcServiceType)obj != null)
        {
          int thisTag = _tag;

          int otherTag = ((BcServiceType)obj)._tag;

          if (thisTag == otherTag)
          {
            return 0;

          }

          return thisTag - otherTag;

        }

        return 1;

      }

      if ((BcServiceType)obj != null)
      {
        return -1;

      }

      return 0;

    }

    /// <summary>
    /// The tag is the hash, so the two cases hash to 0 and 1.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
      {
        return _tag;

      }

      return 0;

    }

    public override int GetHashCode()
    {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Only the tags are compared, and the comparer is unused.
    /// </summary>
    public bool Equals(BcServiceType obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int tag1 = _tag;

          int tag2 = obj._tag;

          return (tag1 == tag2);

        }

        return false;

      }

      return (obj == null);

    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (obj is BcServiceType)
      {
        return Equals((BcServiceType)obj, comp);
      }

      return false;
    }

    /// <summary>
    /// Only tag 1 gives the online label. Any other tag, including 0, falls through to the
    /// on-premises text.
    /// </summary>
    public string Label
    {
      get
      {
        if (Tag == 1)
        {
          return "Business Central online";
        }

        return "Business Central on-premises";
      }
    }

    /// <summary>
    /// Two values are equal exactly when their tags match. A null argument gives false.
    /// </summary>
    public bool Equals(BcServiceType obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int tag1 = _tag;

          int tag2 = obj._tag;

          return (tag1 == tag2);

        }

        return false;

      }

      return (obj == null);

    }

    /// <summary>
    /// A null or an object of another type gives false instead of throwing.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj is BcServiceType)
      {
        return Equals((BcServiceType)obj);
      }

      return false;
    }

  }
}
