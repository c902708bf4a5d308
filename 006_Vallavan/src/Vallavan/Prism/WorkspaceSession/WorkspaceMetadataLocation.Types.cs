/*
 * Models locations in a workspace's metadata navigation tree. ModuleLocation pairs a module Guid
 * with an integer location id, and the LocationNode struct pairs a NavigationNode with a parent id
 * and its own id. The abstract Location class wraps exactly one of these as either its Module case
 * or its LocationNode case. LocationTree keeps an id-to-Location map, a Guid-to-ModuleLocation
 * map, a per-parent index of child nodes and a running id counter. GetOrCreateModule looks a
 * module up by Guid and, when it is absent, takes the next id from the counter and registers the
 * new module in both maps.
 */
namespace Vallavan.Prism.WorkspaceSession;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;

/// <summary>
/// Location wraps navigation nodes in datatypes defining metadata hierarchical locations in a workspace.
/// </summary>
public static partial class WorkspaceMetadataLocation
{
    /// <summary>
    /// ModuleLocation holds a unique module identifier and wraps it with a unique location id in the workspace.
    /// </summary>
    /// <param name="ModuleId">Module Id.</param>
    /// <param name="Id">Unique location identifier in the workspace.</param>
    [Serializable]
    [DebuggerDisplay("Id={Id} ModuleId={ModuleId}")]
    public readonly struct ModuleLocation
    {
        public Guid ModuleId { get; }
        public int Id { get; }

        /// <summary>The module's objects hang under the module's own location id.</summary>
        public int RootNodeId => Id;

        public ModuleLocation(Guid moduleId, int id)
        {
            ModuleId = moduleId;
            Id = id;
        }

        /// <summary>
        /// Hashing and equality look only at ModuleId, so two values with the same Guid but
        /// different location ids count as equal. This matches LocationTree.modules, which is also
        /// keyed by Guid.
        /// </summary>
        public override int GetHashCode()
        {
            return ModuleId.GetHashCode();
        }

        public override bool Equals(object? obj)
        {
            return obj is ModuleLocation m && ModuleId == m.ModuleId;
        }

        public override string ToString()
        {
            // Formatting the id with the invariant culture keeps the text independent of the
            // thread culture, giving for example "Id:3 ModuleId:" followed by the Guid.
            return $"Id:{Id.ToString(CultureInfo.InvariantCulture)} ModuleId:{ModuleId}";
        }
    }

