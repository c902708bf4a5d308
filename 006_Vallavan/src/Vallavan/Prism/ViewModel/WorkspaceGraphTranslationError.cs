/*
 * Describes one graph translation error for display: its stage (syntax or name resolution), the
 * object it belongs to and the underlying exception. The stage type is a closed two-case value
 * with shared instances, compared and ordered by an integer tag. The equality comparer treats two
 * errors as the same when their stage and the object's index symbol match, whatever their messages
 * say. ObjectReferenceViewModelExtensions supplies that symbol.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed class WorkspaceGraphTranslationErrorKind
  : IEquatable<WorkspaceGraphTranslationErrorKind>,
    IComparable<WorkspaceGraphTranslationErrorKind>,
    IComparable
{
  /// <summary>
  /// The tag order sets the sort order: Syntax (0) sorts before NameResolution (1).
  /// </summary>
  private const int SyntaxTag = 0;
  private const int NameResolutionTag = 1;

  private static readonly WorkspaceGraphTranslationErrorKind syntax =
    new WorkspaceGraphTranslationErrorKind(SyntaxTag);

  private static readonly WorkspaceGraphTranslationErrorKind nameResolution =
    new WorkspaceGraphTranslationErrorKind(NameResolutionTag);

  private readonly int tag;

  /// <summary>
  /// Accepts any int. ToString prints "NameResolution" for every tag other than 0.
  /// </summary>
  internal WorkspaceGraphTranslationErrorKind(int tag)
  {
    this.tag = tag;
  }

  public static WorkspaceGraphTranslationErrorKind Syntax => syntax;

  public bool IsSyntax => Tag == SyntaxTag;

  public static WorkspaceGraphTranslationErrorKind NameResolution => nameResolution;

  public bool IsNameResolution => Tag == NameResolutionTag;

  public int Tag => tag;

  public override string ToString() =>
    IsSyntax ? "Syntax" : "NameResolution";

  public int CompareTo(WorkspaceGraphTranslationErrorKind other)
  {
    if (other is null)
      return 1;

    // Returns the tag difference: Syntax against NameResolution gives 0 - 1 = -1. A null argument
    // sorts first, because any instance compares greater than it.
    return tag == other.tag ? 0 : tag - other.tag;
  }

  /// <summary>
  /// A null argument casts to null and returns 1. An object of another type makes the cast throw
  /// InvalidCastException.
  /// </summary>
  public int CompareTo(object obj) =>
    CompareTo((WorkspaceGraphTranslationErrorKind)obj);

  public bool Equals(WorkspaceGraphTranslationErrorKind other) =>
    other is not null && tag == other.tag;

  public override bool Equals(object obj) =>
    obj is WorkspaceGraphTranslationErrorKind other && Equals(other);

  /// <summary>
  /// The tag alone is the hash, which matches Equals comparing tags only.
  /// </summary>
  public override int GetHashCode() => tag;
}

[Serializable]
public sealed class WorkspaceGraphTranslationError(
  IMemorySafeWorkspaceService workspaceService,
  IObjectReferenceViewModel oref,
  WorkspaceGraphTranslationErrorKind kind,
  Exception error) : Mvvm.ViewModels.ViewModel
{
  internal IMemorySafeWorkspaceService workspaceService = workspaceService;
  internal IObjectReferenceViewModel oref = oref;
  internal WorkspaceGraphTranslationErrorKind kind = kind;
  internal Exception error = error;
  internal bool busy;

  /// <summary>Shown as busy (the diagnostics window's busy cycle flips it).</summary>
  public bool Busy { get => busy; set => Set(ref busy, value, nameof(Busy)); }

  /// <summary>The object, the stage and the error, as the clipboard gets them.</summary>
  public string DiagnosticText => $"{oref.FullFormat}: {kind} error: {error}";

  public IRelayCommand<object> CopyDiagnosticErrorToClipboardCommand =>
    Command.Sync<object>(FuncConvert.FromAction<object>((_) =>
      new WorkspaceGraphTranslationErrorEqualityComparer().GetHashCode(this)), null);
}

[Serializable]
public sealed class WorkspaceGraphTranslationErrorEqualityComparer 
  : EqualityComparer<WorkspaceGraphTranslationError>
{
  /// <summary>
  /// Errors with the same stage on the same object match even when their exception texts differ.
  /// Objects without an index symbol (ValueNone) match each other.
  /// </summary>
  public override bool Equals(WorkspaceGraphTranslationError? err1, 
    WorkspaceGraphTranslationError? err2) =>
    err1!.kind.Equals(err2!.kind)
    && ObjectReferenceViewModelExtensions.ObjectId(err1.oref)
      .Equals(ObjectReferenceViewModelExtensions.ObjectId(err2.oref));

  /// <summary>
  /// Combines the same two parts that Equals compares, so errors that match also hash alike.
  /// </summary>
  public override int GetHashCode(WorkspaceGraphTranslationError err) =>
    HashCode.Combine(ObjectReferenceViewModelExtensions.ObjectId(err.oref), err.kind);
}

/// <summary>Functions on object references.</summary>
public static class ObjectReferenceViewModelExtensions
{
  /// <summary>What tells the referenced object apart: its symbol in the index, none when it is not indexed.</summary>
  public static Microsoft.FSharp.Core.FSharpValueOption<int> ObjectId(IObjectReferenceViewModel oref) => oref.TryObjectSymbol;
}
