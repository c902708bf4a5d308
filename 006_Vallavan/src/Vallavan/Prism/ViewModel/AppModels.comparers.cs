/*
 * Orders, compares and hashes the feedback dialog's records. Each comparison walks the fields and
 * returns the first non-zero result, so later fields only break ties. The hash folds the same
 * fields into one integer, and equality checks them all. Null lists are handled by the three
 * private helpers at the end before any structural call is made.
 */
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The ordering, equality and hashing of the feedback dialog's records (AppModels.cs names this
/// module Feedback): field by field in declaration order, strings ordinally, the lists element by
/// element with the comparer given (the generic one where none is).
/// </summary>
internal static class FeedbackRecords
{
    /// <summary>
    /// Example: equal kinds and titles "A" and "B" give a negative result, and glyph, label and
    /// placeholder are never looked at. The unit argument is ignored.
    /// </summary>
    internal static int CompareFeedbackKindOptions(FeedbackKindOption @this, FeedbackKindOption obj, Unit unitVar)
    {
        int c = @this.kind.CompareTo(obj.kind);
        if (c != 0) return c;
        c = string.CompareOrdinal(@this.title, obj.title);
        if (c != 0) return c;
        c = string.CompareOrdinal(@this.glyph, obj.glyph);
        if (c != 0) return c;
        c = string.CompareOrdinal(@this.label, obj.label);
        if (c != 0) return c;
        return string.CompareOrdinal(@this.placeholder, obj.placeholder);
    }

    /// <summary>
    /// Takes no comparer because every field compares without one, so it gives the same result as
    /// the plain comparison.
    /// </summary>
    internal static int CompareFeedbackKindOptionsStructural(FeedbackKindOption @this, FeedbackKindOption obj, Unit unitVar) =>
        CompareFeedbackKindOptions(@this, obj, unitVar);

    /// <summary>
    /// Uses F#'s generic comparer for the three string lists.
    /// </summary>
    internal static int CompareWorkspaceSummaries(WorkspaceSummary @this, WorkspaceSummary obj, Unit unitVar) =>
        CompareWorkspaceSummariesStructural(LanguagePrimitives.GenericComparer, @this, obj, unitVar);

    /// <summary>
    /// Compares in this order: source type, objects, apps, packages, runtimes, platforms,
    /// applications, then files with errors. A summary with fewer objects sorts first whatever its
    /// lists hold.
    /// </summary>
    internal static int CompareWorkspaceSummariesStructural(IComparer comp, WorkspaceSummary @this, WorkspaceSummary obj, Unit unitVar)
    {
        int c = string.CompareOrdinal(@this.sourceType, obj.sourceType);
        if (c != 0) return c;
        c = @this.objects.CompareTo(obj.objects);
        if (c != 0) return c;
        c = @this.apps.CompareTo(obj.apps);
        if (c != 0) return c;
        c = @this.packages.CompareTo(obj.packages);
        if (c != 0) return c;
        c = CompareLists(comp, @this.runtimes, obj.runtimes);
        if (c != 0) return c;
        c = CompareLists(comp, @this.platforms, obj.platforms);
        if (c != 0) return c;
        c = CompareLists(comp, @this.applications, obj.applications);
        if (c != 0) return c;
        return @this.filesWithErrors.CompareTo(obj.filesWithErrors);
    }

    /// <summary>
    /// Folds the fields in reverse declaration order, ending with the source type. Each step adds
    /// the field's hash to the running value shifted left by six and right by two, plus a fixed
    /// constant. Integer arithmetic wraps on overflow and does not throw. Equal summaries give
    /// equal hashes because the same fields feed both this and EqualsWorkspaceSummary.
    /// </summary>
    internal static int HashWorkspaceSummary(IEqualityComparer comp, WorkspaceSummary @this, Unit unitVar)
    {
        int num = 0;
        // Example: the running value starts at 0, so with no files with errors this step yields
        // just the constant, -1640531527.
        num = -1640531527 + (@this.filesWithErrors + ((num << 6) + (num >> 2)));
        num = -1640531527 + (HashList(comp, @this.applications) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (HashList(comp, @this.platforms) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (HashList(comp, @this.runtimes) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (@this.packages + ((num << 6) + (num >> 2)));
        num = -1640531527 + (@this.apps + ((num << 6) + (num >> 2)));
        num = -1640531527 + (@this.objects + ((num << 6) + (num >> 2)));
        return -1640531527 + ((@this.sourceType == null ? 0 : @this.sourceType.GetHashCode()) + ((num << 6) + (num >> 2)));
    }

    /// <summary>
    /// Stops at the first field that differs. Source types compare ordinally, and the lists compare
    /// element by element with the comparer given.
    /// </summary>
    internal static bool EqualsWorkspaceSummary(WorkspaceSummary @this, WorkspaceSummary obj, IEqualityComparer comp, Unit unitVar) =>
        string.Equals(@this.sourceType, obj.sourceType)
        && @this.objects == obj.objects
        && @this.apps == obj.apps
        && @this.packages == obj.packages
        && EqualLists(comp, @this.runtimes, obj.runtimes)
        && EqualLists(comp, @this.platforms, obj.platforms)
        && EqualLists(comp, @this.applications, obj.applications)
        && @this.filesWithErrors == obj.filesWithErrors;

    private static int CompareLists(IComparer comp, FSharpList<string> a, FSharpList<string> b)
    {
        // A null list sorts before any non-null list, and two null lists are equal.
        if (a is null || b is null) return a is null ? (b is null ? 0 : -1) : 1;
        return ((IStructuralComparable)a).CompareTo(b, comp);
    }

    private static bool EqualLists(IEqualityComparer comp, FSharpList<string> a, FSharpList<string> b)
    {
        // Two lists are equal when both are null; one null and one not are never equal.
        if (a is null || b is null) return a is null && b is null;
        return ((IStructuralEquatable)a).Equals(b, comp);
    }

    /// <summary>
    /// A null list hashes to 0, so a null list and one that happens to hash to 0 give the same
    /// value.
    /// </summary>
    private static int HashList(IEqualityComparer comp, FSharpList<string> list) =>
        list is null ? 0 : ((IStructuralEquatable)list).GetHashCode(comp);
}
