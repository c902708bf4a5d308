/*
 * Builds the view models behind report selection: each output of a report kind, the report with
 * its outputs, and a group of reports with a combined selection state. ReportGroup is a two-value
 * tag type; EndUser holds tag 0 and Developer holds tag 1. Its ordering, equality and hashing all
 * work on that integer. ReportGroupViewModel reads the isEnabled and isAvailable fields of the
 * outputs directly. Its availableOutputs method flattens the outputs of every report, keeps only
 * the available ones, and supplies the set behind AreAllSelected and SelectionSummary. Outputs
 * whose isAvailable is false are neither counted nor changed by the group-level selection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Reporting;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public class ReportOutputViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
    {
        /// <summary>
        /// Both fields start as default! and are assumed to be assigned before AutomationName is
        /// read, since that property dereferences them.
        /// </summary>
        internal ReportOutputSpec spec = default !;
        internal ReportKind       report       = default !;
        internal bool             isEnabled;
        internal bool             isAvailable;

        /// <summary>
        /// For example, a report named "Usage" with a spec kind named "Csv" gives "Usage Csv".
        /// </summary>
        public string AutomationName => $"{report.Name} {spec.Kind.Name}";

        public bool IsEnabled
        {
            get => isEnabled;
            set => Set(ref isEnabled, value, nameof(IsEnabled));
        }

        public bool IsAvailable
        {
            get => isAvailable;
            set => Set(ref isAvailable, value, nameof(IsAvailable));
        }
    }

    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [RequireQualifiedAccess]
    public sealed class ReportGroup
        : System.IEquatable<ReportGroup>,
          global::System.Collections.IStructuralEquatable,
          global::System.IComparable<ReportGroup>,
          global::System.IComparable,
          global::System.Collections.IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// The two shared instances handed out by EndUser and Developer. The integer tag alone
        /// identifies the case.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ReportGroup _unique_EndUser = new ReportGroup(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ReportGroup _unique_Developer = new ReportGroup(1);

        [DebuggerNonUserCode]
        internal ReportGroup(int _tag)
        {
            this._tag = _tag;
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ReportGroup EndUser => _unique_EndUser;
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsEndUser
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 0;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static ReportGroup Developer => _unique_Developer;
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsDeveloper
        {

            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 1;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ReportGroup, string>>(new PrintfFormat<FSharpFunc<ReportGroup, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return "ReportGroup { Tag = " + Tag + " }";
        }

        public int CompareTo(ReportGroup obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int _tag = this._tag;
                    int tagOfObj = obj._tag;
                    // Orders by tag, so EndUser (0) compared with Developer (1) gives -1, the
                    // reverse gives 1, and equal tags give 0.
                    int num = _tag == tagOfObj ? 0 : _tag < tagOfObj ? -1 : 1;
                    return num;
                }
                else
                    return 1;
            }
            // This branch covers a null this; it returns -1 against a non-null argument and 0
            // against null.
            return obj != null ? -1 : 0;
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException for an object of another type, while null
            // compares as below this instance.
            return this.CompareTo((ReportGroup) obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            ReportGroup reportGroup = (ReportGroup) obj;
            if (this != null)
            {
                if (reportGroup != null)
                {
                    int _tag = this._tag;
                    int tagOfObj = reportGroup._tag;
                    int num = _tag == tagOfObj ? 0 : _tag < tagOfObj ? -1 : 1;
                    return num;
                }
                else
                    return 1;
            }
            return reportGroup != null ? -1 : 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // The hash is the tag itself, so the two cases hash to 0 and 1. This stays consistent
            // with Equals comparing tags.
            return this != null ? this._tag : 0;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(ReportGroup obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int _tag = this._tag;
                    int tagOfObj = obj._tag;
                    // Equality depends only on the tag, so a separately constructed ReportGroup(1)
                    // equals Developer.
                    return _tag == tagOfObj;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            ReportGroup reportGroup = this;
            // A null obj or an object of another type yields false.
            ReportGroup reportGroup1 = obj as ReportGroup;
            if (reportGroup1 != null)
                return reportGroup.Equals(reportGroup1, comp);
            else
                return false;
        }

        public bool Equals(ReportGroup obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int _tag = this._tag;
                    int tagOfObj = obj._tag;
                    return _tag == tagOfObj;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }

        public sealed override bool Equals(object obj)
        {
            ReportGroup reportGroup = obj as ReportGroup;
            if (reportGroup != null)
                return this.Equals(reportGroup);
            else
                return false;
        }
    }

    [Serializable]
    public class ReportViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
    {
        internal ReportKind                   kind   = default !;
        internal ReportGroup                  group  = default !;
        internal ObservableCollection<ReportOutputViewModel> outputs = default !;
        internal string?                      unavailableReason;

        public ObservableCollection<ReportOutputViewModel> Outputs => outputs;

        public string? UnavailableReason
        {
            get => unavailableReason;
            set
            {
                // UnavailableReason also notifies the name IsAvailable, but only when SetAndThen
                // reports a change.
                if (SetAndThen(ref unavailableReason, value, nameof(UnavailableReason)))
                {
                    OnPropertyChanged("IsAvailable");
                }
            }
        }

        public IEnumerable<ReportOutputViewModel> EnabledOutputs
        {
            get
            {
                var allOutputs = outputs;
                // The query is deferred. It reads isEnabled each time it is enumerated, not when
                // this property is read.
                return allOutputs.Where(output => output.isEnabled);
            }
        }
    }

    [Serializable]
    public partial class ReportGroupViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
    {
        internal ReadOnlyObservableCollection<ReportViewModel> reports = default !;
        internal string                                        name    = default !;

        /// <summary>
        /// Tri-state selection across the available outputs of every report: false when none are
        /// enabled, true when all are, and null when only some are.
        /// </summary>
        public bool? AreAllSelected
        {
            get
            {
                var outputs = this.availableOutputs();
                var count       = Array.FindAll(outputs, output => output.isEnabled).Length;
                // This is tested first, so a group with no available outputs reports false rather
                // than true, even though 0 equals the length of 0.
                if (count == 0)
                    return new bool?(false);
                if (count == outputs.Length)
                    return new bool?(true);
                // For example, 3 available outputs with 1 enabled give null, the indeterminate
                // state.
                return default;
            }
            set
            {
                var outputs = this.availableOutputs();
                for (int i = 0; i < outputs.Length; ++i)
                {
                    var output = outputs[i];
                    // A null value collapses to false, so setting the indeterminate state disables
                    // every available output.
                    var enabled = value.GetValueOrDefault();
                    // Calls Set on each output's own field and name, so each output raises its own
                    // IsEnabled change. Unavailable outputs keep their current state.
                    output.Set(ref output.isEnabled, enabled, nameof(ReportOutputViewModel.IsEnabled));
                }
            }
        }

        public string SelectionSummary
        {
            get
            {
                var outputs = this.availableOutputs();
                var selected = Array.FindAll(outputs, output => output.isEnabled).Length;
                // Invariant culture keeps the digits fixed regardless of locale. For example, 2 of
                // 5 available outputs enabled gives "2 of 5 selected".
                return selected.ToString(null, CultureInfo.InvariantCulture) + " of " + outputs.Length.ToString(null, CultureInfo.InvariantCulture) + " selected";
            }
        }

        internal ReportOutputViewModel[] availableOutputs()
        {
            var allReports = this.reports;
            // Materialised into a new array on every call, so each getter works on a snapshot of
            // availability taken at that moment.
            return allReports.SelectMany(report => report.outputs).Where(output => output.isAvailable).ToArray();
        }
    }
}
