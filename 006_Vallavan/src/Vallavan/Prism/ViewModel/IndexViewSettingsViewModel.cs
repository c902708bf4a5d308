/*
 * Holds the view models behind an index view's grouping and sorting settings, a
 * translation-language picker and a resource exposure policy. An IndexViewSettingsViewModel owns
 * an ordered collection of IndexLevelViewModel entries, and each entry keeps a back-reference to
 * it so that moving a level rewrites the shared collection. When settings are applied, the levels
 * are turned into group and sort descriptions, and these are written to an ICollectionView only
 * when they differ from what the view already holds. The translation node types answer language
 * questions by testing their own runtime type. The policy view model turns nullable policy flags
 * into tri-state values and tooltips.
 */
#nullable disable

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;

using Microsoft.FSharp.Core;


using System.ComponentModel;
using System.Windows.Input;
using Vallavan.Services.FeatureTelemetry;


#pragma warning disable 3261
[Serializable]
public partial class IndexLevelViewModel : ViewModel {
    /// <summary>
    /// Back-reference to the owning settings; Swap reorders that object's Levels collection, not
    /// anything held by this level.
    /// </summary>
    internal IndexViewSettingsViewModel settings;
    internal IndexLevel level;
    internal bool isEnabled;
    internal IndexSortViewModel selectedSorting;
    internal ListSortDirection selectedSortDirection;
    internal ObservableCollection<IndexSortViewModel> sortings;
    internal ObservableCollection<ListSortDirection> sortDirections;
    public IndexLevel GetLevel() {
        return this.level;
    }
    public string Name {
        // Tag 1 gives "Type" and 2 gives "Object"; every other tag falls through to "Module".
        get { return this.level.Tag switch { 1 => "Type", 2 => "Object", _ => "Module", }; }
    }
    public bool IsEnabled {
        get { return this.isEnabled; }
        set {
            var _unitVar = this;
            // Telemetry is sent only when SetAndThen returns true, so the event depends on that
            // result and not on every assignment.
            if (_unitVar.SetAndThen(ref this.isEnabled, value, "IsEnabled")) {
                FeatureTelemetry.Trigger(TelemetryEventKind.ObjectIndexViewSettings, null, null, null);
            }
        }
    }
    public bool IsEnabledEditable {
        get {
            var l = this;
            // The object level is the only one whose enabled state cannot be edited; the other
            // levels report true here.
            return !l.IsObjectLevel;
        }
    }
    public bool IsObjectLevel {
        get { return this.level.Equals(IndexLevel.Object, LanguagePrimitives.GenericEqualityComparer); }
    }
    public ObservableCollection<IndexSortViewModel> Sortings {
        get { return this.sortings; }
    }
    public ObservableCollection<ListSortDirection> SortDirections {
        get { return this.sortDirections; }
    }
    public bool IsAscending {
        get { return this.selectedSortDirection == ListSortDirection.Ascending; }
    }
    public IndexSortViewModel SelectedSorting {
        get { return this.selectedSorting; }
        set { this.Set(ref this.selectedSorting, value, "SelectedSorting"); }
    }
    public ListSortDirection SelectedSortDirection {
        get { return this.selectedSortDirection; }
        set {
            var _unitVar = this;
            if (_unitVar.SetAndThen(ref this.selectedSortDirection, value, "SelectedSortDirection")) {
                // IsAscending and SortDirectionArrow are both derived from selectedSortDirection,
                // so their change notices are raised together to keep bindings on them current.
                _unitVar.OnPropertiesChanged(new[] { "IsAscending", "SortDirectionArrow" });
            }
            return;
        }
    }
    public string SortDirectionArrow {
        get {
            var l = this;
            if (l.IsAscending) {
                // Ascending shows a down arrow and descending an up arrow; ListSortDirection has
                // only these two values.
                return "↓";
            } else {
                return "↑";
            }
        }
    }
    public ICommand SelectSortingCommand {
        // A new FuncCommand is built on every read; its can-execute closure comes from always, and
        // its action receives this level.
        get { return new FuncCommand(Closures.ObjectIndexViewSettings.always<object>(), Closures.ObjectIndexViewSettings.selectSorting<object>(this)); }
    }
    /// <summary>
    /// Always exchanges positions 0 and 1 of the shared Levels collection, whichever level it is
    /// called on. With fewer than two levels the indexer throws ArgumentOutOfRangeException.
    /// </summary>
    internal void Swap() {
        var l = this;
        var firstLevel = l.settings.Levels[0];
        var secondLevel = l.settings.Levels[1];
        l.settings.Levels[0] = secondLevel;
        l.settings.Levels[1] = firstLevel;
        // The move commands are rebuilt on each read, so raising these names makes bindings fetch
        // new commands whose can-execute checks see the new order.
        l.OnPropertiesChanged(new[] { "CanMoveUpCommand", "CanMoveDownCommand" });
        FeatureTelemetry.Trigger(TelemetryEventKind.ObjectIndexViewSettings, null, null, null);
        return;
    }
    public ICommand CanMoveUpCommand {
        // The closures get this instance, so whether it can move up or down is worked out from its
        // current position in the settings' levels.
        get { return new FuncCommand(Closures.ObjectIndexViewSettings.canMoveUp<object>(this), Closures.ObjectIndexViewSettings.moveUp<object>(this)); }
    }
    public ICommand CanMoveDownCommand {
        get { return new FuncCommand(Closures.ObjectIndexViewSettings.canMoveDown<object>(this), Closures.ObjectIndexViewSettings.moveDown<object>(this)); }
    }
}
[Serializable]
[Sealed]
public sealed partial class IndexViewSettingsViewModel : ViewModel {
    /// <summary>
    /// Passed as Some into each level's group and sort descriptors when new settings are
    /// calculated.
    /// </summary>
    internal string openString;
    internal ObservableCollection<IndexLevelViewModel> levels;
    /// <summary>
    /// Discards any existing levels and rebuilds them in the order module, type, object. Module
    /// starts descending and the other two start ascending, and the list order set here is the
    /// order in which levels are grouped and sorted.
    /// </summary>
    public void InitializeDefaults() {
        this.levels.Clear();
        IndexLevelViewModel moduleLevel = new IndexLevelViewModel(this, IndexLevel.Module, ListSortDirection.Descending);
        IndexLevelViewModel typeLevel = new IndexLevelViewModel(this, IndexLevel.Type, ListSortDirection.Ascending);
        IndexLevelViewModel objectLevel = new IndexLevelViewModel(this, IndexLevel.Object, ListSortDirection.Ascending);
        this.levels.Add(moduleLevel);
        this.levels.Add(typeLevel);
        this.levels.Add(objectLevel);
        return;
    }
    public ObservableCollection<IndexLevelViewModel> Levels {
        get { return this.levels; }
    }
    public Tuple<ImmutableArray<GroupDescription>, ImmutableArray<SortDescription>> CalculateNewViewSettingsGroupsAndSorts() {
        var openString = this.openString;
        // Capacity 3 matches the three default levels; the builders still grow if more descriptors
        // arrive.
        ImmutableArray<GroupDescription>.Builder newGroupings = ImmutableArray.CreateBuilder<GroupDescription>(3);
        ImmutableArray<SortDescription>.Builder newSortings = ImmutableArray.CreateBuilder<SortDescription>(3);
        // Walks the F# list by following TailOrNull until IsEmpty, so levels are handled in the
        // order CalculateDescriptors returns them.
        for (var ls = this.CalculateDescriptors(); !ls.IsEmpty; ls = ls.TailOrNull) {
            var level = ls.HeadOrDefault;
            var grouping = level.Level.ToGroupDescription(FSharpOption<string>.Some(openString));
            // A null option means this level gives no grouping; it can still add sort descriptions
            // below.
            if (grouping != null) {
                newGroupings.Add(grouping.Value);
            }
            // One level can add several sort descriptions. They are appended after those of
            // earlier levels, so earlier levels take precedence when the view sorts.
            for (var d = level.Sort.ToSortDescriptions(level.Level, FSharpOption<string>.Some(openString)); !d.IsEmpty; d = d.TailOrNull) {
                var d2 = d.HeadOrDefault;
                newSortings.Add(d2);
            }
        }
        return new Tuple<ImmutableArray<GroupDescription>, ImmutableArray<SortDescription>>(newGroupings.ToImmutable(), newSortings.ToImmutable());
    }
    public void ApplyGroupsAndSorts(ICollectionView view, ImmutableArray<GroupDescription> groups, ImmutableArray<SortDescription> sorts) {
        // Both collections are cleared before refilling, so the view ends up holding exactly the
        // given arrays in their given order.
        view.GroupDescriptions.Clear();
        view.SortDescriptions.Clear();
        foreach (var g in groups) {
            view.GroupDescriptions.Add(g);
        }
        foreach (var s in sorts) {
            view.SortDescriptions.Add(s);
        }
    }
    /// <summary>
    /// Snapshots the view's current descriptions into immutable arrays and compares them with F#
    /// generic equality. Groups are checked first and a difference returns true at once; sorts are
    /// compared only when the groups match.
    /// </summary>
    public bool HasViewSettingsChanged(ICollectionView view, ImmutableArray<GroupDescription> groups, ImmutableArray<SortDescription> sorts) {
        ImmutableArray<GroupDescription> b;
        var a = view.GroupDescriptions;
        b = ImmutableArray.CreateRange(a);
        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(b, groups)) {
            return true;
        }
        ImmutableArray<SortDescription> d;
        var c = view.SortDescriptions;
        d = ImmutableArray.CreateRange(c);
        return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(d, sorts);
    }
    /// <summary>
    /// Recalculates the wanted descriptions and writes them only if HasViewSettingsChanged reports
    /// a difference, so an unchanged view is not cleared and refilled.
    /// </summary>
    public void ApplySettings(ICollectionView view) {
        var l = this;
        var patternInput = l.CalculateNewViewSettingsGroupsAndSorts();
        var sorts = patternInput.Item2;
        var groups = patternInput.Item1;
        if (l.HasViewSettingsChanged(view, groups, sorts)) {
            l.ApplyGroupsAndSorts(view, groups, sorts);
        }
        return;
    }
}
[Serializable]
[Sealed]
public sealed class TranslationLanguagePickerViewModel : ViewModel {
    internal bool isOpen;
    public bool IsOpen {
        set {
            var l = this;
            l.Set(ref this.isOpen, value, "IsOpen");
            return;
        }
    }
}
[Serializable]
public class SelectableTranslationLanguageViewModel : TranslationTreeNodeViewModel {
    internal bool isDefaultTranslationLanguage;
    internal TranslationLanguagePickerViewModel picker;
    public TranslationLanguagePickerViewModel Picker {
        set {
            var l = this;
            l.Set(ref this.picker, value, "Picker");
            return;
        }
    }
    public bool IsDefaultTranslationLanguage {
        set {
            var l = this;
            l.Set(ref this.isDefaultTranslationLanguage, value, "IsDefaultTranslationLanguage");
            return;
        }
    }
    /// <summary>
    /// Only a TranslationLanguageViewModel can match a tag; blank and other node kinds always
    /// return false.
    /// </summary>
    public bool IsLanguage(Vallavan.Basis.LanguageTag tag) {
        var x = this as TranslationLanguageViewModel;
        if (x != null) {
            var codepattern = x;
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(tag, codepattern.LanguageTag);
        }
        return false;
    }
    /// <summary>
    /// ValueNone marks nodes that are not concrete languages, so callers can tell them apart
    /// without checking the type themselves.
    /// </summary>
    public FSharpValueOption<Vallavan.Basis.LanguageTag> TryLanguageTag {
        get {
            var x = this as TranslationLanguageViewModel;
            if (x != null) {
                var codepattern = x;
                return FSharpValueOption<Vallavan.Basis.LanguageTag>.NewValueSome(codepattern.LanguageTag);
            }
            return FSharpValueOption<Vallavan.Basis.LanguageTag>.ValueNone;
        }
    }
    /// <summary>
    /// The subclass hides this property with new, so which body runs depends on the static type.
    /// This one casts and forwards to the subclass's culture-based name, and gives null for other
    /// nodes.
    /// </summary>
    public string EnglishName {
        get {
            var x = this as TranslationLanguageViewModel;
            if (x != null) {
                var codepattern = x;
                return codepattern.EnglishName;
            }
            return null;
        }
    }
    public string NativeName {
        get {
            var x = this as TranslationLanguageViewModel;
            if (x != null) {
                var codepattern = x;
                return codepattern.NativeName;
            }
            return null;
        }
    }
    /// <summary>
    /// Reads the tag's Name directly and does not touch the lazy culture, so it works even when no
    /// CultureInfo exists for that name.
    /// </summary>
    public string TagName {
        get {
            var x = this as TranslationLanguageViewModel;
            if (x != null) {
                var codepattern = x;
                var tag = codepattern.LanguageTag;
                return tag.Name;
            }
            return null;
        }
    }
    /// <summary>
    /// Whether picking this node translates nothing: a blank node, or the source language itself.
    /// </summary>
    public bool IsIdentity => this is not TranslationLanguageViewModel x || x.isSource;
    /// <summary>
    /// True only for BlankTranslationLanguageViewModel instances, including any subtype of it.
    /// </summary>
    public bool IsBlank {
        get {
            var x = this as BlankTranslationLanguageViewModel;
            if (x != null) {
                return true;
            } else {
                return false;
            }
        }
    }
}
[Serializable]
[Sealed]
public sealed class TranslationLanguageViewModel : SelectableTranslationLanguageViewModel {
    internal Vallavan.Basis.LanguageTag language;
    internal bool isSource;
    internal bool isApplicable;
    /// <summary>
    /// The culture is looked up only on first use, from the language parameter captured by the
    /// lambda. An unknown name therefore fails when EnglishName, NativeName, Culture or Flag is
    /// first read, not in the constructor.
    /// </summary>
    internal Lazy<System.Globalization.CultureInfo> culture;
    public TranslationLanguageViewModel(Vallavan.Basis.LanguageTag language, bool isSource, bool isApplicable) {
        this.language = language;
        this.isSource = isSource;
        this.isApplicable = isApplicable;
        this.culture = new Lazy<System.Globalization.CultureInfo>(() => System.Globalization.CultureInfo.GetCultureInfo(language.Name));
    }
    /// <summary>
    /// isSource fixes the role: a language is either the source or a target, never both.
    /// </summary>
    public string Role {
        get {
            var l = this;
            if (l.isSource) {
                return "Source";
            } else {
                return "Target";
            }
        }
    }
    public bool IsSource {
        get { return this.isSource; }
    }
    public bool IsTarget {
        get {
            var l = this;
            return !l.isSource;
        }
    }
    public Vallavan.Basis.LanguageTag LanguageTag {
        get { return this.language; }
    }
    /// <summary>
    /// Hides the base EnglishName. Both paths end in culture.Value, so this and the base cast give
    /// the same text for a language node.
    /// </summary>
    public new string EnglishName {
        get {
            var l = this;
            return l.culture.Value.EnglishName;
        }
    }
    public new string NativeName {
        get {
            var l = this;
            return l.culture.Value.NativeName;
        }
    }
    public string Language {
        get {
            var l = this;
            return l.language.Name;
        }
    }
    public System.Globalization.CultureInfo Culture {
        get {
            var l = this;
            return l.culture.Value;
        }
    }
    public bool IsApplicable {
        get { return this.isApplicable; }
        // Unlike IsSource, applicability can change after construction and raises a change notice
        // when it does.
        set {
            var _unitVar = this;
            _unitVar.Set(ref this.isApplicable, value, "IsApplicable");
        }
    }
    public string Flag {
        get {
            var l = this;
            // The region is built from the culture's LCID; a neutral culture with no region can
            // make this constructor throw, and then no flag is given.
            System.Globalization.RegionInfo regInfo;
            try {
                regInfo = new System.Globalization.RegionInfo(l.culture.Value.LCID);
            } catch (ArgumentException) {
                return null;
            }
            // A region whose two-letter name is blank yields no flag, the same as when the
            // RegionInfo constructor fails.
            if (string.IsNullOrWhiteSpace(regInfo.TwoLetterISORegionName)) {
                return null;
            }
            // The code is upper-cased, and each character is mapped through ToRegionalIndicator
            // and joined in order; a two-letter code gives two mapped strings.
            string countryCode = regInfo.TwoLetterISORegionName.ToUpper();
            return string.Concat(Microsoft.FSharp.Collections.SeqModule.Map<char, string>(Closures.Translation.ToRegionalIndicator.Instance, countryCode));
        }
    }
}
[Serializable]
[Sealed]
public sealed class ResourceExposurePolicyViewModel : ViewModel {
    /// <summary>
    /// Each of the policy's flags may be null, meaning undefined, and the properties below keep
    /// that third state.
    /// </summary>
    internal Vallavan.Workspace.ResourceExposurePolicy policy;
    public bool? AllowDebugging {
        get {
            var l = this;
            var allow = l.policy.AllowDebugging;
            // A null flag stays null, so a three-state binding can show it as undefined; otherwise
            // the wrapped bool is returned.
            if (allow == null) {
                return null;
            }
            return allow.Value;
        }
    }
    public string AllowDebuggingToolTip {
        get {
            var l = this;
            // The tooltip adds " Current setting is undefined." only when the flag is null.
            if (l.policy.AllowDebugging != null) {
                return "Allow debugging code?";
            } else {
                return "Allow debugging code?" + " Current setting is undefined.";
            }
        }
    }
    public bool? AllowDownloadingSource {
        get {
            var l = this;
            var allow = l.policy.AllowDownloadingSource;
            if (allow == null) {
                return null;
            }
            return allow.Value;
        }
    }
    public string AllowDownloadingSourceToolTip {
        get {
            var l = this;
            // Same pattern as the debugging tooltip: the base question, with the undefined note
            // appended only for a null flag.
            if (l.policy.AllowDownloadingSource != null) {
                return "Allow downloading source from server?";
            } else {
                return "Allow downloading source from server?" + " Current setting is undefined.";
            }
        }
    }
    public bool? IncludeSourceInSymbolFile {
        get {
            var l = this;
            var include = l.policy.IncludeSourceInSymbolFile;
            // Passes a null flag on as null rather than false, so the undefined state reaches the
            // view.
            if (include == null) {
                return null;
            }
            return include.Value;
        }
    }
    public string IncludeSourceInSymbolFileToolTip {
        get {
            var l = this;
            // Same pattern again: the undefined note is appended only when
            // IncludeSourceInSymbolFile is null.
            if (l.policy.IncludeSourceInSymbolFile != null) {
                return "Include source code in symbol file (in the .app deployment package)?";
            } else {
                return "Include source code in symbol file (in the .app deployment package)?" + " Current setting is undefined.";
            }
        }
    }
}
#pragma warning restore 3261
