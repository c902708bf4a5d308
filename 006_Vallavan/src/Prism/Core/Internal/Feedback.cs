/*
 * Provides field-by-field ordering, hashing and equality for FeedbackKindOption and
 * WorkspaceSummary values, plus helpers that run an async compensation step and pick one outcome
 * callback. Each comparison checks fields in a fixed order and returns the first non-zero result,
 * so earlier fields dominate later ones. HashSummary and SummariesEqual read the same eight
 * WorkspaceSummary fields, which keeps equal summaries hashing alike. WithCompensation wraps a
 * computation, a compensation and a token in a callable closure. RunCompensation starts the
 * compensation with continuation objects that carry the computation's outcome.
 * CompleteAfterCompensation maps both outcomes onto the success, error or cancel callback.
 */
#nullable disable
using System;
using System.Collections;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Vallavan.Prism.ViewModel;

namespace Prism.Core.Internal
{
  internal static class Feedback
  {
    /// <summary>
    /// Orders by Kind, then Reason, AlternativeSubmissionMethod, Argument and SignatureProvider;
    /// the unit argument is ignored.
    /// </summary>
    internal static int CompareKindOptions(FeedbackKindOption _this, FeedbackKindOption obj, Unit unitVar)
    {
      int num;
      FeedbackKind item = _this.Kind;
      FeedbackKind item2 = obj.Kind;
      // Gives -1, 0 or 1 without subtracting the values, so large differences cannot overflow; for
      // example, Kind 3 against Kind 1 gives 1 - 0 = 1.
      num = ((item > item2) ? 1 : 0) - ((item < item2) ? 1 : 0);
      if (num < 0)
      {
        return num;
      }

      if (num > 0)
      {
        return num;
      }

      // CompareOrdinal compares by character code and puts a null string before any non-null one;
      // the result can be any negative or positive number, not just -1 or 1.
      int num2 = string.CompareOrdinal(_this.Reason, obj.Reason);
      if (num2 < 0)
      {
        return num2;
      }

      if (num2 > 0)
      {
        return num2;
      }

      int num3 = string.CompareOrdinal(_this.AlternativeSubmissionMethod, obj.AlternativeSubmissionMethod);
      if (num3 < 0)
      {
        return num3;
      }

      if (num3 > 0)
      {
        return num3;
      }

      int num4 = string.CompareOrdinal(_this.Argument, obj.Argument);
      if (num4 < 0)
      {
        return num4;
      }

      if (num4 > 0)
      {
        return num4;
      }

      return string.CompareOrdinal(_this.SignatureProvider, obj.SignatureProvider);
    }

    /// <summary>
    /// Uses the same field order and rules as CompareKindOptions; for the two to keep agreeing, a
    /// change to one ordering needs the same change in the other.
    /// </summary>
    internal static int CompareKindOptionsDirect(FeedbackKindOption _this, FeedbackKindOption objTemp, Unit unitVar)
    {
      int num;
      FeedbackKind kind = _this.Kind;
      FeedbackKind kind2 = objTemp.Kind;
      num = ((kind > kind2) ? 1 : 0) - ((kind < kind2) ? 1 : 0);
      if (num < 0)
      {
        return num;
      }

      if (num > 0)
      {
        return num;
      }

      int num2 = string.CompareOrdinal(_this.Reason, objTemp.Reason);
      if (num2 < 0)
      {
        return num2;
      }

      if (num2 > 0)
      {
        return num2;
      }

      int num3 = string.CompareOrdinal(_this.AlternativeSubmissionMethod, objTemp.AlternativeSubmissionMethod);
      if (num3 < 0)
      {
        return num3;
      }

      if (num3 > 0)
      {
        return num3;
      }

      int num4 = string.CompareOrdinal(_this.Argument, objTemp.Argument);
      if (num4 < 0)
      {
        return num4;
      }

      if (num4 > 0)
      {
        return num4;
      }

      return string.CompareOrdinal(_this.SignatureProvider, objTemp.SignatureProvider);
    }