    /// <summary>
    /// LocationNode holds a navigation node that represents a metadata location in the navigation tree for a specified parent id in a workspace.
    /// </summary>
    /// <param name="NavigationNode">Navigation node in the navigation tree in a workspace module.</param>
    /// <param name="ParentId">Parent location id in the workspace.</param>
    /// <param name="Id">Unique location identifier in the workspace.</param>
    [Serializable]
    public readonly struct LocationNode : IEquatable<LocationNode>, System.Collections.IStructuralEquatable, IComparable<LocationNode>, IComparable, System.Collections.IStructuralComparable
    {
        public NavigationNode NavigationNode { get; }
        public int ParentId { get; }
        public int Id { get; }

        public LocationNode(NavigationNode navigationNode, int parentId, int id)
        {
            NavigationNode = navigationNode;
            ParentId = parentId;
            Id = id;
        }

        /// <summary>
        /// Orders by NavigationNode first, using F#'s generic comparer, then by ParentId, then by
        /// Id. A sorted sequence therefore groups entries by navigation node before it looks at any
        /// location id.
        /// </summary>
        public int CompareTo(LocationNode obj)
        {
            int comparison = NavigationNode.CompareTo(obj.NavigationNode, Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
            if (comparison != 0) return comparison;

            comparison = ParentId.CompareTo(obj.ParentId);
            if (comparison != 0) return comparison;

            return Id.CompareTo(obj.Id);
        }

        public int CompareTo(object? obj)
        {
            // The unboxing cast throws for a null argument or for any object that is not a
            // LocationNode; it does not return an ordering in those cases.
            return CompareTo((LocationNode)obj!);
        }

        /// <summary>
        /// Uses the same field order as CompareTo(LocationNode), but passes the supplied comparer
        /// to NavigationNode, while both ids are still compared as plain ints.
        /// </summary>
        public int CompareTo(object? obj, System.Collections.IComparer comp)
        {
            LocationNode other = (LocationNode)obj!;

            int comparison = NavigationNode.CompareTo(other.NavigationNode, comp);
            if (comparison != 0) return comparison;

            comparison = ParentId.CompareTo(other.ParentId);
            if (comparison != 0) return comparison;

            return Id.CompareTo(other.Id);
        }

        /// <summary>
        /// Mixes the fields in the order Id, ParentId, NavigationNode, and each step is hash =
        /// constant + (field + (hash &lt;&lt; 6) + (hash &gt;&gt; 2)). Starting from 0, the first
        /// step gives the constant plus Id; for Id 5 that is -1640531522. The int arithmetic wraps
        /// on overflow in the default unchecked context.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            int hashCode = 0;
            hashCode = -1640531527 + (Id + ((hashCode << 6) + (hashCode >> 2)));
            hashCode = -1640531527 + (ParentId + ((hashCode << 6) + (hashCode >> 2)));
            hashCode = -1640531527 + (NavigationNode.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
            return hashCode;
        }

        /// <summary>
        /// Delegates to the comparer overload, passing F#'s generic equality comparer.
        /// </summary>
        public override int GetHashCode()
        {
            return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// All three fields must match, and the comparer is applied only to NavigationNode.
        /// </summary>
        public bool Equals(LocationNode obj, System.Collections.IEqualityComparer comp)
        {
            return NavigationNode.Equals(obj.NavigationNode, comp) &&
                   ParentId == obj.ParentId &&
                   Id == obj.Id;
        }

        public bool Equals(object? obj, System.Collections.IEqualityComparer comp)
        {
            return obj is LocationNode other &&
                   NavigationNode.Equals(other.NavigationNode, comp) &&
                   ParentId == other.ParentId &&
                   Id == other.Id;
        }

        public override string ToString()
        {
            return $"Id:{Id.ToString(CultureInfo.InvariantCulture)} {NavigationNode.ToString()}";
        }

        /// <summary>
        /// Uses NavigationNode's own Equals; the two ids must also match exactly.
        /// </summary>
        public bool Equals(LocationNode obj)
        {
            return NavigationNode.Equals(obj.NavigationNode) &&
                   ParentId == obj.ParentId &&
                   Id == obj.Id;
        }

        public override bool Equals(object? obj)
        {
            return obj is LocationNode other && Equals(other);
        }
    }

    /// <summary>
    /// Location defines locations in a workspace's metadata symbols that can include both
    /// module locations that group together symbol locations (workspace directory items and project's source paths).
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class Location : IEquatable<Location>, System.Collections.IStructuralEquatable
    {
        /// <summary>
        /// The internal constructor means only code in this assembly, such as the two nested case
        /// classes, can derive from Location.
        /// </summary>
        [DebuggerNonUserCode]
        internal Location() { }

        public static Location NewModule(ModuleLocation item)
        {
            return new Location.Module(item);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsModule
        {
            [DebuggerNonUserCode]
            get { return this is Location.Module; }
        }

        public static Location NewLocationNode(WorkspaceMetadataLocation.LocationNode item)
        {
            return new Location.LocationNode(item);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsLocationNode
        {
            [DebuggerNonUserCode]
            get { return this is Location.LocationNode; }
        }

        /// <summary>
        /// Module reports 0 and LocationNode reports 1. The Equals overloads compute the same tag
        /// so they can reject a Module compared with a LocationNode before casting.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get { return this is Location.LocationNode ? 1 : 0; }
        }

        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Builds the debugger display text with F#'s "%+0.8A" structured print format.
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<Location, string>, Unit, string, string>("%+0.8A")).Invoke(this);
        }

        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            // Each case uses a different seed before mixing in its payload hash, so the two cases
            // differ even when the payload hashes are the same. A Module gives constant +
            // itemHash, while a LocationNode seeded with 1 gives constant + itemHash + 64, because
            // (1 << 6) + (1 >> 2) = 64. The Module payload is hashed through F#'s generic hashing
            // with comp.
            if (this != null)
            {
                int hashCode = 0;
                if (this is Location.Module module)
                {
                    hashCode = 0;
                    hashCode = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(
                        comp, module.item) + ((hashCode << 6) + (hashCode >> 2)));
                    return hashCode;
                }

                Location.LocationNode locationNode = (Location.LocationNode)this;
                hashCode = 1;
                hashCode = -1640531527 + (locationNode.item.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
                return hashCode;
            }

            return 0;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false when obj is null or when the two cases differ. Two Modules compare their
        /// ModuleLocations through F# generic equality with comp, and two LocationNodes use the
        /// struct's comparer-aware Equals.
        /// </summary>
        public bool Equals(Location? obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag1 = this is Location.LocationNode ? 1 : 0;
                    int tag2 = obj is Location.LocationNode ? 1 : 0;
                    if (tag1 == tag2)
                    {
                        if (this is Location.Module module)
                        {
                            Location.Module module2 = (Location.Module)obj;
                            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(
                                comp, module.item, module2.item);
                        }

                        Location.LocationNode locationNode = (Location.LocationNode)this;
                        Location.LocationNode locationNode2 = (Location.LocationNode)obj;
                        return locationNode.item.Equals(locationNode2.item, comp);
                    }

                    return false;
                }

                return false;
            }

            return !(obj != null);
        }

