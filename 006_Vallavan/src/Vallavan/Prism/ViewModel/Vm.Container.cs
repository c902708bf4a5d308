using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.XamlPath;
using Vallavan.Index;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using KindEntry = System.Tuple<Vallavan.Index.ObjectDependencyKind, string, string>;

namespace Vallavan.Prism.ViewModel
{
    public static partial class DependencyKindLabels
    {
        internal static PillAccent accentOf(ObjectDependencyKind kind)
        {
            // Data sources are checked before triggers, so a kind listed in both gets the Neutral
            // accent.
            if (Array.Exists(dataSources, source => source == kind))
            {
                return PillAccent.Neutral;
            }
            // RaiseEvent gets the Trigger accent even though it is checked apart from the trigger
            // list.
            if (kind == ObjectDependencyKind.RaiseEvent || Array.Exists(triggers, trigger => trigger == kind))
            {
                return PillAccent.Trigger;
            }
            return PillAccent.Info;
        }

        public static ValueTuple<string, string, string, PillAccent>[] ofUsage(AggregateObjectGraphDependency usage)
        {
            // When any trigger kind is present, the RaiseEvent pill is dropped and only the
            // trigger pills remain.
            bool hasTrigger = Array.Exists(triggers, trigger => usage.Kinds.Contains(trigger));
            // Pills follow the order of kinds, not the order of usage.Kinds.
            KindEntry[] shown = Array.FindAll(kinds, entry =>
                usage.Kinds.Contains(entry.Item1) && (!hasTrigger || entry.Item1 != ObjectDependencyKind.RaiseEvent));

            var pills = new ValueTuple<string, string, string, PillAccent>[shown.Length];
            for (int i = 0; i < shown.Length; i++)
            {
                ObjectDependencyKind kind = shown[i].Item1;
                string label = shown[i].Item2;
                string description = shown[i].Item3;
                bool isTrigger = Array.Exists(triggers, trigger => trigger == kind);
                // Every trigger kind shares the event-subscriber label as its icon key; other
                // kinds use their own label.
                pills[i] = (label, description, isTrigger ? eventSubscriber : label, accentOf(kind));
            }
            return pills;
        }

        public static int order(string label)
        {
            // This is the index of the first entry with this exact label. FindIndex throws if no
            // entry matches.
            return ArrayModule.FindIndex(
                FSharpFunc<KindEntry, bool>.FromConverter(entry => string.Equals(entry.Item2, label)),
                kinds);
        }

        public static string toolTipOf(string label)
        {
            // Returning null is the FSharpOption None case. Pick throws if no label matches.
            return ArrayModule.Pick(
                FSharpFunc<KindEntry, FSharpOption<string>>.FromConverter(entry =>
                    string.Equals(entry.Item2, label) ? FSharpOption<string>.Some(entry.Item3) : null),
                kinds);
        }

        public static string iconOf(string label)
        {
            // Dots are removed and hyphens split words; for example, "raise-event" becomes
            // "RaiseEvent".
            string[] words = label.Replace(".", "").Replace("-", " ").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string[] capitalized = new string[words.Length];
            // RemoveEmptyEntries keeps every word non-empty, so word[0] is safe. An empty label
            // yields an empty string.
            for (int i = 0; i < words.Length; i++)
            {
                string word = words[i];
                capitalized[i] = char.ToUpperInvariant(word[0]).ToString() + word.Substring(1);
            }
            return string.Join("", capitalized);
        }

        internal static ObjectDependencyKind[] triggers => triggerKinds;

        internal static KindEntry[] kinds => kindEntries;

        internal static string eventSubscriber => eventSubscriberLabel;

        internal static ObjectDependencyKind[] dataSources => dataSourceKinds;

        public static string[] filterLabels => filterLabelList;
    }

    public static partial class ObjectIndexXamlPathResolver
    {
        public static XamlPath resolve(XamlPath root, ObjectIndexProperty property)
        {
            // ObjectIndexProperty is a union: its cases are told apart by their tags.
            switch (property.Tag)
            {
                case 0: // Module_Publisher
                    return root.Property<ModuleViewModel>(PropertyName<ModuleViewModel>("Publisher"));
                case 1: // Module_Name
                    return root.Property<ModuleViewModel>(PropertyName<ModuleViewModel>("Name"));
                case 2: // Module_TopologicalSortOrder
                    return root.Property<ModuleViewModel>(PropertyName<ModuleViewModel>("TopologicalSortOrderBottomUp"));
                case 3: // ObjectType_SortOrder
                    // Object type resolves to its sort order, so sorting follows type order rather
                    // than type name.
                    return root.Property<ObjectTypeViewModel>(PropertyName<ObjectTypeViewModel>("TypeSortOrder"));
#if OTHER_VERSION // the object index path groups' sort keys: another version's cases, which the union does not have
                case ObjectIndexProperty.PathRank:
                    return root.Property<ObjectIndexPathGroupViewModel>(PropertyName<ObjectIndexPathGroupViewModel>("Rank"));
                case ObjectIndexProperty.PathName:
                    return root.Property<ObjectIndexPathGroupViewModel>(PropertyName<ObjectIndexPathGroupViewModel>("Name"));
#endif
                case 4: // Object_Name
                    return root.Property<ObjectReferenceViewModel>(PropertyName<ObjectReferenceViewModel>("Name"));
                case 5: // Object_Id
                    return root.Property<ObjectReferenceViewModel>(PropertyName<ObjectReferenceViewModel>("Id"));
                case 6: // Object_Type
                    return root.Property<ObjectReferenceViewModel>(PropertyName<ObjectReferenceViewModel>("ObjectTypeView"));
                case 7: // Object_Module
                    return root.Property<ObjectReferenceViewModel>(PropertyName<ObjectReferenceViewModel>("Module"));
                case 8: // Object_TopologicalSortOrder
                    return root.Property<ObjectReferenceViewModel>(PropertyName<ObjectReferenceViewModel>("TopologicalSortOrderBottomUp"));
                default:
                    // Any property value not mapped above throws.
                    throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.Container.fs", 8425, 14);
            }
        }

        public static XamlPath data => dataPath;

        private static FSharpFunc<T, string> PropertyName<T>(string name)
        {
            // The returned function ignores its argument and only carries the property name.
            return FSharpFunc<T, string>.FromConverter(_ => name);
        }
    }
}