    /// <summary>
    /// Compares the three string lists with F# structural comparison, then ProjectCount. Lists
    /// compare element by element, and a list that is a prefix of the other sorts first.
    /// </summary>
    internal static int CompareSummaryLists(WorkspaceSummary _this, WorkspaceSummary obj, Unit unitVar)
    {
      int num;
      IComparer genericComparer = LanguagePrimitives.GenericComparer;
      FSharpList<string> projectNames = _this.ProjectNames;
      FSharpList<string> projectNames2 = obj.ProjectNames;
      num = projectNames.CompareTo(projectNames2, genericComparer);
      if (num < 0)
      {
        return num;
      }

      if (num > 0)
      {
        return num;
      }

      projectNames = _this.MinApplications;
      projectNames2 = obj.MinApplications;
      int num2 = projectNames.CompareTo(projectNames2, genericComparer);
      if (num2 < 0)
      {
        return num2;
      }

      if (num2 > 0)
      {
        return num2;
      }

      projectNames = _this.OtherApplications;
      projectNames2 = obj.OtherApplications;
      int num3 = projectNames.CompareTo(projectNames2, genericComparer);
      if (num3 < 0)
      {
        return num3;
      }

      if (num3 > 0)
      {
        return num3;
      }

      int num4 = _this.ProjectCount;
      int projectCount = obj.ProjectCount;
      return ((num4 > projectCount) ? 1 : 0) - ((num4 < projectCount) ? 1 : 0);
    }

    /// <summary>
    /// Orders by FullWorkspace and then the three resolution counters, and hands ties to
    /// CompareSummaryLists for the list fields and ProjectCount.
    /// </summary>
    internal static int CompareSummaries(WorkspaceSummary _this, WorkspaceSummary obj, Unit unitVar)
    {
      int num;
      num = string.CompareOrdinal(_this.FullWorkspace, obj.FullWorkspace);
      if (num < 0)
      {
        return num;
      }

      if (num > 0)
      {
        return num;
      }

      int num2;
      int i = _this.ResolutionItemCountTemp;
      int j = obj.ResolutionItemCountTemp;
      num2 = ((i > j) ? 1 : 0) - ((i < j) ? 1 : 0);
      if (num2 < 0)
      {
        return num2;
      }

      if (num2 > 0)
      {
        return num2;
      }

      // The locals are reused: i now holds this step's result, while j and k hold the compared
      // values.
      j = _this.ResolutionItemCount;
      int k = obj.ResolutionItemCount;
      i = ((j > k) ? 1 : 0) - ((j < k) ? 1 : 0);
      if (i < 0)
      {
        return i;
      }

      if (i > 0)
      {
        return i;
      }

      k = _this.ResolutionItemCost;
      int l = obj.ResolutionItemCost;
      j = ((k > l) ? 1 : 0) - ((k < l) ? 1 : 0);
      if (j < 0)
      {
        return j;
      }

      if (j > 0)
      {
        return j;
      }

      return CompareSummaryLists(_this, obj, null);
    }

    /// <summary>
    /// Finishes CompareSummariesWith using the caller's comparer for the lists, rather than
    /// GenericComparer as CompareSummaryLists does.
    /// </summary>
    internal static int CompareSummaryListsWith(IComparer comp, WorkspaceSummary _this, WorkspaceSummary objTemp, int n, Unit unitVar)
    {
      // The only caller returns negative cost results itself, so n is 0 or 1 here. A value of 1 is
      // returned unchanged, and 0 falls through to the list fields.
      if (n > 0)
      {
        return n;
      }

      int num;
      FSharpList<string> projectNames = _this.ProjectNames;
      FSharpList<string> projectNames2 = objTemp.ProjectNames;
      num = projectNames.CompareTo(projectNames2, comp);
      if (num < 0)
      {
        return num;
      }

      if (num > 0)
      {
        return num;
      }

      projectNames = _this.MinApplications;
      projectNames2 = objTemp.MinApplications;
      int num2 = projectNames.CompareTo(projectNames2, comp);
      if (num2 < 0)
      {
        return num2;
      }

      if (num2 > 0)
      {
        return num2;
      }

      projectNames = _this.OtherApplications;
      projectNames2 = objTemp.OtherApplications;
      int num3 = projectNames.CompareTo(projectNames2, comp);
      if (num3 < 0)
      {
        return num3;
      }

      if (num3 > 0)
      {
        return num3;
      }

      int num4 = _this.ProjectCount;
      int projectCount = objTemp.ProjectCount;
      return ((num4 > projectCount) ? 1 : 0) - ((num4 < projectCount) ? 1 : 0);
    }