        public bool Equals(object? obj, System.Collections.IEqualityComparer comp)
        {
            return obj is Location o && Equals(o, comp);
        }

        /// <summary>
        /// Prefixes "Location: " to the payload text. The Module branch uses the invariant-culture
        /// IFormattable overload when the payload implements it, and otherwise plain ToString.
        /// </summary>
        public override string ToString()
        {
            if (this is Location.LocationNode locationNode)
            {
                string value = locationNode.item.ToString();
                return "Location: " + (value ?? "");
            }
            else
            {
                Location.Module module = (Location.Module)this;
                object value = module.item;
                if (value is IFormattable formattable)
                {
                    string value3 = formattable.ToString(null, CultureInfo.InvariantCulture);
                    string value2 = value3 ?? "";
                    return "Location: " + value2;
                }
                else
                {
                    string value2 = value.ToString() ?? "";
                    return "Location: " + value2;
                }
            }
        }

        /// <summary>
        /// Follows the same case checks as the comparer overload, but Modules use F#'s ER generic
        /// equality and LocationNodes use the struct's own Equals.
        /// </summary>
        public bool Equals(Location? obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag1 = this is Location.LocationNode ? 1 : 0;
                    int tag2 = obj is Location.LocationNode ? 1 : 0;
                    if (tag1 == tag2)
                    {
                        if (this is Location.Module module)
                        {
                            Location.Module module2 = (Location.Module)obj;
                            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(
                                module.item, module2.item);
                        }

                        Location.LocationNode locationNode = (Location.LocationNode)this;
                        Location.LocationNode locationNode2 = (Location.LocationNode)obj;
                        return locationNode.item.Equals(locationNode2.item);
                    }

                    return false;
                }

