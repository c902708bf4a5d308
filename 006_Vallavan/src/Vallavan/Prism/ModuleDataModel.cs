/*
 * Represents one module entry as a two-case union: Agent wraps a live workspace module, and
 * Unresolved pairs a module reference with its required-module status. Values are built through
 * NewAgent and NewUnresolved, since the base and case constructors are internal. Callers then
 * branch on the case with Tag, IsAgent or IsUnresolved, or with type tests on the nested classes.
 * Equality and hashing are structural: two values are equal only when they are the same case and
 * their fields compare equal, and GetHashCode mixes those same fields. The nested debug-view
 * classes expose each case's fields to the debugger.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;
using WorkspaceModule = Vallavan.Workspace.IWorkspaceModule;
using System.Collections;

namespace Vallavan.Prism;

[global::System.Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[global::Microsoft.FSharp.Core.NoComparison]
[global::Microsoft.FSharp.Core.RequireQualifiedAccess]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
public abstract class ModuleDataModel : global::System.IEquatable<ModuleDataModel>, global::System.Collections.IStructuralEquatable
{
  /// <summary>
  /// Internal, so only types inside this assembly, such as the two nested cases, can derive from
  /// the union.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (ModuleDataModel))]
  [global::System.Diagnostics.DebuggerNonUserCode]
  internal ModuleDataModel()
  {
  }

  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
  [DebuggerNonUserCode]
  public static ModuleDataModel NewAgent(WorkspaceModule _agent)
  {
    return new ModuleDataModel.Agent(_agent);
  }

  /// Return true if this value was made with the "NewAgent" constructor
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  [DebuggerNonUserCode]
  public bool IsAgent
  {
    [DebuggerNonUserCode] get => this is ModuleDataModel.Agent;
  }

  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
  [DebuggerNonUserCode]
  public static ModuleDataModel NewUnresolved(
    ModuleRef _moduleRef,
    RequiredModuleStatus _status)
  {
    return new ModuleDataModel.Unresolved(_moduleRef, _status);
  }

  /// Return true if this value was made with the "NewUnresolved" constructor
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  [DebuggerNonUserCode]
  public bool IsUnresolved
  {
    [DebuggerNonUserCode] get => this is ModuleDataModel.Unresolved;
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  [DebuggerNonUserCode]
  public int Tag
  {
    // Agent maps to 0 and Unresolved to 1, matching the case indices on the factory attributes;
    // any value that is not Unresolved reports 0.
    [DebuggerNonUserCode] get => !(this is ModuleDataModel.Unresolved) ? 0 : 1;
  }

  [global::System.Runtime.CompilerServices.SpecialName]
  [DebuggerNonUserCode]
  internal object __DebugDisplay()
  {
    // Formats the value with the F# printf engine and the %+0.8A pattern; the DebuggerDisplay
    // attribute calls this to get the debugger's summary line.
    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModuleDataModel, string>>(new PrintfFormat<FSharpFunc<ModuleDataModel, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
  }

  public override string ToString()
  {
    // Uses structured %+A formatting, so the text shows the case name and its field values rather
    // than only the type name.
    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModuleDataModel, string>>(new PrintfFormat<FSharpFunc<ModuleDataModel, string>, Unit, string, string, ModuleDataModel>("%+A")).Invoke(this);
  }

  /// <summary>
  /// Folds each field into a running hash as hash = C + (fieldHash + (hash &lt;&lt; 6) + (hash
  /// &gt;&gt; 2)), where C is the fixed constant shown; comp decides how each field is hashed.
  /// </summary>
  public int GetHashCode(IEqualityComparer comp)
  {
    if (this is ModuleDataModel.Agent agent)
      return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<WorkspaceModule>(comp, agent._agent) + ((0 << 6) + (0 >> 2)));
    ModuleDataModel.Unresolved unresolved = (ModuleDataModel.Unresolved) this;
    // Unresolved seeds with 1, so the first step adds (1 << 6) + (1 >> 2) = 64 to the status hash
    // and the constant; the moduleRef hash is then mixed over that result, so the order of the two
    // steps changes the value.
    int hash = 1;
    hash = -1640531527 + (unresolved._status.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
    hash = -1640531527 + (unresolved._moduleRef.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
    return hash;
  }

  public sealed override int GetHashCode()
  {
    // Uses the F# generic equality comparer so that this agrees with the parameterless Equals
    // below.
    return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }

  public bool Equals(ModuleDataModel obj, IEqualityComparer comp)
  {
    // The case check comes first: values of different cases are unequal, and passing it guarantees
    // that the casts of obj to this value's case cannot fail.
    if (obj == null)
      return false;
    int num1 = this is ModuleDataModel.Unresolved ? 1 : 0;
    bool flag = obj is ModuleDataModel.Unresolved;
    int num2 = flag ? 1 : 0;
    if (num1 == num2)
    {
      if (this is ModuleDataModel.Agent agent)
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<WorkspaceModule>(comp, agent._agent, ((ModuleDataModel.Agent) obj)._agent);
      ModuleDataModel.Unresolved unresolved1 = (ModuleDataModel.Unresolved) this;
      ModuleDataModel.Unresolved unresolved2 = (ModuleDataModel.Unresolved) obj;
      // Both fields must match; status is compared only after moduleRef is found equal.
      return unresolved1._moduleRef.Equals((object) unresolved2._moduleRef, comp) && unresolved1._status.Equals((object) unresolved2._status, comp);
    }
    return false;
  }

  public bool Equals(object obj, IEqualityComparer comp)
  {
    // Any object that is not a ModuleDataModel, null included, yields false rather than throwing.
    if (!(obj is ModuleDataModel))
      return false;
    return this.Equals((ModuleDataModel) obj, comp);
  }

  /// <summary>
  /// Same case-then-fields logic as the comparer overload, but each field uses its own default
  /// equality, so the result can differ from a custom comp.
  /// </summary>
  public bool Equals(ModuleDataModel obj)
  {
    if (obj == null)
      return false;
    int num1 = this is ModuleDataModel.Unresolved ? 1 : 0;
    bool flag = obj is ModuleDataModel.Unresolved;
    int num2 = flag ? 1 : 0;
    if (num1 == num2)
    {
      if (this is ModuleDataModel.Agent agent)
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<WorkspaceModule>(agent._agent, ((ModuleDataModel.Agent) obj)._agent);
      ModuleDataModel.Unresolved unresolved = (ModuleDataModel.Unresolved) this;
      ModuleDataModel.Unresolved other = (ModuleDataModel.Unresolved) obj;
      return unresolved._moduleRef.Equals(other._moduleRef) && unresolved._status.Equals(other._status);
    }
    return false;
  }

  /// <summary>
  /// Sealed so the cases cannot redefine equality on their own; every call routes to the typed
  /// Equals above.
  /// </summary>
  public sealed override bool Equals(object obj)
  {
    if (!(obj is ModuleDataModel))
      return false;
    return this.Equals((ModuleDataModel) obj);
  }

  [Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [DebuggerTypeProxy(typeof (ModuleDataModel.AgentDebugView))]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  public class Agent : ModuleDataModel
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly WorkspaceModule _agent;

    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (ModuleDataModel))]
    [DebuggerNonUserCode]
    internal Agent(WorkspaceModule _agent) => this._agent = _agent;

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
    [DebuggerNonUserCode]
    public WorkspaceModule agent
    {
      [DebuggerNonUserCode] get => this._agent;
    }
  }

  [Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [DebuggerTypeProxy(typeof (ModuleDataModel.UnresolvedDebugView))]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  public class Unresolved : ModuleDataModel
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ModuleRef _moduleRef;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly RequiredModuleStatus _status;

    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (ModuleDataModel))]
    [DebuggerNonUserCode]
    internal Unresolved(ModuleRef _moduleRef, RequiredModuleStatus _status)
    {
      this._moduleRef = _moduleRef;
      this._status = _status;
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
    [DebuggerNonUserCode]
    public ModuleRef moduleRef
    {
      [DebuggerNonUserCode] get => this._moduleRef;
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
    [DebuggerNonUserCode]
    public RequiredModuleStatus status
    {
      [DebuggerNonUserCode] get => this._status;
    }
  }

  [global::System.Runtime.CompilerServices.SpecialName]
  internal class AgentDebugView
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ModuleDataModel.Agent _obj;

    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (ModuleDataModel))]
    [DebuggerNonUserCode]
    public AgentDebugView(ModuleDataModel.Agent obj) => this._obj = obj;

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
    [DebuggerNonUserCode]
    public WorkspaceModule agent
    {
      [DebuggerNonUserCode] get => this._obj._agent;
    }
  }

  [global::System.Runtime.CompilerServices.SpecialName]
  internal class UnresolvedDebugView
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ModuleDataModel.Unresolved _obj;

    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof (ModuleDataModel))]
    [DebuggerNonUserCode]
    public UnresolvedDebugView(ModuleDataModel.Unresolved obj) => this._obj = obj;

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
    [DebuggerNonUserCode]
    public ModuleRef moduleRef
    {
      [DebuggerNonUserCode] get => this._obj._moduleRef;
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
    [DebuggerNonUserCode]
    public RequiredModuleStatus status
    {
      [DebuggerNonUserCode] get => this._obj._status;
    }
  }
}