    /// <summary>
    /// Uses the same field order as CompareSummaries. A positive cost result is passed on and
    /// returned by CompareSummaryListsWith instead of being returned here.
    /// </summary>
    internal static int CompareSummariesWith(IComparer comp, WorkspaceSummary _this, WorkspaceSummary objTemp, Unit unitVar)
    {
      int num = string.CompareOrdinal(_this.FullWorkspace, objTemp.FullWorkspace);
      if (num < 0)
      {
        return num;
      }

      if (num > 0)
      {
        return num;
      }

      int num2;
      int i = _this.ResolutionItemCountTemp;
      int j = objTemp.ResolutionItemCountTemp;
      num2 = ((i > j) ? 1 : 0) - ((i < j) ? 1 : 0);
      if (num2 < 0)
      {
        return num2;
      }

      if (num2 > 0)
      {
        return num2;
      }

      j = _this.ResolutionItemCount;
      int k = objTemp.ResolutionItemCount;
      i = ((j > k) ? 1 : 0) - ((j < k) ? 1 : 0);
      if (i < 0)
      {
        return i;
      }

      if (i > 0)
      {
        return i;
      }

      k = _this.ResolutionItemCost;
      int l = objTemp.ResolutionItemCost;
      j = ((k > l) ? 1 : 0) - ((k < l) ? 1 : 0);
      if (j < 0)
      {
        return j;
      }

      return CompareSummaryListsWith(comp, _this, objTemp, j, null);
    }