                return false;
            }

            return !(obj != null);
        }

        /// <summary>
        /// Any argument that is not a Location, null included, yields false.
        /// </summary>
        public sealed override bool Equals(object? obj)
        {
            return obj is Location o && Equals(o);
        }

        /// <summary>
        /// The case that carries a ModuleLocation. Equality, hashing and ToString read the item
        /// field directly, and Item exposes it publicly.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerTypeProxy(typeof(ModuleDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Module : Location
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ModuleLocation item;

            [DebuggerNonUserCode]
            internal Module(ModuleLocation item) : base()
            {
                this.item = item;
            }

            [DebuggerNonUserCode]
            public ModuleLocation Item
            {
                get { return item; }
            }
        }

        /// <summary>
        /// Inside Location, the name LocationNode refers to this nested class. That is why the
        /// struct is written as WorkspaceMetadataLocation.LocationNode throughout this class.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerTypeProxy(typeof(LocationNodeDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class LocationNode : Location
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly WorkspaceMetadataLocation.LocationNode item;

            [DebuggerNonUserCode]
            internal LocationNode(WorkspaceMetadataLocation.LocationNode item) : base()
            {
                this.item = item;
            }

            [DebuggerNonUserCode]
            public WorkspaceMetadataLocation.LocationNode Item
            {
                get { return item; }
            }
        }

        /// <summary>
        /// Debugger type proxies show only the wrapped Item of each case and hide the internal
        /// field.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class ModuleDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Location.Module _obj;

            [DebuggerNonUserCode]
            public ModuleDebugView(Location.Module obj)
            {
                _obj = obj;
            }

            [DebuggerNonUserCode]
            public ModuleLocation Item
            {
                get { return _obj.item; }
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal class LocationNodeDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Location.LocationNode _obj;

            [DebuggerNonUserCode]
            public LocationNodeDebugView(Location.LocationNode obj)
            {
                _obj = obj;
            }

            [DebuggerNonUserCode]
            public WorkspaceMetadataLocation.LocationNode Item
            {
                get { return _obj.item; }
            }
        }
    }

    /// <summary>
    /// Location tree holds a mapping of locations and modules with references.
    /// </summary>
    [Serializable]
    public partial class LocationTree
    {
        /// <summary>
        /// Receives a Verbose entry each time GetOrCreateModule creates a module.
        /// </summary>
        internal ILogger logger;
        /// <summary>
        /// Maps each location id to its Location. Every module created by GetOrCreateModule is
        /// added here under its new id.
        /// </summary>
        internal Dictionary<int, Location> locations;
        /// <summary>
        /// Maps a module Guid to its ModuleLocation, so each Guid has at most one entry.
        /// </summary>
        internal Dictionary<Guid, ModuleLocation> modules;
        /// <summary>
        /// For each parent location id, groups child nodes by NavigationNodeKey, and each key holds
        /// a list of nodes.
        /// </summary>
        internal Dictionary<int, Dictionary<NavigationNodeKey, FSharpList<WorkspaceMetadataLocation.LocationNode>>> parentNodes;
        /// <summary>
        /// Holds the last id handed out. Because GetOrCreateModule pre-increments it, a tree
        /// starting at 0 issues 1 as its first module id.
        /// </summary>
        internal int _lastId = 0;

        /// <summary>
        /// Gets or creates module.
        /// </summary>
        /// <param name="moduleId">Gets or creates module by module identifier.</param>
        public Tuple<bool, ModuleLocation> GetOrCreateModule(Guid moduleId)
        {
            // The option stays null, which is F#'s None, unless the Guid is already registered.
            FSharpOption<ModuleLocation> moduleOption = null;
            ModuleLocation module;
            module = default;
            if (modules.TryGetValue(moduleId, out module))
                moduleOption = module;

            // An existing module comes back with the flag false, and no new id is consumed.
            if (moduleOption is not null)
                return new Tuple<bool, ModuleLocation>(false, moduleOption.Value);

            // Each newly created module takes the next counter value; for example, after two
            // creations the third module gets id 3.
            var newModule = new ModuleLocation(
                moduleId,
                ++_lastId
            );
            logger.Verbose("{descriptor:l} Created {location}", "WorkspaceMetadataLocation", newModule);
            // The lookup above guarantees the Guid is absent, so this Add does not hit a duplicate
            // key. The module is also registered in locations under its new id.
            modules.Add(moduleId, newModule);
            locations.Add(newModule.Id, Location.NewModule(newModule));
            // The flag is true only when this call created the module.
            return new Tuple<bool, ModuleLocation>(true, newModule);
        }
    }
}
