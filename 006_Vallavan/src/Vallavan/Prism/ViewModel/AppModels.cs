/*
 * Defines two immutable record-shaped view-model types: a feedback kind option (a kind plus four
 * display strings) and a workspace summary (source, counts, three string lists and an error
 * count). Each is filled once through its constructor and exposes read-only properties over
 * internal fields. Both types implement their own equality, hashing and ordering.
 * FeedbackKindOption does equality and hashing inline, field by field. WorkspaceSummary hands
 * hashing, comparer-aware equality and structural ordering to helpers on FeedbackRecords, aliased
 * as Feedback. Both types also use Feedback helpers for ordering, and ToString renders either
 * record through the F# "%+A" formatter.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Feedback = Vallavan.Prism.ViewModel.FeedbackRecords;

namespace Vallavan.Prism.ViewModel;


/// <summary>
/// One selectable feedback kind with the text shown for it. The Field mapping indices 0 to 4 give
/// the field order: kind, title, glyph, label, placeholder.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class FeedbackKindOption :
  IEquatable<FeedbackKindOption>, IStructuralEquatable, IComparable<FeedbackKindOption>, IComparable, IStructuralComparable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FeedbackKind kind;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public FeedbackKind Kind {
        [DebuggerNonUserCode]
        get { return kind; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string title;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string Title {
        [DebuggerNonUserCode]
        get { return title; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string glyph;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public string Glyph {
        [DebuggerNonUserCode]
        get { return glyph; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string label;

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public string Label {
        [DebuggerNonUserCode]
        get { return label; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string placeholder;

    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public string Placeholder {
        [DebuggerNonUserCode]
        get { return placeholder; }
    }

    /// <summary>
    /// Stores the arguments as given, with no null checks. A null string field is therefore
    /// possible, and the hash and equality members below treat it as a valid value.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FeedbackKindOption))]
    public FeedbackKindOption(FeedbackKind kind, string title, string glyph, string label, string placeholder) {
        this.kind = kind;
        this.title = title;
        this.glyph = glyph;
        this.label = label;
        this.placeholder = placeholder;
    }

    /// <summary>
    /// "%+A" prints the record with its field names alongside their values.
    /// </summary>
    public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FeedbackKindOption, string>>(
            new PrintfFormat<FSharpFunc<FeedbackKindOption, string>, Unit, string, string, FeedbackKindOption>("%+A")
        ).Invoke(this);
    }

    /// <summary>
    /// A null argument sorts before any instance, so x.CompareTo(null) returns 1. The actual
    /// ordering of two instances comes from Feedback.CompareFeedbackKindOptions.
    /// </summary>
    public int CompareTo(FeedbackKindOption obj) {
        if (this == null) {
            if (obj == null) { return 0; } else { return -1; }
        }
        if (obj == null) { return 1; }

        return Feedback.CompareFeedbackKindOptions(this, obj, null);
    }

    /// <summary>
    /// Routes through the comparer overload with the generic equality comparer, so the object hash
    /// and the IStructuralEquatable hash always agree.
    /// </summary>
    public sealed override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }

    /// <summary>
    /// The cast throws InvalidCastException for an argument of another type. A null argument casts
    /// to null and yields 1.
    /// </summary>
    public int CompareTo(object obj) { return CompareTo((FeedbackKindOption)obj); }

    /// <summary>
    /// Keeps the same null ordering as the typed CompareTo, then defers to the structural helper;
    /// the comp argument is not forwarded.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
        FeedbackKindOption obj2 = (FeedbackKindOption)obj;
        if (this == null) { if (obj2 == null) { return 0; } else { return -1; } }
        if (obj2 == null) { return 1; }

        return Feedback.CompareFeedbackKindOptionsStructural(this, obj2, null);
    }

    /// <summary>
    /// Folds the fields from last to first. Each step adds the field's hash, (num &lt;&lt; 6) +
    /// (num &gt;&gt; 2) of the running value, and a fixed constant. A null string contributes 0,
    /// and kind enters last as its integer value. At the first step num is 0, so num becomes the
    /// constant plus the placeholder hash. Equal records feed identical inputs and so hash alike.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
        if (this == null) { return 0; } else {
            int num = 0;
            num = -1640531527 + ((placeholder == null ? 0 : placeholder.GetHashCode()) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((label == null ? 0 : label.GetHashCode()) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((glyph == null ? 0 : glyph.GetHashCode()) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((title == null ? 0 : title.GetHashCode()) + ((num << 6) + (num >> 2)));
            return -1640531527 + ((int)this.kind + ((num << 6) + (num >> 2)));
        }
    }

    /// <summary>
    /// Checks kind first, then the four strings, using ordinal String.Equals, which treats two
    /// nulls as equal; the first mismatch returns false. comp is not consulted.
    /// </summary>
    public bool Equals(FeedbackKindOption obj, IEqualityComparer comp) {
        if (this == null) {
            return obj == null;
        } else if (obj == null) {
            return false;
        } else if (this.kind != obj.kind) {
            return false;
        } else if (!String.Equals(this.title, obj.title)) {
            return false;
        } else if (!String.Equals(this.glyph, obj.glyph)) {
            return false;
        } else if (!String.Equals(this.label, obj.label)) {
            return false;
        } else if (!String.Equals(this.placeholder, obj.placeholder)) {
            return false;
        } else {
            return true;
        }
    }

    /// <summary>
    /// Any argument that is null or not a FeedbackKindOption yields false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
        FeedbackKindOption obj2 = this;
        FeedbackKindOption feedbackKindOption = obj as FeedbackKindOption;
        if (feedbackKindOption != null) { return obj2.Equals(feedbackKindOption, comp); }
        return false;
    }

    /// <summary>
    /// The same field-by-field chain as the comparer overload, so both equality paths give the same
    /// answer.
    /// </summary>
    public bool Equals(FeedbackKindOption obj) {
        if (this == null) {
            return obj == null;
        } else if (obj == null) {
            return false;
        } else if (this.kind != obj.kind) {
            return false;
        } else if (!String.Equals(this.title, obj.title)) {
            return false;
        } else if (!String.Equals(this.glyph, obj.glyph)) {
            return false;
        } else if (!String.Equals(this.label, obj.label)) {
            return false;
        } else if (!String.Equals(this.placeholder, obj.placeholder)) {
            return false;
        } else {
            return true;
        }
    }

    /// <summary>
    /// Returns false for null or another type before delegating to the typed Equals.
    /// </summary>
    public sealed override bool Equals(object obj) {
        FeedbackKindOption other = obj as FeedbackKindOption;
        if (other != null) { return this.Equals(other); } else { return false; }
    }
}

/// <summary>
/// Snapshot of a loaded workspace: where it came from, how many objects, apps and packages it
/// holds, the runtime, platform and application names, and how many files had errors. Field mapping
/// indices 0 to 7 fix the field order.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class WorkspaceSummary :
  IEquatable<WorkspaceSummary>, IStructuralEquatable, IComparable<WorkspaceSummary>, IComparable, IStructuralComparable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string sourceType;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string SourceType {
        [DebuggerNonUserCode]
        get { return sourceType; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int objects;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public int Objects {
        [DebuggerNonUserCode]
        get { return objects; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int apps;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public int Apps {
        [DebuggerNonUserCode]
        get { return apps; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int packages;

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public int Packages {
        [DebuggerNonUserCode]
        get { return packages; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<string> runtimes;

    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public FSharpList<string> Runtimes {
        [DebuggerNonUserCode]
        get { return runtimes; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<string> platforms;

    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public FSharpList<string> Platforms {
        [DebuggerNonUserCode]
        get { return platforms; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<string> applications;

    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public FSharpList<string> Applications {
        [DebuggerNonUserCode]
        get { return applications; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int filesWithErrors;

    [CompilationMapping(SourceConstructFlags.Field, 7)]
    public int FilesWithErrors {
        [DebuggerNonUserCode]
        get { return filesWithErrors; }
    }

    /// <summary>SourceType and Objects under the names the feedback dialog's workspace line reads.</summary>
    public string Source => sourceType;

    public int ObjectCount => objects;

    /// <summary>
    /// Stores all eight arguments unchanged, with no validation of counts or lists.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceSummary))]
    public WorkspaceSummary(string sourceType, int objects, int apps, int packages, FSharpList<string> runtimes, FSharpList<string> platforms, FSharpList<string> applications, int filesWithErrors) {
        this.sourceType = sourceType;
        this.objects = objects;
        this.apps = apps;
        this.packages = packages;
        this.runtimes = runtimes;
        this.platforms = platforms;
        this.applications = applications;
        this.filesWithErrors = filesWithErrors;
    }

    /// <summary>
    /// Prints every field by name, including the full contents of the three lists.
    /// </summary>
    public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WorkspaceSummary, string>>(
            new PrintfFormat<FSharpFunc<WorkspaceSummary, string>, Unit, string, string, WorkspaceSummary>("%+A")
        ).Invoke(this);
    }

    /// <summary>
    /// A null argument sorts before any instance. Two instances are ordered by
    /// Feedback.CompareWorkspaceSummaries.
    /// </summary>
    public int CompareTo(WorkspaceSummary obj) {
        if (this == null) {
            if (obj == null) { return 0; } else { return -1; }
        }
        if (obj == null) { return 1; }

        return Feedback.CompareWorkspaceSummaries(this, obj, null);
    }

    public sealed override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }

    public int CompareTo(object obj) { return CompareTo((WorkspaceSummary)obj); }

    /// <summary>
    /// Unlike the FeedbackKindOption version, this forwards the caller's comparer to the structural
    /// helper.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
        WorkspaceSummary obj2 = (WorkspaceSummary)obj;
        if (this == null) { if (obj2 == null) { return 0; } else { return -1; } }
        if (obj2 == null) { return 1; }

        return Feedback.CompareWorkspaceSummariesStructural(comp, this, obj2, null);
    }

    /// <summary>
    /// Hashing is delegated to Feedback.HashWorkspaceSummary with the supplied comparer.
    /// GetHashCode() above passes the generic equality comparer here.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
        if (this == null) { return 0; } else {
            return Feedback.HashWorkspaceSummary(comp, this, null);
        }
    }

    /// <summary>
    /// After the null checks, the comparison is delegated to Feedback.EqualsWorkspaceSummary
    /// together with comp.
    /// </summary>
    public bool Equals(WorkspaceSummary obj, IEqualityComparer comp) {
        if (this == null) {
            return obj == null;
        } else if (obj == null) {
            return false;
        } else {
            return Feedback.EqualsWorkspaceSummary(this, obj, comp, null);
        }
    }

    public bool Equals(object obj, IEqualityComparer comp) {
        WorkspaceSummary obj2 = this;
        WorkspaceSummary workspaceSummary = obj as WorkspaceSummary;
        if (workspaceSummary != null) { return obj2.Equals(workspaceSummary, comp); }
        return false;
    }

    /// <summary>
    /// Checks the source string and the three counts before the lists, so a cheap mismatch returns
    /// early. Lists match when they hold equal strings in the same order: two separately built
    /// lists ["net8.0"] compare equal, while ["a"; "b"] and ["b"; "a"] do not. filesWithErrors is
    /// checked last.
    /// </summary>
    public bool Equals(WorkspaceSummary obj) {
        if (this == null) {
            return obj == null;
        } else if (obj == null) {
            return false;
        } else if (!string.Equals(this.sourceType, obj.sourceType)) {
            return false;
        } else if (this.objects != obj.objects) {
            return false;
        } else if (this.apps != obj.apps) {
            return false;
        } else if (this.packages != obj.packages) {
            return false;
        } else if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(this.runtimes, obj.runtimes)) {
            return false;
        } else if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(this.platforms, obj.platforms)) {
            return false;
        } else if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(this.applications, obj.applications)) {
            return false;
        } else if (this.filesWithErrors != obj.filesWithErrors) {
            return false;
        } else {
            return true;
        }
    }

    /// <summary>
    /// Returns false for null or another type; otherwise it uses the typed Equals chain.
    /// </summary>
    public sealed override bool Equals(object obj) {
        WorkspaceSummary other = obj as WorkspaceSummary;
        if (other != null) { return this.Equals(other); } else { return false; }
    }
}
