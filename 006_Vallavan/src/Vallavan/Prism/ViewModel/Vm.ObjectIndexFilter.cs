/*
 * Holds the filter state for an object index and turns filter changes into a payload-free
 * filterChanged notification for listeners. Setters for each filter kind go through one of three
 * helpers: SetObjectTypeFilter for the per-type include flags, SetFilter for plain flags, and
 * SetObsoleteFilter for the four obsolete flags and their kind, which also rebuilds the accepted
 * or rejected ObsoleteState set before notifying. The search text is split into location terms and
 * an IdNameFilter, and the filter's validation errors are attached to SearchExpression. HasFilter,
 * ActiveScope, ObsoleteMode and FilterSummary hold no state of their own and are computed on each
 * read from the flags, presentObjectTypes, scopeOptions and objectCountByObjectType. Most members
 * first check initCount and fail through FailInit while it is below 1, so they cannot be used
 * before construction has finished.
 */
namespace Vallavan.Prism.ViewModel {
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.SealedAttribute()]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public sealed partial class ObjectIndexFilterViewModel : global::Vallavan.Prism.ViewModel.ValidatingViewModel, global::System.IAsyncDisposable {
        /// <summary>
        /// Tracks this instance for disposal; DisposeAsync hands it disposeResources as the cleanup
        /// work to run.
        /// </summary>
        internal global::Vallavan.Basis.Cleanup.ResourceTracker<global::Vallavan.Prism.ViewModel.ObjectIndexFilterViewModel> usage;
        /// <summary>
        /// Event behind FilterChanged and SuspendChanges. It carries only Unit, so handlers learn
        /// that something changed but must re-read the properties to learn what.
        /// </summary>
        internal global::Vallavan.Basis.RefCountedSuspendableEvent<global::Microsoft.FSharp.Core.Unit> filterChanged;
        /// <summary>
        /// Optional extra predicate over an object symbol. Null means no extra condition, and
        /// AndCustomFilterAccepts then accepts every symbol.
        /// </summary>
        internal global::Microsoft.FSharp.Core.FSharpFunc<int, bool> andCustomFilter;
        /// <summary>
        /// Plain flag written through SetFilter. It is not one of the conditions HasFilter tests,
        /// so setting it alone leaves HasFilter false.
        /// </summary>
        internal bool includeUnpinned;
        /// <summary>
        /// Raw search text as typed. UpdateSearchFilter derives locationTerms and searchFilter from
        /// it, so those two fields are current only after that method has run.
        /// </summary>
        internal string searchExpression;
        internal global::Vallavan.Syntax.IdNameFilter searchFilter;
        internal global::Vallavan.Prism.ViewModel.LocationTerms locationTerms;
        /// <summary>
        /// Per-object-type visibility flags, one for each ObjectType case. includesObjectTypeRef
        /// maps each type to its field, so shared code can read or write any of them by reference.
        /// </summary>
        internal bool includesTable;
        internal bool includesTableExtension;
        internal bool includesPage;
        internal bool includesPageExtension;
        internal bool includesPageCustomization;
        internal bool includesReport;
        internal bool includesReportExtension;
        internal bool includesCodeunit;
        internal bool includesXmlPort;
        internal bool includesQuery;
        internal bool includesControlAddIn;
        internal bool includesEnum;
        internal bool includesEnumExtension;
        internal bool includesProfile;
        internal bool includesProfileExtension;
        internal bool includesDotNet;
        internal bool includesInterface;
        internal bool includesPermissionSet;
        internal bool includesPermissionSetExtension;
        internal bool includesEntitlement;
        /// <summary>
        /// Stored on its own and not computed from the include flags. In this class it changes only
        /// through the HasObjectTypeFilter setter, and HasFilter reads it as is.
        /// </summary>
        internal bool hasObjectTypeFilter;
        /// <summary>
        /// Shown as "visited" in FilterSummary. When set, HasFilter returns true.
        /// </summary>
        internal bool requiresHistoric;
        internal bool requiresBookmarked;
        /// <summary>
        /// Built from the four obsolete flags and requiresObsoleteStateKind by
        /// updateObsoleteStateSets. After each rebuild at most one of this set and
        /// rejectedObsoleteStates is non-empty.
        /// </summary>
        internal global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObsoleteState> acceptedObsoleteStates;
        internal global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObsoleteState> rejectedObsoleteStates;
        /// <summary>
        /// Decides whether the obsolete flags fill the accepted or the rejected set. Any value
        /// other than those two kinds makes updateObsoleteStateSets throw MatchFailureException.
        /// </summary>
        internal global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterKind requiresObsoleteStateKind;
        internal bool requiresObsoleteStatePendingRemove;
        internal bool requiresObsoleteStateRemoved;
        internal bool requiresObsoleteStatePendingMove;
        internal bool requiresObsoleteStateMoved;
        /// <summary>
        /// Display-only counts. Their setters discard SetAndThen's result and never fire
        /// filterChanged.
        /// </summary>
        internal int bookmarkedCount;
        internal int visitedCount;
        /// <summary>
        /// Number of objects per type. hasObjects indexes this map directly, so every type a scope
        /// lists must be a key here, or the map indexer throws KeyNotFoundException.
        /// </summary>
        internal global::Microsoft.FSharp.Collections.FSharpMap<global::Vallavan.Syntax.ObjectType, int> objectCountByObjectType;
        internal global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeCountGridViewModel objectTypeCounts;
        /// <summary>
        /// Object types present in the index. ActiveScope and FilterSummary look only at these
        /// types, so flags for absent types never affect the summary or the scope match.
        /// </summary>
        internal global::Vallavan.Syntax.ObjectType[] presentObjectTypes;
        /// <summary>
        /// The scope choices offered. HasScopeChoice reports a real choice only when there are more
        /// than two entries.
        /// </summary>
        internal global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope>[] scopeOptions;
        internal global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode>[] obsoleteModeOptions;
        internal global::System.Collections.ObjectModel.ReadOnlyObservableCollection<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterRowViewModel> objectTypeRows;
        /// <summary>
        /// Construction marker. Each guard below reads it with Volatile.Read, and FailInit throws
        /// while it is below 1.
        /// </summary>
        internal int initCount;

        /// <summary>
        /// Writes one include flag in place through the reference returned by
        /// includesObjectTypeRef, so a single helper serves all the Includes* properties. Only when
        /// SetAndThen returns true, meaning the value really changed, does ObjectTypeFilterChanged
        /// run. Assigning the current value does nothing further. memberName defaults to the caller
        /// through CallerMemberName, but every property setter here passes its name explicitly.
        /// </summary>
        internal void SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType objectType, bool value, [global::System.Runtime.CompilerServices.CallerMemberName()] string memberName = "") {
            ObjectIndexFilterViewModel __ = this;
            // Guard repeated throughout the class: an initCount below 1 means the object is not
            // fully constructed, and FailInit throws instead of letting the call see fields that
            // are only partly set.
            if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            // A ref local, so SetAndThen writes straight into the chosen field, for example
            // includesPage, and not into a copy.
            ref bool value2 = ref __.includesObjectTypeRef(objectType);
            // Passing the value by ref lets SetAndThen compare and store in one step; its bool
            // result gates the follow-up work.
            if (this.SetAndThen(ref value2, value, memberName)) {
                __.ObjectTypeFilterChanged();
            }
        }

        /// <summary>
        /// Generic setter for plain filter fields passed by reference, used for includeUnpinned,
        /// hasObjectTypeFilter, requiresBookmarked and requiresHistoric. On a real change it first
        /// raises PropertyChanged for HasFilter, which has no backing field and so would never
        /// notify by itself. It then fires filterChanged with no payload.
        /// </summary>
        internal void SetFilter<T>(ref T @field, T value, [global::System.Runtime.CompilerServices.CallerMemberName()] string memberName = "") {
            ObjectIndexFilterViewModel __ = this;
            if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            if (this.SetAndThen(ref @field, value, memberName)) {
                // Raised before the filterChanged trigger, so a binding on HasFilter is already
                // refreshed when filter listeners start re-querying.
                this.OnPropertyChanged("HasFilter");
                __.filterChanged.Trigger(null);
            }
        }

        /// <summary>
        /// Exposes filterChanged.Event to .NET subscribers through IDelegateEvent. Adding or
        /// removing a handler also passes the init guard, so subscribing during construction
        /// throws.
        /// </summary>
        public event global::Microsoft.FSharp.Control.FSharpHandler<global::Microsoft.FSharp.Core.Unit> FilterChanged {
            add {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ((global::Microsoft.FSharp.Control.IDelegateEvent<global::Microsoft.FSharp.Control.FSharpHandler<global::Microsoft.FSharp.Core.Unit>>)(this.filterChanged.Event)).AddHandler(value);
            }
            remove {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ((global::Microsoft.FSharp.Control.IDelegateEvent<global::Microsoft.FSharp.Control.FSharpHandler<global::Microsoft.FSharp.Core.Unit>>)(this.filterChanged.Event)).RemoveHandler(value);
            }
        }

        /// <summary>
        /// Extra predicate combined with the search. The getter returns the stored function
        /// unchanged, which may be null.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpFunc<int, bool> AndCustomFilter {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.andCustomFilter;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                // RuntimeHelpers.Equals compares references. Assigning a different function object
                // with the same behaviour therefore still counts as a change and reruns the search
                // update.
                if (!(global::System.Runtime.CompilerServices.RuntimeHelpers.Equals(value, __.andCustomFilter))) {
                    __.andCustomFilter = value;
                    this.OnPropertyChanged("AndCustomFilter");
                    // UpdateSearchFilter rebuilds the search state and fires filterChanged, which
                    // is how listeners learn that the predicate changed.
                    __.UpdateSearchFilter();
                }
                else {
                }
            }
        }

        /// <summary>
        /// Applies the optional predicate to one object symbol. With no predicate every symbol
        /// passes: andCustomFilter null and objectSymbol 42 gives true. With a predicate set, its
        /// result is returned as is.
        /// </summary>
        public bool AndCustomFilterAccepts(int objectSymbol) {
            if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            bool result;
            if (((object)andCustomFilter) == null) {
                result = true;
            }
            else {
                result = andCustomFilter.Invoke(objectSymbol);
            }
            return result;
        }

        /// <summary>
        /// Getter returns the stored flag. The setter goes through SetFilter, so a change refreshes
        /// HasFilter and fires filterChanged.
        /// </summary>
        public bool IncludeUnpinned {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.includeUnpinned;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetFilter(ref __.includeUnpinned, value, "IncludeUnpinned");
            }
        }

        /// <summary>
        /// Text the user edits. The parsed form is exposed separately through SearchFilter and
        /// LocationTerms.
        /// </summary>
        public string SearchExpression {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.searchExpression;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                // Only a changed string triggers a reparse. Setting the same text again runs no
                // parse and fires no filterChanged.
                if (this.SetAndThen(ref searchExpression, value, "SearchExpression")) {
                    __.UpdateSearchFilter();
                }
            }
        }

        /// <summary>
        /// Rebuilds both derived search values from searchExpression. LocationTermsModule.split
        /// separates the location terms from the remaining text, and that text is parsed into an
        /// IdNameFilter. The text search kind is read from PrismSettings.Instance on every call, so
        /// a changed setting takes effect on the next update. The parse's ValidationErrors become
        /// the errors of SearchExpression, and filterChanged fires even when the result matches the
        /// previous one.
        /// </summary>
        public void UpdateSearchFilter() {
            if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            // split returns a pair: Item1 holds the location terms, and Item2 is the text left
            // over for the id/name filter.
            global::System.Tuple<global::Vallavan.Prism.ViewModel.LocationTerms, string> tuple = global::Vallavan.Prism.ViewModel.LocationTermsModule.split(this.searchExpression);
            global::Vallavan.Prism.ViewModel.LocationTerms item = tuple.Item1;
            string item2 = tuple.Item2;
            this.locationTerms = item;
            ObjectIndexFilterViewModel __ = this;
            string str = item2;
            global::Vallavan.Prism.PrismSettings instance = global::Vallavan.Prism.PrismSettings.Instance;
            // The search kind comes from the setting string through
            // TextSearchKindSetting.parseOrDefault. The two nulls fill Parse's remaining
            // arguments.
            __.searchFilter = global::Vallavan.Syntax.IdNameFilter.Parse(str, global::Vallavan.Prism.ViewModel.TextSearchKindSetting.parseOrDefault(instance.ObjectIndexTextSearchKindString), null, null);
            // Errors are attached to SearchExpression, the property a user types into, not to
            // SearchFilter, which has no setter.
            this.SetPropertyErrors(this.searchFilter.ValidationErrors, "SearchExpression");
            // Fires unconditionally, and only after locationTerms and searchFilter have both been
            // replaced, so handlers never see a new filter paired with old terms.
            __.filterChanged.Trigger(null);
        }

        /// <summary>
        /// Read-only view of the parsed filter. UpdateSearchFilter replaces it as a whole.
        /// </summary>
        public global::Vallavan.Syntax.IdNameFilter SearchFilter {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.searchFilter;
            }
        }

        /// <summary>
        /// Location part of the last parsed search expression, set alongside searchFilter.
        /// </summary>
        public global::Vallavan.Prism.ViewModel.LocationTerms LocationTerms {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.locationTerms;
            }
        }

        /// <summary>
        /// Independent flag behind HasFilter's first test. The setter goes through SetFilter, so a
        /// change refreshes HasFilter and fires filterChanged.
        /// </summary>
        public bool HasObjectTypeFilter {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.hasObjectTypeFilter;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetFilter(ref hasObjectTypeFilter, value, "HasObjectTypeFilter");
            }
        }

        /// <summary>
        /// True when any restricting condition is active: the object type filter flag, the historic
        /// or bookmarked requirement, or a non-empty accepted or rejected obsolete set. The search
        /// expression, includeUnpinned and the custom predicate do not count. For example, with
        /// only requiresBookmarked set the third test returns true. With every flag false and both
        /// sets empty, the result is rejectedObsoleteStates.Count &gt; 0, which is false.
        /// </summary>
        public bool HasFilter {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                bool result;
                if (__.HasObjectTypeFilter) {
                    result = true;
                }
                else if (__.RequiresHistoric) {
                    result = true;
                }
                else if (__.RequiresBookmarked) {
                    result = true;
                }
                else if (acceptedObsoleteStates.Count > 0) {
                    result = true;
                }
                else {
                    result = rejectedObsoleteStates.Count > 0;
                }
                return result;
            }
        }

        /// <summary>
        /// Reads a type's include flag through the same reference map the setters use. A type
        /// outside the handled cases throws MatchFailureException from includesObjectTypeRef.
        /// </summary>
        public bool ShowsObjectType(global::Vallavan.Syntax.ObjectType objectType) {
            ObjectIndexFilterViewModel __ = this;
            if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            ref bool value = ref __.includesObjectTypeRef(objectType);
            return value;
        }

        /// <summary>
        /// Routes each type to its public Includes* setter instead of writing the field, so every
        /// assignment passes through SetObjectTypeFilter and its change handling. A value outside
        /// the listed ObjectType cases throws MatchFailureException.
        /// </summary>
        internal void SetShowsObjectType(global::Vallavan.Syntax.ObjectType objectType, bool value) {
            ObjectIndexFilterViewModel __ = this;
            if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            switch (objectType) {
                case global::Vallavan.Syntax.ObjectType.Table: {
                    __.IncludesTable = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.TableExtension: {
                    __.IncludesTableExtension = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.Page: {
                    __.IncludesPage = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.PageExtension: {
                    __.IncludesPageExtension = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.Report: {
                    __.IncludesReport = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.ReportExtension: {
                    __.IncludesReportExtension = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.Codeunit: {
                    __.IncludesCodeunit = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.XmlPort: {
                    __.IncludesXmlPort = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.Query: {
                    __.IncludesQuery = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.ControlAddIn: {
                    __.IncludesControlAddIn = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.Enum: {
                    __.IncludesEnum = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.EnumExtension: {
                    __.IncludesEnumExtension = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.PageCustomization: {
                    __.IncludesPageCustomization = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.Profile: {
                    __.IncludesProfile = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.ProfileExtension: {
                    __.IncludesProfileExtension = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.DotNet: {
                    __.IncludesDotNet = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.Interface: {
                    __.IncludesInterface = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.PermissionSet: {
                    __.IncludesPermissionSet = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.PermissionSetExtension: {
                    __.IncludesPermissionSetExtension = value;
                    break;
                }
                case global::Vallavan.Syntax.ObjectType.Entitlement: {
                    __.IncludesEntitlement = value;
                    break;
                }
                default: {
                    throw new global::Microsoft.FSharp.Core.MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.ObjectIndexFilter.fs", 338, 14);
                }
            }
        }

        /// <summary>
        /// Pattern shared by every Includes* property below: the getter reads the flag through
        /// includesObjectTypeRef, and the setter passes the type and its own property name to
        /// SetObjectTypeFilter, so a change runs ObjectTypeFilterChanged.
        /// </summary>
        public bool IncludesTable {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.Table);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.Table, value, "IncludesTable");
            }
        }

        public bool IncludesTableExtension {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.TableExtension);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.TableExtension, value, "IncludesTableExtension");
            }
        }

        public bool IncludesPage {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.Page);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.Page, value, "IncludesPage");
            }
        }

        public bool IncludesPageExtension {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.PageExtension);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.PageExtension, value, "IncludesPageExtension");
            }
        }

        public bool IncludesReport {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.Report);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.Report, value, "IncludesReport");
            }
        }

        public bool IncludesReportExtension {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.ReportExtension);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.ReportExtension, value, "IncludesReportExtension");
            }
        }

        public bool IncludesCodeunit {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.Codeunit);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.Codeunit, value, "IncludesCodeunit");
            }
        }

        public bool IncludesXmlPort {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.XmlPort);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.XmlPort, value, "IncludesXmlPort");
            }
        }

        public bool IncludesQuery {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.Query);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.Query, value, "IncludesQuery");
            }
        }

        public bool IncludesControlAddIn {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.ControlAddIn);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.ControlAddIn, value, "IncludesControlAddIn");
            }
        }

        public bool IncludesEnum {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.Enum);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.Enum, value, "IncludesEnum");
            }
        }

        public bool IncludesEnumExtension {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.EnumExtension);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.EnumExtension, value, "IncludesEnumExtension");
            }
        }

        /// <summary>
        /// Page customizations have their own flag and field, separate from IncludesPage, so the
        /// two can be shown or hidden independently.
        /// </summary>
        public bool IncludesPageCustomization {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.PageCustomization);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.PageCustomization, value, "IncludesPageCustomization");
            }
        }

        public bool IncludesProfile {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.Profile);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.Profile, value, "IncludesProfile");
            }
        }

        public bool IncludesProfileExtension {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.ProfileExtension);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.ProfileExtension, value, "IncludesProfileExtension");
            }
        }

        public bool IncludesDotNet {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.DotNet);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.DotNet, value, "IncludesDotNet");
            }
        }

        public bool IncludesInterface {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.Interface);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.Interface, value, "IncludesInterface");
            }
        }

        public bool IncludesPermissionSet {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.PermissionSet);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.PermissionSet, value, "IncludesPermissionSet");
            }
        }

        public bool IncludesPermissionSetExtension {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.PermissionSetExtension);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.PermissionSetExtension, value, "IncludesPermissionSetExtension");
            }
        }

        /// <summary>
        /// Last per-type property. A new ObjectType case needs a field, a case in
        /// includesObjectTypeRef, a case in SetShowsObjectType and a property of this shape.
        /// Without the case, reads and writes for that type throw MatchFailureException.
        /// </summary>
        public bool IncludesEntitlement {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                ref bool value = ref __.includesObjectTypeRef(global::Vallavan.Syntax.ObjectType.Entitlement);
                return value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObjectTypeFilter(global::Vallavan.Syntax.ObjectType.Entitlement, value, "IncludesEntitlement");
            }
        }

        /// <summary>
        /// When set, adds "bookmarked" to FilterSummary's Show only line and makes HasFilter true.
        /// The setter goes through SetFilter.
        /// </summary>
        public bool RequiresBookmarked {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.requiresBookmarked;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetFilter(ref __.requiresBookmarked, value, "RequiresBookmarked");
            }
        }

        /// <summary>
        /// Appears as "visited" in FilterSummary and makes HasFilter true. A change refreshes
        /// HasFilter and fires filterChanged through SetFilter.
        /// </summary>
        public bool RequiresHistoric {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.requiresHistoric;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetFilter(ref __.requiresHistoric, value, "RequiresHistoric");
            }
        }

        /// <summary>
        /// Setter for the obsolete-state kind and the four obsolete flags. The order matters:
        /// updateObsoleteStateSets rebuilds the accepted and rejected sets first, so filterChanged
        /// handlers and the HasFilter, HasObsoleteFilter and ObsoleteMode notifications all see the
        /// new sets. An unchanged value skips all three steps.
        /// </summary>
        internal void SetObsoleteFilter<T>(ref T @field, T value, [global::System.Runtime.CompilerServices.CallerMemberName()] string memberName = "") {
            ObjectIndexFilterViewModel __ = this;
            if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            if (this.SetAndThen(ref @field, value, memberName)) {
                __.updateObsoleteStateSets();
                __.filterChanged.Trigger(null);
                // ObsoleteMode and HasObsoleteFilter are computed from the flags and the kind, so
                // they are notified here rather than by their own setters.
                this.OnPropertiesChanged(new string[] { "HasFilter", "HasObsoleteFilter", "ObsoleteMode" });
            }
        }

        /// <summary>
        /// Switching the kind moves the current flag set from one side to the other without
        /// touching the flags. For example, with only PendingRemove set, switching to
        /// RejectedObsoleteState turns accepted {Pending}, rejected {} into accepted {}, rejected
        /// {Pending}.
        /// </summary>
        public Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterKind RequiresObsoleteStateKind {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.requiresObsoleteStateKind;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObsoleteFilter(ref __.requiresObsoleteStateKind, value, "RequiresObsoleteStateKind");
            }
        }

        /// <summary>
        /// When set, updateObsoleteStateSets adds ObsoleteState.Pending to the active set, and
        /// FilterSummary lists "pending".
        /// </summary>
        public bool RequiresObsoleteStatePendingRemove {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.requiresObsoleteStatePendingRemove;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObsoleteFilter(ref __.requiresObsoleteStatePendingRemove, value, "RequiresObsoleteStatePendingRemove");
            }
        }

        /// <summary>
        /// Maps to ObsoleteState.Removed in the active set and to "removed" in the summary.
        /// </summary>
        public bool RequiresObsoleteStateRemoved {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.requiresObsoleteStateRemoved;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObsoleteFilter(ref __.requiresObsoleteStateRemoved, value, "RequiresObsoleteStateRemoved");
            }
        }

        /// <summary>
        /// Maps to ObsoleteState.PendingMove and to "pending move" in the summary.
        /// </summary>
        public bool RequiresObsoleteStatePendingMove {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.requiresObsoleteStatePendingMove;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObsoleteFilter(ref __.requiresObsoleteStatePendingMove, value, "RequiresObsoleteStatePendingMove");
            }
        }

        /// <summary>
        /// Maps to ObsoleteState.Moved and to "moved" in the summary, the last of the four in every
        /// fixed ordering used here.
        /// </summary>
        public bool RequiresObsoleteStateMoved {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.requiresObsoleteStateMoved;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                this.SetObsoleteFilter(ref __.requiresObsoleteStateMoved, value, "RequiresObsoleteStateMoved");
            }
        }

        /// <summary>
        /// Option objects a selector can bind to. ObsoleteMode returns an element looked up from
        /// this array.
        /// </summary>
        public global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode>[] ObsoleteModeOptions {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.obsoleteModeOptions;
            }
        }

        /// <summary>
        /// Derived, not stored. With no obsolete flag set the mode is AnyObsoleteMode, whatever the
        /// kind. With at least one flag it is RejectedObsoleteMode for the rejected kind and
        /// AcceptedObsoleteMode otherwise. The option for that mode is then looked up in
        /// obsoleteModeOptions by findObsoleteModeOption, starting at index 0.
        /// </summary>
        public global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode> ObsoleteMode {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode obsoleteStateMode;
                if (__.hasObsoleteStateFlags()) {
                    if (requiresObsoleteStateKind == global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterKind.RejectedObsoleteState) {
                        obsoleteStateMode = global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode.RejectedObsoleteMode;
                    }
                    else {
                        obsoleteStateMode = global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode.AcceptedObsoleteMode;
                    }
                }
                else {
                    obsoleteStateMode = global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode.AnyObsoleteMode;
                }
                global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode defaultData = obsoleteStateMode;
                global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode>[] source = this.obsoleteModeOptions;
                // A null options array throws ArgumentNullException here instead of producing a
                // lookup result.
                if (source == null) {
                    throw new global::System.ArgumentNullException("array");
                }
                else {
                }
                return ObjectIndexFilter.findObsoleteModeOption(defaultData, source, 0);
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                // A null selection is ignored. Otherwise the option's Value goes to
                // ChooseObsoleteMode, which decides how flags and kind are updated.
                if (((object)value) != null) {
                    __.ChooseObsoleteMode(value.Value);
                }
            }
        }

        /// <summary>
        /// True when any of the four obsolete flags is set, whatever the kind. It differs from
        /// HasFilter, which tests the derived sets.
        /// </summary>
        public bool HasObsoleteFilter {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return __.hasObsoleteStateFlags();
            }
        }

        /// <summary>
        /// Display count only. SetAndThen's result is discarded, so a change neither fires
        /// filterChanged nor affects HasFilter.
        /// </summary>
        public int BookmarkedCount {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.bookmarkedCount;
            }
            set {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                bool unused = this.SetAndThen(ref bookmarkedCount, value, "BookmarkedCount");
            }
        }

        /// <summary>
        /// Same rules as BookmarkedCount: the value is stored and nothing filter-related follows.
        /// </summary>
        public int VisitedCount {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.visitedCount;
            }
            set {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                bool unused = this.SetAndThen(ref visitedCount, value, "VisitedCount");
            }
        }

        /// <summary>
        /// Row view models for the object type list. The collection is read-only here, so rows are
        /// added or removed only where objectTypeRows is built.
        /// </summary>
        public global::System.Collections.ObjectModel.ReadOnlyObservableCollection<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterRowViewModel> ObjectTypeRows {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.objectTypeRows;
            }
        }

        public global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope>[] ScopeOptions {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.scopeOptions;
            }
        }

        /// <summary>
        /// More than two options counts as a real choice. For example, 2 scope options give false
        /// and 3 give true.
        /// </summary>
        public bool HasScopeChoice {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.scopeOptions.Length > 2;
            }
        }

        /// <summary>
        /// Finds the scope that matches the current include flags exactly. The setter applies a
        /// chosen scope instead.
        /// </summary>
        public global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope> ActiveScope {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                // The present types that are currently shown, built as a set so that order does
                // not matter in the comparison below.
                global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectType> allPresent = new global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectType>(global::Microsoft.FSharp.Collections.SeqModule.Filter<global::Vallavan.Syntax.ObjectType>(global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectType, bool>.FromConverter(objectType => __.ShowsObjectType(objectType)), this.presentObjectTypes));
                // Picks the first option whose scope types that have objects form exactly that
                // set. A partial overlap does not match, and only types with a non-zero count in
                // objectCountByObjectType take part.
                global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope>> tryFind2 = global::Microsoft.FSharp.Collections.ArrayModule.TryFind<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope>>(global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope>, bool>.FromConverter(option => __.scopeObjectTypes(option.Value).Equals(allPresent)), this.scopeOptions);
                // No exact match returns null. FilterSummary then describes the shown or hidden
                // types one by one.
                if (((object)tryFind2) == null) {
                    return null;
                }
                return tryFind2.Value;
            }
            set {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                // A null selection is ignored. Otherwise ChooseScope applies the option's scope to
                // the include flags.
                if (((object)value) != null) {
                    __.ChooseScope(value.Value);
                }
            }
        }

        /// <summary>
        /// Builds the summary lines shown for the active filter, in a fixed order: Object types,
        /// Show only, Obsolete, Search. Each line appears only when its part of the filter is
        /// active, so with nothing set the array is empty.
        /// </summary>
        public global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterSummaryLine[] FilterSummary {
            get {
                ObjectIndexFilterViewModel dc = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                // Splits the present types into shown (Item1) and hidden (Item2). Absent types
                // play no part in the summary.
                global::System.Tuple<global::Vallavan.Syntax.ObjectType[], global::Vallavan.Syntax.ObjectType[]> tuple = global::Microsoft.FSharp.Collections.ArrayModule.Partition<global::Vallavan.Syntax.ObjectType>(global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectType, bool>.FromConverter(objectType => dc.ShowsObjectType(objectType)), dc.presentObjectTypes);
                global::Vallavan.Syntax.ObjectType[] item = tuple.Item1;
                global::Vallavan.Syntax.ObjectType[] item2 = tuple.Item2;
                // A matching scope gives a fixed label and takes precedence over listing
                // individual types.
                global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope> activeScope = dc.ActiveScope;
                global::Microsoft.FSharp.Core.FSharpOption<string> objectTypeSummary2;
                if (((object)activeScope) != null) {
                    // The All scope gives no line because nothing is hidden. Any scope value
                    // without a case throws MatchFailureException.
                    switch (activeScope.Value) {
                        case global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope.All: {
                            objectTypeSummary2 = null;
                            break;
                        }
                        case global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope.BaseObjects: {
                            objectTypeSummary2 = global::Microsoft.FSharp.Core.FSharpOption<string>.Some("Base objects only");
                            break;
                        }
                        case global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope.Extensions: {
                            objectTypeSummary2 = global::Microsoft.FSharp.Core.FSharpOption<string>.Some("Extensions only");
                            break;
                        }
                        case global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope.PageCustomizations: {
                            objectTypeSummary2 = global::Microsoft.FSharp.Core.FSharpOption<string>.Some("Page customizations only");
                            break;
                        }
                        default: {
                            throw new global::Microsoft.FSharp.Core.MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.ObjectIndexFilter.fs", 571, 22);
                        }
                    }
                }
                else if (item2.Length == 0) {
                    // No present type is hidden, so no object type line is added.
                    objectTypeSummary2 = null;
                }
                else if (item2.Length > item.Length) {
                    // More types are hidden than shown, so listing the shown ones is shorter. For
                    // example, 10 present, 3 shown and 7 hidden gives "Only " followed by the 3
                    // shown types.
                    objectTypeSummary2 = global::Microsoft.FSharp.Core.FSharpOption<string>.Some(global::System.String.Concat("Only ", ObjectIndexFilter.objectTypeSummary(item)));
                }
                else {
                    // Hidden types number no more than shown ones, ties included. For example, 5
                    // shown and 5 hidden gives "Hiding " followed by the 5 hidden types.
                    objectTypeSummary2 = global::Microsoft.FSharp.Core.FSharpOption<string>.Some(global::System.String.Concat("Hiding ", ObjectIndexFilter.objectTypeSummary(item2)));
                }
                global::Microsoft.FSharp.Collections.FSharpList<string> visibleStateItems;
                global::Microsoft.FSharp.Collections.FSharpList<string> hiddenStateItems;
                {
                    // Collects the bookmark and visit requirements, which are later joined with "
                    // and ", as in "bookmarked and visited".
                    global::Microsoft.FSharp.Core.CompilerServices.ListCollector<string> listCollector = default(global::Microsoft.FSharp.Core.CompilerServices.ListCollector<string>);
                    if (dc.requiresBookmarked) {
                        listCollector.Add("bookmarked");
                    }
                    if (dc.requiresHistoric) {
                        listCollector.Add("visited");
                    }
                    visibleStateItems = listCollector.Close();
                }
                {
                    // Collects the set obsolete flags in a fixed order: pending, removed, pending
                    // move, moved.
                    global::Microsoft.FSharp.Core.CompilerServices.ListCollector<string> listCollector2 = default(global::Microsoft.FSharp.Core.CompilerServices.ListCollector<string>);
                    if (dc.requiresObsoleteStatePendingRemove) {
                        listCollector2.Add("pending");
                    }
                    if (dc.requiresObsoleteStateRemoved) {
                        listCollector2.Add("removed");
                    }
                    if (dc.requiresObsoleteStatePendingMove) {
                        listCollector2.Add("pending move");
                    }
                    if (dc.requiresObsoleteStateMoved) {
                        listCollector2.Add("moved");
                    }
                    hiddenStateItems = listCollector2.Close();
                }
                // The kind decides the wording: the rejected kind reads as hiding, the accepted
                // kind as limiting to those states.
                bool requiresRejectedKind = dc.requiresObsoleteStateKind == global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterKind.RejectedObsoleteState;
                global::Microsoft.FSharp.Core.FSharpOption<string> obsoleteStateSummary;
                if (hiddenStateItems.Length == 0) {
                    obsoleteStateSummary = null;
                }
                else if (hiddenStateItems.Length == 4) {
                    // With all four flags set, a short phrase replaces the full list: "Hidden" for
                    // the rejected kind, "Only obsolete objects" for the accepted kind.
                    obsoleteStateSummary = global::Microsoft.FSharp.Core.FSharpOption<string>.Some((requiresRejectedKind ? "Hidden" : "Only obsolete objects"));
                }
                else {
                    // For example, removed and moved with the rejected kind give "Hiding removed,
                    // moved". With the accepted kind the same flags give "Only removed, moved".
                    obsoleteStateSummary = global::Microsoft.FSharp.Core.FSharpOption<string>.Some(string.Concat((requiresRejectedKind ? "Hiding" : "Only"), " ", string.Join(", ", hiddenStateItems)));
                }
                // Lines are added in this order, so consumers can rely on Object types coming
                // before Show only, Obsolete and Search.
                global::Microsoft.FSharp.Core.CompilerServices.ArrayCollector<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterSummaryLine> arrayCollector = default(global::Microsoft.FSharp.Core.CompilerServices.ArrayCollector<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterSummaryLine>);
                if (objectTypeSummary2 != null) {
                    string value = objectTypeSummary2.Value;
                    arrayCollector.Add(new global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterSummaryLine("Object types", value));
                }
                if (!visibleStateItems.IsEmpty) {
                    arrayCollector.Add(new global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterSummaryLine("Show only", string.Join(" and ", visibleStateItems)));
                }
                if (obsoleteStateSummary != null) {
                    string value2 = obsoleteStateSummary.Value;
                    arrayCollector.Add(new global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterSummaryLine("Obsolete", value2));
                }
                // Whitespace-only text adds no line. Otherwise the raw expression is shown in
                // double quotes, not the parsed filter.
                if (!string.IsNullOrWhiteSpace(dc.searchExpression)) {
                    arrayCollector.Add(new global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterSummaryLine("Search", string.Concat("\"", dc.searchExpression, "\"")));
                }
                return arrayCollector.Close();
            }
        }

        /// <summary>
        /// Turns a scope into the set of its types that currently have objects and passes that set
        /// to ShowOnly. Scope types with a zero count are dropped before ShowOnly sees them.
        /// </summary>
        internal void ChooseScope(global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope scope) {
            ObjectIndexFilterViewModel __ = this;
            if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            __.ShowOnly(__.scopeObjectTypes(scope));
        }

        /// <summary>
        /// Count grid view model exposed as is. Nothing in this class changes it after
        /// construction.
        /// </summary>
        public global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeCountGridViewModel ObjectTypeCounts {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.objectTypeCounts;
            }
        }

        /// <summary>
        /// Immutable F# set that updateObsoleteStateSets replaces as a whole. A reference taken
        /// earlier keeps the old contents, so callers should re-read it after filterChanged.
        /// </summary>
        public global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObsoleteState> AcceptedObsoleteStates {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.acceptedObsoleteStates;
            }
        }

        /// <summary>
        /// Same lifetime rules as AcceptedObsoleteStates. Under the accepted kind it is empty.
        /// </summary>
        public global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObsoleteState> RejectedObsoleteStates {
            get {
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.rejectedObsoleteStates;
            }
        }

        /// <summary>
        /// Returns the Suspend() handle of filterChanged, for callers that make several filter
        /// changes in a row. How triggers made while suspended are handled is decided by
        /// RefCountedSuspendableEvent.
        /// </summary>
        public global::System.IDisposable SuspendChanges() {
            if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            return this.filterChanged.Suspend();
        }

        /// <summary>
        /// A new command is built through Command.Sync on every read of this property and wraps
        /// onlyObjectTypeRow. The lambda returns null as its Unit result.
        /// </summary>
        public global::CommunityToolkit.Mvvm.Input.IRelayCommand<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterRowViewModel> OnlyObjectTypeRowCommand {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return global::Vallavan.Prism.Command.Sync<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterRowViewModel>(global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterRowViewModel, global::Microsoft.FSharp.Core.Unit>.FromConverter(row => {
                    __.onlyObjectTypeRow(row);
                    return null;
                }), null);
            }
        }

        /// <summary>
        /// Also built anew on each read. It runs reset, and its Unit parameter is ignored.
        /// </summary>
        public global::CommunityToolkit.Mvvm.Input.IRelayCommand<global::Microsoft.FSharp.Core.Unit> ResetCommand {
            get {
                ObjectIndexFilterViewModel __ = this;
                if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return global::Vallavan.Prism.Command.Sync<global::Microsoft.FSharp.Core.Unit>(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>.FromConverter(unit => {
                    __.reset();
                    return null;
                }), null);
            }
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through IAsyncDisposable. It hands
        /// disposeResources to usage.DisposeAsync, which decides when the cleanup runs.
        /// </summary>
        global::System.Threading.Tasks.ValueTask global::System.IAsyncDisposable.DisposeAsync() {
            ObjectIndexFilterViewModel __ = this;
            if (global::System.Threading.Volatile.Read(ref initCount) < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            return this.usage.DisposeAsync(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.Threading.Tasks.Task<global::Microsoft.FSharp.Core.Unit>>.FromConverter(unit => __.disposeResources()), null);
        }

        /// <summary>
        /// Logical OR of the four obsolete flags. The kind plays no part, so a flag set under
        /// either kind counts.
        /// </summary>
        internal bool hasObsoleteStateFlags() {
            bool result;
            if (requiresObsoleteStatePendingRemove) {
                result = true;
            }
            else if (requiresObsoleteStateRemoved) {
                result = true;
            }
            else if (requiresObsoleteStatePendingMove) {
                result = true;
            }
            else {
                result = requiresObsoleteStateMoved;
            }
            return result;
        }

        /// <summary>
        /// Rebuilds both obsolete sets from the four flags and the kind. Both sets are cleared
        /// first so that the set for the other kind never keeps stale states. For example,
        /// PendingRemove and Moved set with the rejected kind give rejected {Pending, Moved} and
        /// accepted {}.
        /// </summary>
        internal void updateObsoleteStateSets() {
            this.acceptedObsoleteStates = global::Microsoft.FSharp.Collections.SetModule.Empty<global::Vallavan.Syntax.ObsoleteState>();
            this.rejectedObsoleteStates = global::Microsoft.FSharp.Collections.SetModule.Empty<global::Vallavan.Syntax.ObsoleteState>();
            global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObsoleteState> obj = global::Microsoft.FSharp.Collections.SetModule.Empty<global::Vallavan.Syntax.ObsoleteState>();
            if (this.requiresObsoleteStatePendingRemove) {
                obj = global::Microsoft.FSharp.Collections.SetModule.Add<global::Vallavan.Syntax.ObsoleteState>(global::Vallavan.Syntax.ObsoleteState.Pending, obj);
            }
            else {
            }
            if (this.requiresObsoleteStateRemoved) {
                obj = global::Microsoft.FSharp.Collections.SetModule.Add<global::Vallavan.Syntax.ObsoleteState>(global::Vallavan.Syntax.ObsoleteState.Removed, obj);
            }
            else {
            }
            if (this.requiresObsoleteStatePendingMove) {
                obj = global::Microsoft.FSharp.Collections.SetModule.Add<global::Vallavan.Syntax.ObsoleteState>(global::Vallavan.Syntax.ObsoleteState.PendingMove, obj);
            }
            else {
            }
            if (this.requiresObsoleteStateMoved) {
                obj = global::Microsoft.FSharp.Collections.SetModule.Add<global::Vallavan.Syntax.ObsoleteState>(global::Vallavan.Syntax.ObsoleteState.Moved, obj);
            }
            else {
            }
            global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObsoleteState> flags = obj;
            // Exactly one set receives the flags, which may be an empty set. A kind without a case
            // throws MatchFailureException after both sets have already been cleared.
            switch (this.requiresObsoleteStateKind) {
                case global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterKind.AcceptedObsoleteState: {
                    this.acceptedObsoleteStates = flags;
                    break;
                }
                case global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterKind.RejectedObsoleteState: {
                    this.rejectedObsoleteStates = flags;
                    break;
                }
                default: {
                    throw new global::Microsoft.FSharp.Core.MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.ObjectIndexFilter.fs", 151, 14);
                }
            }
        }

        /// <summary>
        /// Maps each ObjectType to a reference to its include field, so callers can read it or have
        /// SetAndThen write it in place. A type without a case throws MatchFailureException.
        /// </summary>
        internal ref bool includesObjectTypeRef(global::Vallavan.Syntax.ObjectType objectType) {
            switch (objectType) {
                case global::Vallavan.Syntax.ObjectType.Table: {
                    return ref this.includesTable;
                }
                case global::Vallavan.Syntax.ObjectType.TableExtension: {
                    return ref this.includesTableExtension;
                }
                case global::Vallavan.Syntax.ObjectType.Page: {
                    return ref this.includesPage;
                }
                case global::Vallavan.Syntax.ObjectType.PageExtension: {
                    return ref this.includesPageExtension;
                }
                case global::Vallavan.Syntax.ObjectType.Report: {
                    return ref this.includesReport;
                }
                case global::Vallavan.Syntax.ObjectType.ReportExtension: {
                    return ref this.includesReportExtension;
                }
                case global::Vallavan.Syntax.ObjectType.Codeunit: {
                    return ref this.includesCodeunit;
                }
                case global::Vallavan.Syntax.ObjectType.XmlPort: {
                    return ref this.includesXmlPort;
                }
                case global::Vallavan.Syntax.ObjectType.Query: {
                    return ref this.includesQuery;
                }
                case global::Vallavan.Syntax.ObjectType.ControlAddIn: {
                    return ref this.includesControlAddIn;
                }
                case global::Vallavan.Syntax.ObjectType.Enum: {
                    return ref this.includesEnum;
                }
                case global::Vallavan.Syntax.ObjectType.EnumExtension: {
                    return ref this.includesEnumExtension;
                }
                case global::Vallavan.Syntax.ObjectType.PageCustomization: {
                    return ref this.includesPageCustomization;
                }
                case global::Vallavan.Syntax.ObjectType.Profile: {
                    return ref this.includesProfile;
                }
                case global::Vallavan.Syntax.ObjectType.ProfileExtension: {
                    return ref this.includesProfileExtension;
                }
                case global::Vallavan.Syntax.ObjectType.DotNet: {
                    return ref this.includesDotNet;
                }
                case global::Vallavan.Syntax.ObjectType.Interface: {
                    return ref this.includesInterface;
                }
                case global::Vallavan.Syntax.ObjectType.PermissionSet: {
                    return ref this.includesPermissionSet;
                }
                case global::Vallavan.Syntax.ObjectType.PermissionSetExtension: {
                    return ref this.includesPermissionSetExtension;
                }
                case global::Vallavan.Syntax.ObjectType.Entitlement: {
                    return ref this.includesEntitlement;
                }
                default: {
                    throw new global::Microsoft.FSharp.Core.MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.ObjectIndexFilter.fs", 158, 14);
                }
            }
        }

        /// <summary>
        /// True when the type's count in objectCountByObjectType is above zero. A type missing from
        /// the map throws KeyNotFoundException from the F# map indexer.
        /// </summary>
        internal bool hasObjects(global::Vallavan.Syntax.ObjectType objectType) {
            return this.objectCountByObjectType[objectType] > 0;
        }

        /// <summary>
        /// Narrows a scope's listed types, from ObjectTypeGroups.scopeTypes, to those with objects
        /// and returns them as a set. ActiveScope compares these sets for equality, and ChooseScope
        /// passes them to ShowOnly.
        /// </summary>
        internal global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectType> scopeObjectTypes(global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectTypeFilterScope scope) {
            global::Vallavan.Syntax.ObjectType[] types = ObjectTypeGroups.scopeTypes(scope);
            return new global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Syntax.ObjectType>(global::Microsoft.FSharp.Collections.SeqModule.Filter<global::Vallavan.Syntax.ObjectType>(global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Syntax.ObjectType, bool>.FromConverter(objectType => this.hasObjects(objectType)), types));
        }
    }
}