    /// <summary>
    /// Folds the fields in the reverse of comparison order, from ProjectCount to FullWorkspace.
    /// Each step adds the constant, the field's hash and the shifted running value. For example,
    /// starting from 0 with ProjectCount 5, the first step gives -1640531527 + 5 = -1640531522.
    /// </summary>
    internal static int HashSummary(IEqualityComparer comp, WorkspaceSummary _this, Unit unitVar)
    {
      int num = 0;
      num = -1640531527 + (_this.ProjectCount + ((num << 6) + (num >> 2)));
      // List hashes go through comp, so elements hash the same way SummariesEqual compares them.
      num = -1640531527 + (_this.OtherApplications.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (_this.MinApplications.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (_this.ProjectNames.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (_this.ResolutionItemCost + ((num << 6) + (num >> 2)));
      num = -1640531527 + (_this.ResolutionItemCount + ((num << 6) + (num >> 2)));
      num = -1640531527 + (_this.ResolutionItemCountTemp + ((num << 6) + (num >> 2)));
      int num2 = -1640531527;
      string fullWorkspace = _this.FullWorkspace;
      int hashCode;
      // A null FullWorkspace hashes to 0, which matches SummariesEqual treating two nulls as
      // equal.
      if (fullWorkspace == null)
      {
        hashCode = 0;
      }
      else
      {
        hashCode = fullWorkspace.GetHashCode();
      }

      return num = num2 + (hashCode + ((num << 6) + (num >> 2)));
    }

    /// <summary>
    /// The scalar fields are checked before the list walks, and &amp;&amp; stops at the first
    /// mismatch. If a field is added here, HashSummary must include it too, or equal summaries may
    /// hash differently.
    /// </summary>
    internal static bool SummariesEqual(WorkspaceSummary _this, WorkspaceSummary obj, IEqualityComparer comp, Unit unitVar)
    {
      return string.Equals(_this.FullWorkspace, obj.FullWorkspace) && (_this.ResolutionItemCountTemp == obj.ResolutionItemCountTemp) && (_this.ResolutionItemCount == obj.ResolutionItemCount) && (_this.ResolutionItemCost == obj.ResolutionItemCost) && _this.ProjectNames.Equals(obj.ProjectNames, comp) && _this.MinApplications.Equals(obj.MinApplications, comp) && _this.OtherApplications.Equals
          (obj.OtherApplications, comp) && (_this.ProjectCount == obj.ProjectCount);
    }

    /// <summary>
    /// Compensation outcomes take priority. A canceled compensation becomes an error. A failed
    /// compensation is reported alone, or together with the computation's failure. Only when the
    /// compensation succeeds does the computation's own outcome reach its matching callback.
    /// </summary>
    internal static void CompleteAfterCompensation<TResult, TError, TCancel, TCompError, TCompCancel>(FSharpChoice<TResult, TError, TCancel> result, FSharpChoice<Unit, TCompError, TCompCancel> compensationResult,
        FSharpFunc<TResult, Unit> onSuccess,
        FSharpFunc<Exception, Unit> onError,
        FSharpFunc<TCancel, Unit> onCancel) where TError : Exception where TCompError : Exception where TCompCancel : Exception
    {
      if (compensationResult is FSharpChoice<Unit, TCompError, TCompCancel>.Choice3Of3 compensationCanceled)
      {
        // The cancellation is wrapped as an inner exception, so onCancel is never called for a
        // canceled compensation.
        onError.Invoke(new Exception("Unexpected cancellation.", compensationCanceled.Item));
        return;
      }

      if (compensationResult is FSharpChoice<Unit, TCompError, TCompCancel>.Choice2Of3 compensationFailed)
      {
        if (result is FSharpChoice<TResult, TError, TCancel>.Choice2Of3 failedWith)
        {
          // The computation's failure comes first in the aggregate, followed by the compensation's
          // failure.
          onError.Invoke(new AggregateException(new Exception[] { failedWith.Item, compensationFailed.Item }));
        }
        else
        {
          // This branch is also taken when the computation was canceled, so that cancellation is
          // replaced by the compensation error.
          onError.Invoke(compensationFailed.Item);
        }

        return;
      }

      if (result is FSharpChoice<TResult, TError, TCancel>.Choice2Of3 failed)
      {
        onError.Invoke(failed.Item);
      }
      else if (result is FSharpChoice<TResult, TError, TCancel>.Choice3Of3 canceled)
      {
        onCancel.Invoke(canceled.Item);
      }
      else
      {
        // Failure and cancellation are handled above, so the remaining case is read as a success.
        onSuccess.Invoke(((FSharpChoice<TResult, TError, TCancel>.Choice1Of3)result).Item);
      }
    }

    internal static void RunCompensation<TResult, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TResult, TError, TCancel> compResult,
        FSharpFunc<TResult, Unit> tupledArg0,
        FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2) where TError : Exception
    {
      // The three continuation objects each receive the computation's outcome and all three
      // callbacks. The null final argument supplies no cancellation token, so F# uses its default
      // one.
      FSharpAsync.StartWithContinuations(compensation,
          new Prism.Core.Closures.Feedback.CompensationSucceeded<TResult, TError, TCancel>(compResult, tupledArg0, tupledArg1, tupledArg2),
          new Prism.Core.Closures.Feedback.CompensationFailed<TResult, TError, TCancel>(compResult, tupledArg0, tupledArg1, tupledArg2),
          new Prism.Core.Closures.Feedback.CompensationCanceled<TResult, TError, TCancel>(compResult, tupledArg0, tupledArg1, tupledArg2),
          null);
    }

    /// <summary>
    /// Returns a function that takes the success, error and cancel callbacks as one tuple; the
    /// computation, compensation and token are held by the returned closure object.
    /// </summary>
    internal static FSharpFunc
        <Tuple<FSharpFunc<FSharpOption<string>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>,
    Unit> WithCompensation(FSharpAsync<FSharpOption<string>> computation, FSharpAsync<Unit> compensation, CancellationToken ct)
    {
      return new Prism.Core.Closures.Feedback.CompensatedContinuation(computation, compensation, ct);
    }

    /// <summary>
    /// The returned predicate holds a reference to the given view model.
    /// </summary>
    internal static FSharpFunc<T, bool> CreatePredicate<T>(FullGraphFeedbackViewModel _this) => new Prism.Core.Closures.Feedback.ViewModelPredicate<T>(_this);
  }
}
