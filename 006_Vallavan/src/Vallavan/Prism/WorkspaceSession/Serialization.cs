/*
 * Converts workspace metadata between the in-memory workspace, session and service model and XML,
 * using Ser classes shaped for XmlSerializer. Reading goes from SerRoot through
 * SerWorkspace.TryAsWorkspace, and from SerSession.AsSession. AsSession rebuilds a fresh location
 * tree and remaps the file's node ids through an id dictionary, so bookmarks and the
 * recent-navigation id point at the new nodes. Writing goes the other way through the static
 * Create methods and CreateNode, which walk a parent-to-children map of location nodes. Each Ser
 * class gives ordinal field-by-field ordering and structural equality and hashing. The nested
 * XmlSerializer writes the workspaces.xml root and per-session files and logs failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.FileSystem;
using Vallavan.Workspace;
using static Vallavan.Prism.BcService.BcCredentialManager;
using static Vallavan.Prism.BcService.BcServiceInfo;

namespace Vallavan.Prism.WorkspaceSession
{
    public static partial class Serialization
    {
        /// <summary>
        /// XmlSerializer builds its reader and writer for a type when it is constructed, so each
        /// serializer is built once in the static initializer and then reused. This one handles the
        /// Version1.Sessions shape.
        /// </summary>
        internal static System.Xml.Serialization.XmlSerializer version1XmlSerializer { get; } =
            new System.Xml.Serialization.XmlSerializer(typeof(Version1.Sessions));

        /// <summary>
        /// Serializer for the SerRoot document; SaveRoot uses it to write the workspace list.
        /// </summary>
        internal static System.Xml.Serialization.XmlSerializer rootXmlSerializer { get; } =
            new System.Xml.Serialization.XmlSerializer(typeof(SerRoot));

        /// <summary>
        /// Serializer for a single SerSession; SaveWorkspaceSession uses it for per-session files.
        /// </summary>
        internal static System.Xml.Serialization.XmlSerializer sessionDataXmlSerializer { get; } =
            new System.Xml.Serialization.XmlSerializer(typeof(SerSession));

        /// <summary>
        /// Holds the same name that SaveRoot passes to serialize as a literal and logs.
        /// </summary>
        public static FileName _workspaceSessionsFileName { get; } = FileName.FromFileName("workspaces.xml");

        public static FileName version1FileName { get; } = FileName.FromFileName("Sessions.xml");

        /// <summary>
        /// Recursively adds a deserialized node and its descendants to the location tree under
        /// parentId, and records in idMapping which tree id each file id became. Children are
        /// attached under the tree's new id, not under the id stored in the file. When the tree
        /// rejects a node, nothing below it is loaded and only a debug message is logged. Example:
        /// file node id 12 becomes tree id 4, so 12→4 is added and its children are created under
        /// parent 4.
        /// </summary>
        internal static void LoadNode(
            ILogger logger,
            WorkspaceMetadataLocation.WorkspaceLocations workspaceLocations,
            Dictionary<int, int> idMapping,
            SerNode desNode,
            int parentId)
        {
            var navigationNode = desNode.AsNavigationNode;
            // Item1 tells whether the tree accepted the node, and Item2 is the resulting tree
            // node.
            var result = workspaceLocations.locationTree.GetOrCreateNode(parentId, navigationNode);
            if (result.Item1)
            {
                var node = result.Item2;
                // The first mapping for a file id wins. A repeated id in the file keeps pointing
                // at the node created first, so Add never meets a duplicate key.
                if (!idMapping.ContainsKey(desNode.Id))
                    idMapping.Add(desNode.Id, node.Id);

                if (desNode.ChildNodes != null)
                {
                    foreach (var childNode in desNode.ChildNodes)
                        LoadNode(logger, workspaceLocations, idMapping, childNode, node.Id);
                }
                return;
            }

            logger.Debug("{descriptor:l} Invalid or duplicate location node data: {node}", "WorkspaceMetadata", navigationNode);
        }

        /// <summary>
        /// Builds the serialized form of a location node and, through CreateChildNodes, of its
        /// whole subtree. parents maps a location id to the list of its children. Id is the
        /// in-memory id, which LoadNode later remaps when the file is read back.
        /// </summary>
        internal static SerNode CreateNode(
            Dictionary<int, FSharpList<WorkspaceMetadataLocation.LocationNode>> parents,
            WorkspaceMetadataLocation.LocationNode location)
        {
            // CreateChildNodes yields lazily, and the ToArray below forces the whole subtree at
            // this point.
            IEnumerable<SerNode> childNodes = CreateChildNodes(parents, location);
            var name = location.NavigationNode.NodeKey.Name;
            // The key type is stored through ToString, and AsNavigationNode reads it back with
            // NavigationNodeType.Parse, so the two forms must match.
            return new SerNode(location.NavigationNode.NodeKey.Type.ToString(), name, location.Id, childNodes.ToArray());
        }

        /// <summary>
        /// Yields nothing for a location with no entry in parents, so a leaf gets an empty
        /// ChildNodes array rather than null.
        /// </summary>
        private static IEnumerable<SerNode> CreateChildNodes(
            Dictionary<int, FSharpList<WorkspaceMetadataLocation.LocationNode>> parents,
            WorkspaceMetadataLocation.LocationNode location)
        {
            if (parents.TryGetValue(location.Id, out var children))
            {
                // The stored list is reversed before emitting, so children are written in the
                // opposite order from the list. LoadNode re-creates them in file order.
                foreach (var child in ListModule.Reverse(children))
                    yield return CreateNode(parents, child);
            }
        }

        /// <summary>
        /// Serializes the direct children of a module as its Objects, with the caller's createNode
        /// applied to each child. A module id missing from parents yields an empty array. The same
        /// reversal as in CreateChildNodes decides the written order.
        /// </summary>
        internal static SerNode[] CreateModuleObjects(
            Dictionary<int, FSharpList<WorkspaceMetadataLocation.LocationNode>> parents,
            Func<WorkspaceMetadataLocation.LocationNode, SerNode> createNode,
            WorkspaceMetadataLocation.ModuleLocation moduleLocation)
        {
            var nodes = parents.TryGetValue(moduleLocation.Id, out var children)
                ? children
                : FSharpList<WorkspaceMetadataLocation.LocationNode>.Empty;
            return ListModule.Reverse(nodes).Select(createNode).ToArray();
        }

        /// <summary>
        /// Turns a stored endpoint into the model's EndPointInfo, where a port of None means the
        /// default port. A port of 0 and a port equal to defaultPort both become None. Example with
        /// defaultPort 7048: Port 0 or 7048 gives None, while Port 8080 gives Some 8080. A missing
        /// element gives no SSL and None.
        /// </summary>
        internal static EndPointInfo ToEndPointInfo(SerEndPointInfo serviceData, ushort defaultPort)
        {
            if (serviceData == null)
                return new EndPointInfo(false, FSharpValueOption<ushort>.ValueNone);

            var useSsl = serviceData.UseSsl;
            var port = serviceData.Port == 0 || serviceData.Port == defaultPort
                ? FSharpValueOption<ushort>.ValueNone
                : FSharpValueOption<ushort>.NewValueSome(serviceData.Port);

            return new EndPointInfo(useSsl, port);
        }

        /// <summary>
        /// Maps a stored workspace type string to a source reference. Any string not matched
        /// returns null, which is F# None. For Service, the service info comes from alFolderConfig
        /// when both it and its ServiceInfo are Some; otherwise it comes from the parsed default
        /// serialized service info.
        /// </summary>
        internal static FSharpOption<WorkspaceSourceRef> TryCreateSourceRef(
            FilePath path,
            FSharpOption<AlFolderConfig> alFolderConfig,
            string wsType)
        {
            switch (wsType)
            {
                case "Directory":
                    return FSharpOption<WorkspaceSourceRef>.Some(WorkspaceSourceRef.NewDirectory(path));
                case "Service":
                {
                    // A null FSharpOption is None, so configured is null when either option level
                    // is empty.
                    var configured = alFolderConfig != null ? alFolderConfig.Value.ServiceInfo : null;
                    var defaultServiceInfo = SerServiceInfo.Default.AsServiceInfo();
                    var serviceInfo = configured != null ? configured.Value : defaultServiceInfo;
                    return FSharpOption<WorkspaceSourceRef>.Some(WorkspaceSourceRef.NewService(path, serviceInfo));
                }
                case "CodeWorkspaceFile":
                    return FSharpOption<WorkspaceSourceRef>.Some(WorkspaceSourceRef.NewWorkspaceFile(path, Strictness.Relaxed));
                case "PackageFile":
                    return FSharpOption<WorkspaceSourceRef>.Some(WorkspaceSourceRef.NewSinglePackage(path));
                default:
                    return null;
            }
        }

        /// <summary>
        /// XML shape of one location node: type, name and id attributes, plus nested Node elements
        /// for children. Ordering uses Type, then Name, then Id, then the children, with strings
        /// compared ordinally. Equality and hashing use the same four members, with children
        /// compared structurally.
        /// </summary>
        public sealed class SerNode : IEquatable<SerNode>, IComparable<SerNode>, IComparable
        {
            [XmlAttribute("type")]
            public string Type { get; set; }

            [XmlAttribute("name")]
            public string Name { get; set; }

            [XmlAttribute("id")]
            public int Id { get; set; }

            [XmlElement("Node")]
            public SerNode[] ChildNodes { get; set; }

            public SerNode(string type, string name, int id, SerNode[] childNodes)
            {
                Type = type;
                Name = name;
                Id = id;
                ChildNodes = childNodes;
            }

            public SerNode()
            {
            }

            /// <summary>
            /// XmlSerializer calls ShouldSerializeName to decide whether to write the attribute, so
            /// an empty name is left out. On reading, a missing name stays null, and
            /// AsNavigationNode treats null as empty.
            /// </summary>
            public bool ShouldSerializeName() => Name.Length > 0;

            /// <summary>
            /// For nodes whose parsed type is a file, a Name that parses as an integer is also
            /// taken as the line number. Example: a file-type node named 120 yields key name 120
            /// with line number Some 120. A non-numeric name or a non-file type leaves the line
            /// number as None.
            /// </summary>
            public NavigationNode AsNavigationNode
            {
                get
                {
                    var lineNumber = FSharpValueOption<int>.ValueNone;
                    if (NavigationNodeType.Parse(Type).IsFile && int.TryParse(Name, out var line))
                        lineNumber = FSharpValueOption<int>.NewValueSome(line);

                    var nodeType = NavigationNodeType.Parse(Type);
                    var nodeName = Name == null ? string.Empty : Name;

                    return new NavigationNode(new NavigationNodeKey(nodeType, nodeName), lineNumber);
                }
            }

            /// <summary>
            /// Returns 1 against null, so null sorts first; otherwise the first member that differs
            /// decides.
            /// </summary>
            public int CompareTo(SerNode obj)
            {
                if (obj == null)
                    return 1;

                var result = string.CompareOrdinal(Type, obj.Type);
                if (result != 0)
                    return result;

                result = string.CompareOrdinal(Name, obj.Name);
                if (result != 0)
                    return result;

                result = Id.CompareTo(obj.Id);
                if (result != 0)
                    return result;

                // GenericComparison compares the child arrays structurally and uses each element's
                // IComparable, which recurses into this method.
                return LanguagePrimitives.GenericComparison(ChildNodes, obj.ChildNodes);
            }

            /// <summary>
            /// The object overload casts, so an argument that is not a SerNode throws
            /// InvalidCastException.
            /// </summary>
            public int CompareTo(object obj) => CompareTo((SerNode)obj);

            /// <summary>
            /// Equality uses the same members as CompareTo. GenericEqualityER compares the child
            /// arrays element by element instead of by reference.
            /// </summary>
            public bool Equals(SerNode obj) =>
                obj != null
                && string.Equals(Type, obj.Type)
                && string.Equals(Name, obj.Name)
                && Id == obj.Id
                && LanguagePrimitives.GenericEqualityER(ChildNodes, obj.ChildNodes);

            public override bool Equals(object obj) => obj is SerNode node && Equals(node);

            /// <summary>
            /// Hashes the same members as Equals and uses a structural hash of the children, so
            /// equal trees hash alike.
            /// </summary>
            public override int GetHashCode() =>
                HashCode.Combine(Type, Name, Id, LanguagePrimitives.GenericHash(ChildNodes));
        }

        /// <summary>
        /// XML Module element holding three things: the module's Guid, the in-memory id that nodes
        /// are created under, and Object children for the module's top-level nodes. Ordering uses
        /// ModuleId, then Id, then the objects structurally.
        /// </summary>
        [XmlType(TypeName = "Module")]
        public sealed class SerModule : IEquatable<SerModule>, IComparable<SerModule>, IComparable
        {
            [XmlAttribute("moduleId")]
            public Guid ModuleId { get; set; }

            [XmlAttribute("id")]
            public int Id { get; set; }

            [XmlElement("Object")]
            public SerNode[] Objects { get; set; }

            public SerModule(Guid moduleId, int id, SerNode[] objects)
            {
                ModuleId = moduleId;
                Id = id;
                Objects = objects;
            }

            public SerModule()
            {
            }

            public int CompareTo(SerModule obj)
            {
                if (obj == null)
                    return 1;

                var result = ModuleId.CompareTo(obj.ModuleId);
                if (result != 0)
                    return result;

                result = Id.CompareTo(obj.Id);
                if (result != 0)
                    return result;

                return LanguagePrimitives.GenericComparison(Objects, obj.Objects);
            }

            public int CompareTo(object obj) => CompareTo((SerModule)obj);

            public bool Equals(SerModule obj) =>
                obj != null
                && ModuleId == obj.ModuleId
                && Id == obj.Id
                && LanguagePrimitives.GenericEqualityER(Objects, obj.Objects);

            public override bool Equals(object obj) => obj is SerModule module && Equals(module);

            public override int GetHashCode() =>
                HashCode.Combine(ModuleId, Id, LanguagePrimitives.GenericHash(Objects));
        }

        /// <summary>
        /// Stores a bookmark only as the id of its location node. AsSession translates that id
        /// through the id mapping and drops the bookmark when no loaded node carried that id.
        /// </summary>
        [XmlType(TypeName = "Bookmark")]
        public sealed class SerBookmark : IEquatable<SerBookmark>, IComparable<SerBookmark>, IComparable
        {
            [XmlAttribute("locationId")]
            public int LocationId { get; set; }

            public SerBookmark(int locationId)
            {
                LocationId = locationId;
            }

            public SerBookmark()
            {
            }

            public int CompareTo(SerBookmark obj) => obj == null ? 1 : LocationId.CompareTo(obj.LocationId);

            public int CompareTo(object obj) => CompareTo((SerBookmark)obj);

            public bool Equals(SerBookmark obj) => obj != null && LocationId == obj.LocationId;

            public override bool Equals(object obj) => obj is SerBookmark bookmark && Equals(bookmark);

            public override int GetHashCode() => LocationId.GetHashCode();
        }

        /// <summary>
        /// One level of the object index view, with all fields as attributes: level name, enabled
        /// flag, sort key and descending flag. Ordering uses Level, IsEnabled, Sort, then
        /// Descending, with false before true for the booleans.
        /// </summary>
        [XmlType(TypeName = "ObjectIndexLevel")]
        public sealed class SerObjectIndexLevel : IEquatable<SerObjectIndexLevel>, IComparable<SerObjectIndexLevel>, IComparable
        {
            [XmlAttribute("level")]
            public string Level { get; set; }

            [XmlAttribute("enabled")]
            public bool IsEnabled { get; set; }

            [XmlAttribute("sort")]
            public string Sort { get; set; }

            [XmlAttribute("descending")]
            public bool Descending { get; set; }

            public SerObjectIndexLevel(string level, bool isEnabled, string sort, bool descending)
            {
                Level = level;
                IsEnabled = isEnabled;
                Sort = sort;
                Descending = descending;
            }

            public SerObjectIndexLevel()
            {
            }

            public int CompareTo(SerObjectIndexLevel obj)
            {
                if (obj == null)
                    return 1;

                var result = string.CompareOrdinal(Level, obj.Level);
                if (result != 0)
                    return result;

                result = IsEnabled.CompareTo(obj.IsEnabled);
                if (result != 0)
                    return result;

                result = string.CompareOrdinal(Sort, obj.Sort);
                if (result != 0)
                    return result;

                return Descending.CompareTo(obj.Descending);
            }

            public int CompareTo(object obj) => CompareTo((SerObjectIndexLevel)obj);

            public bool Equals(SerObjectIndexLevel obj) =>
                obj != null
                && string.Equals(Level, obj.Level)
                && IsEnabled == obj.IsEnabled
                && string.Equals(Sort, obj.Sort)
                && Descending == obj.Descending;

            public override bool Equals(object obj) => obj is SerObjectIndexLevel level && Equals(level);

            public override int GetHashCode() => HashCode.Combine(Level, IsEnabled, Sort, Descending);
        }

        [XmlType(TypeName = "ObjectIndex")]
        public sealed partial class SerObjectIndexView : IEquatable<SerObjectIndexView>, IComparable<SerObjectIndexView>, IComparable
        {
            /// <summary>
            /// Levels, HiddenColumns and ShownColumns each serialize as a wrapper element with one
            /// child per entry, for example Levels containing Level elements.
            /// </summary>
            [XmlArray("Levels")]
            [XmlArrayItem("Level")]
            public SerObjectIndexLevel[] Levels { get; set; }

            [XmlArray("HiddenColumns")]
            [XmlArrayItem("Column")]
            public string[] HiddenColumns { get; set; }

            [XmlArray("ShownColumns")]
            [XmlArrayItem("Column")]
            public string[] ShownColumns { get; set; }

            public SerObjectIndexView(SerObjectIndexLevel[] levels, string[] hiddenColumns, string[] shownColumns)
            {
                Levels = levels;
                HiddenColumns = hiddenColumns;
                ShownColumns = shownColumns;
            }

            public SerObjectIndexView()
            {
            }

            /// <summary>
            /// Compares Levels, then HiddenColumns, then ShownColumns, each array structurally.
            /// </summary>
            public int CompareTo(SerObjectIndexView obj)
            {
                if (obj == null)
                    return 1;

                var result = LanguagePrimitives.GenericComparison(Levels, obj.Levels);
                if (result != 0)
                    return result;

                result = LanguagePrimitives.GenericComparison(HiddenColumns, obj.HiddenColumns);
                if (result != 0)
                    return result;

                return LanguagePrimitives.GenericComparison(ShownColumns, obj.ShownColumns);
            }

            public int CompareTo(object obj) => CompareTo((SerObjectIndexView)obj);

            public bool Equals(SerObjectIndexView obj) =>
                obj != null
                && LanguagePrimitives.GenericEqualityER(Levels, obj.Levels)
                && LanguagePrimitives.GenericEqualityER(HiddenColumns, obj.HiddenColumns)
                && LanguagePrimitives.GenericEqualityER(ShownColumns, obj.ShownColumns);

            public override bool Equals(object obj) => obj is SerObjectIndexView view && Equals(view);

            public override int GetHashCode() =>
                HashCode.Combine(
                    LanguagePrimitives.GenericHash(Levels),
                    LanguagePrimitives.GenericHash(HiddenColumns),
                    LanguagePrimitives.GenericHash(ShownColumns));
        }

        [XmlRoot("Session")]
        public sealed partial class SerSession : IEquatable<SerSession>, IComparable<SerSession>, IComparable
        {
            /// <summary>
            /// Name is written as an attribute on the Session root element of a session file.
            /// </summary>
            [XmlAttribute("name")]
            public string Name { get; set; }

            /// <summary>
            /// With no attribute mapping, RecentNavigation is written as a child element. It holds
            /// a location id from the file, which AsSession remaps.
            /// </summary>
            public int RecentNavigation { get; set; }

            [XmlArray("Bookmarks")]
            [XmlArrayItem("Bookmark")]
            public SerBookmark[] Bookmarks { get; set; }

            /// <summary>
            /// Modules are written inside a Locations wrapper, each as a Module element as set by
            /// SerModule's XmlType.
            /// </summary>
            [XmlArray("Locations")]
            public SerModule[] Modules { get; set; }

            /// <summary>
            /// Written as repeated ObjectIndex elements without a wrapper; AsSession applies only
            /// the first one.
            /// </summary>
            [XmlElement("ObjectIndex")]
            public SerObjectIndexView[] ObjectIndex { get; set; }

            public SerSession(string name, int recentNavigation, SerBookmark[] bookmarks, SerModule[] modules, SerObjectIndexView[] objectIndex)
            {
                Name = name;
                RecentNavigation = recentNavigation;
                Bookmarks = bookmarks;
                Modules = modules;
                ObjectIndex = objectIndex;
            }

            public SerSession()
            {
            }

            /// <summary>
            /// Zero and negative values are left out, so reading a file without the element leaves
            /// RecentNavigation at 0.
            /// </summary>
            public bool ShouldSerializeRecentNavigation() => RecentNavigation > 0;

            /// <summary>
            /// An empty module list leaves out the Locations element.
            /// </summary>
            public bool ShouldSerializeModules() => Modules.Length > 0;

            /// <summary>
            /// Empty session with an empty name and empty arrays rather than nulls.
            /// </summary>
            public static SerSession Default =>
                new SerSession("", 0, Array.Empty<SerBookmark>(), Array.Empty<SerModule>(), Array.Empty<SerObjectIndexView>());

            /// <summary>
            /// Rebuilds an in-memory session from the stored data into a fresh location tree.
            /// Modules and their nodes are recreated first, because bookmarks and RecentNavigation
            /// store file ids that only the resulting idMapping can translate. Example: module id 3
            /// becomes tree id 1 and node id 8 becomes 2, so a bookmark of 8 and a RecentNavigation
            /// of 8 both become 2. A bookmark of 9 with no mapping is dropped.
            /// </summary>
            public WorkspaceMetadata.Session AsSession(ILogger logger)
            {
                var workspaceLocations = new WorkspaceMetadataLocation.WorkspaceLocations(logger);
                var idMapping = new Dictionary<int, int>();

                if (Modules != null)
                {
                    foreach (var desModule in Modules)
                    {
                        // An exception while loading a module abandons the rest of that module but
                        // keeps what was already added, and the loop continues with the next
                        // module.
                        try
                        {
                            // Item1 reports whether the module was accepted. Only then is its id
                            // mapped and are its objects loaded under the module's tree id.
                            var result = workspaceLocations.locationTree.GetOrCreateModule(desModule.ModuleId);
                            if (result.Item1)
                            {
                                var m = result.Item2;
                                if (!idMapping.ContainsKey(desModule.Id))
                                    idMapping.Add(desModule.Id, m.Id);

                                if (desModule.Objects != null)
                                {
                                    foreach (var objNode in desModule.Objects)
                                        LoadNode(logger, workspaceLocations, idMapping, objNode, m.Id);
                                }
                            }
                            else
                            {
                                logger.Debug("{descriptor:l} Invalid or duplicate location module: {module}", "WorkspaceMetadata", desModule.ModuleId);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // A HashSet, so two stored bookmarks that map to the same location collapse into
                // one.
                var bookmarks = new HashSet<int>();
                foreach (var b in Bookmarks ?? Array.Empty<SerBookmark>())
                {
                    if (idMapping.TryGetValue(b.LocationId, out var locationId))
                        bookmarks.Add(locationId);
                }

                // A stored id with no mapping becomes 0. This includes the 0 left by an omitted
                // element, unless 0 was itself a mapped file id.
                var recentNavigation = idMapping.TryGetValue(RecentNavigation, out var recent) ? recent : 0;

                // The first argument is true here but false in the empty session that
                // TryAsWorkspace builds.
                var session = new WorkspaceMetadata.Session(true, workspaceLocations, logger, recentNavigation, bookmarks);

                // Only the first ObjectIndex element is applied, and any later ones are ignored.
                if (ObjectIndex != null && ObjectIndex.Length > 0)
                    session.SetObjectIndexView(ObjectIndex[0].AsState());

                return session;
            }

            /// <summary>
            /// Compares Name and RecentNavigation, then Bookmarks, Modules and ObjectIndex
            /// structurally, stopping at the first difference.
            /// </summary>
            public int CompareTo(SerSession obj)
            {
                if (obj == null)
                    return 1;

                var result = string.CompareOrdinal(Name, obj.Name);
                if (result != 0)
                    return result;

                result = RecentNavigation.CompareTo(obj.RecentNavigation);
                if (result != 0)
                    return result;

                result = LanguagePrimitives.GenericComparison(Bookmarks, obj.Bookmarks);
                if (result != 0)
                    return result;

                result = LanguagePrimitives.GenericComparison(Modules, obj.Modules);
                if (result != 0)
                    return result;

                return LanguagePrimitives.GenericComparison(ObjectIndex, obj.ObjectIndex);
            }

            public int CompareTo(object obj) => CompareTo((SerSession)obj);

            public bool Equals(SerSession obj) =>
                obj != null
                && string.Equals(Name, obj.Name)
                && RecentNavigation == obj.RecentNavigation
                && LanguagePrimitives.GenericEqualityER(Bookmarks, obj.Bookmarks)
                && LanguagePrimitives.GenericEqualityER(Modules, obj.Modules)
                && LanguagePrimitives.GenericEqualityER(ObjectIndex, obj.ObjectIndex);

            public override bool Equals(object obj) => obj is SerSession session && Equals(session);

            public override int GetHashCode() =>
                HashCode.Combine(
                    Name,
                    RecentNavigation,
                    LanguagePrimitives.GenericHash(Bookmarks),
                    LanguagePrimitives.GenericHash(Modules),
                    LanguagePrimitives.GenericHash(ObjectIndex));
        }

        /// <summary>
        /// Holds only the session's name as an attribute. SerWorkspace.Create fills it from the
        /// workspace's SessionName, the same name SaveWorkspaceSession uses for the session file.
        /// </summary>
        public sealed class SerWorkspaceSession : IEquatable<SerWorkspaceSession>, IComparable<SerWorkspaceSession>, IComparable
        {
            [XmlAttribute("name")]
            public string Name { get; set; }

            public SerWorkspaceSession(string name)
            {
                Name = name;
            }

            public SerWorkspaceSession()
            {
            }

            public int CompareTo(SerWorkspaceSession obj) => obj == null ? 1 : string.CompareOrdinal(Name, obj.Name);

            public int CompareTo(object obj) => CompareTo((SerWorkspaceSession)obj);

            public bool Equals(SerWorkspaceSession obj) => obj != null && string.Equals(Name, obj.Name);

            public override bool Equals(object obj) => obj is SerWorkspaceSession session && Equals(session);

            /// <summary>
            /// A null name hashes to 0, which matches Equals, where two null names are equal.
            /// </summary>
            public override int GetHashCode() => Name == null ? 0 : Name.GetHashCode();
        }

        /// <summary>
        /// Serialized endpoint made of an SSL flag and a port, where port 0 means no explicit port,
        /// as Create and ToEndPointInfo both treat it.
        /// </summary>
        public sealed class SerEndPointInfo : IEquatable<SerEndPointInfo>, IComparable<SerEndPointInfo>, IComparable
        {
            [XmlAttribute("useSsl")]
            public bool UseSsl { get; set; }

            [XmlAttribute("port")]
            public ushort Port { get; set; }

            public SerEndPointInfo(bool useSsl, ushort port)
            {
                UseSsl = useSsl;
                Port = port;
            }

            public SerEndPointInfo()
            {
            }

            /// <summary>
            /// UseSsl is written only when true and Port only when nonzero, so the default endpoint
            /// serializes with no attributes and reads back as false and 0.
            /// </summary>
            public bool ShouldSerializeUseSsl() => UseSsl;

            public bool ShouldSerializePort() => Port != 0;

            public static SerEndPointInfo Default => new SerEndPointInfo(false, 0);

            /// <summary>
            /// A port of None becomes 0, which ShouldSerializePort then leaves out. ToEndPointInfo
            /// reverses this by mapping 0 back to None.
            /// </summary>
            public static SerEndPointInfo Create(EndPointInfo portInfo)
            {
                var useSsl = portInfo.UseSsl;
                var port = portInfo.Port.IsSome ? portInfo.Port.Value : (ushort)0;

                return new SerEndPointInfo(useSsl, port);
            }

            public int CompareTo(SerEndPointInfo obj)
            {
                if (obj == null)
                    return 1;

                var result = UseSsl.CompareTo(obj.UseSsl);
                if (result != 0)
                    return result;

                return ((int)Port).CompareTo(obj.Port);
            }

            public int CompareTo(object obj) => CompareTo((SerEndPointInfo)obj);

            public bool Equals(SerEndPointInfo obj) => obj != null && UseSsl == obj.UseSsl && Port == obj.Port;

            public override bool Equals(object obj) => obj is SerEndPointInfo endPoint && Equals(endPoint);

            public override int GetHashCode() => HashCode.Combine(UseSsl, Port);
        }

        /// <summary>
        /// Credential identifier with its kind in a type attribute and the account string as the
        /// element text.
        /// </summary>
        public sealed class SerIdentifier : IEquatable<SerIdentifier>, IComparable<SerIdentifier>, IComparable
        {
            [XmlAttribute("type")]
            public string Type { get; set; }

            [XmlText]
            public string Id { get; set; }

            public SerIdentifier(string type, string id)
            {
                Type = type;
                Id = id;
            }

            public SerIdentifier()
            {
            }

            /// <summary>
            /// A null or empty id is not written, so the Windows case, which is created with an
            /// empty id, serializes with the type only.
            /// </summary>
            public bool ShouldSerializeId() => !string.IsNullOrEmpty(Id);

            /// <summary>
            /// Null input, or any type other than Basic and EntraId (Windows included), yields the
            /// Windows identifier. For the other two types, a null Id becomes an empty string.
            /// Example: type Basic with text u1 gives NewBasic(u1).
            /// </summary>
            public static CredentialIdentifier Deserialize(SerIdentifier serIdentifier)
            {
                if (serIdentifier == null)
                    return CredentialIdentifier.Windows;

                var id = serIdentifier.Id == null ? string.Empty : serIdentifier.Id;

                switch (serIdentifier.Type)
                {
                    case "Basic":
                        return CredentialIdentifier.NewBasic(id);
                    case "EntraId":
                        return CredentialIdentifier.NewEntraId(id);
                    default:
                        return CredentialIdentifier.Windows;
                }
            }

            /// <summary>
            /// Reverses Deserialize: Basic and EntraId keep their account string, and every other
            /// identifier is written as Windows with an empty id.
            /// </summary>
            public static SerIdentifier Create(CredentialIdentifier identifier)
            {
                switch (identifier)
                {
                    case CredentialIdentifier.Basic b:
                        return new SerIdentifier("Basic", b.Item);
                    case CredentialIdentifier.EntraId e:
                        return new SerIdentifier("EntraId", e.accountId);
                    default:
                        return new SerIdentifier("Windows", "");
                }
            }

            public int CompareTo(SerIdentifier obj)
            {
                if (obj == null)
                    return 1;

                var result = string.CompareOrdinal(Type, obj.Type);
                if (result != 0)
                    return result;

                return string.CompareOrdinal(Id, obj.Id);
            }

            public int CompareTo(object obj) => CompareTo((SerIdentifier)obj);

            public bool Equals(SerIdentifier obj) =>
                obj != null && string.Equals(Type, obj.Type) && string.Equals(Id, obj.Id);

            public override bool Equals(object obj) => obj is SerIdentifier identifier && Equals(identifier);

            public override int GetHashCode() => HashCode.Combine(Type, Id);
        }

        /// <summary>
        /// Serialized service connection settings, with type and download method as attributes and
        /// the URL, identifier, application service and two endpoints as elements. AsServiceInfo
        /// parses it into the model ServiceInfo, and Create builds it from a workspace.
        /// </summary>
        public sealed class SerServiceInfo : IEquatable<SerServiceInfo>, IComparable<SerServiceInfo>, IComparable
        {
            [XmlAttribute("type")]
            public string Type { get; set; }

            [XmlAttribute("downloadMethod")]
            public string DownloadMethod { get; set; }

            [XmlElement("ApplicationUrl")]
            public string ApplicationUrl { get; set; }

            [XmlElement("Identifier")]
            public SerIdentifier Identifier { get; set; }

            [XmlElement("ApplicationService")]
            public string ApplicationService { get; set; }

            [XmlElement("ODataServices")]
            public SerEndPointInfo ODataServices { get; set; }

            [XmlElement("DeveloperServices")]
            public SerEndPointInfo DeveloperServices { get; set; }

            public SerServiceInfo(
                string type,
                string downloadMethod,
                string applicationUrl,
                SerIdentifier identifier,
                string applicationService,
                SerEndPointInfo oDataServices,
                SerEndPointInfo developerServices)
            {
                Type = type;
                DownloadMethod = downloadMethod;
                ApplicationUrl = applicationUrl;
                Identifier = identifier;
                ApplicationService = applicationService;
                ODataServices = oDataServices;
                DeveloperServices = developerServices;
            }

            public SerServiceInfo()
            {
            }

            /// <summary>
            /// The value Prism is left out, and TryAsWorkspace maps a missing download method back
            /// to DownloadMethod.Prism.
            /// </summary>
            public bool ShouldSerializeDownloadMethod() => !string.Equals(DownloadMethod, "Prism");

            /// <summary>
            /// Identifier is never written, so a file read back has no Identifier, and
            /// SerIdentifier.Deserialize turns the null into Windows.
            /// </summary>
            public bool ShouldSerializeIdentifier() => false;

            /// <summary>
            /// Empty URLs are left out and read back as null, which lets the ?? chain in
            /// AsServiceInfo fall through to ApplicationService.
            /// </summary>
            public bool ShouldSerializeApplicationUrl() => !string.IsNullOrEmpty(ApplicationUrl);

            public bool ShouldSerializeApplicationService() => !string.IsNullOrEmpty(ApplicationService);

            /// <summary>
            /// Default endpoints (no SSL, port 0) are left out. On read, a missing element is null,
            /// and ToEndPointInfo maps null to no SSL and None.
            /// </summary>
            public bool ShouldSerializeODataServices() => !ODataServices.Equals(new SerEndPointInfo(false, 0));

            public bool ShouldSerializeDeveloperServices() => !DeveloperServices.Equals(new SerEndPointInfo(false, 0));

            /// <summary>
            /// On-premises defaults: the Prism download method, empty URLs, a Windows identifier
            /// and default endpoints. TryCreateSourceRef uses its parsed form for service
            /// workspaces that have no configured service info, and ShouldSerializeServiceInfo
            /// compares against it.
            /// </summary>
            public static SerServiceInfo Default =>
                new SerServiceInfo(
                    "OnPrem",
                    "Prism",
                    string.Empty,
                    SerIdentifier.Create(CredentialIdentifier.Windows),
                    string.Empty,
                    SerEndPointInfo.Default,
                    SerEndPointInfo.Default);

            /// <summary>
            /// Parses ApplicationUrl into a ServiceInfo, or ApplicationService when ApplicationUrl
            /// is null. It then replaces the identifier and endpoint parts with the stored ones.
            /// Whether Type equals CosmoAlpaca is passed to TryParse as a flag. When parsing fails,
            /// the on-premises default is used. Only the first tuple item is kept, so the
            /// fallback's empty basic credentials are discarded.
            /// </summary>
            public ServiceInfo AsServiceInfo()
            {
                var appUrl = ApplicationUrl ?? ApplicationService ?? string.Empty;

                var parsed = ServiceInfo.TryParse(appUrl, string.Equals(Type, "CosmoAlpaca"));
                var fallback = Tuple.Create(
                    ServiceInfo.NewOnPrem(OnPremServiceInfo.Default),
                    Credentials.NewBasicCredentials(new BasicCredentials("", "")));
                var serviceInfo = (parsed.IsSome ? parsed.Value : fallback).Item1;

                var identifier = SerIdentifier.Deserialize(Identifier);

                if (serviceInfo is ServiceInfo.OnPrem onPrem)
                {
                    var osi = onPrem.Item;
                    // Basic identifiers get basic authentication, and all other identifiers get
                    // Windows authentication.
                    var auth = identifier is CredentialIdentifier.Basic ? AuthType.Basic : AuthType.Windows;

                    // Host, instance, tenant and application service come from the parsed URL. The
                    // identifier and endpoints come from the stored elements, with 7048 and 7049
                    // passed as the default ports for the OData and developer endpoints.
                    return ServiceInfo.NewOnPrem(
                        new OnPremServiceInfo(
                            osi.HostName,
                            osi.Instance,
                            osi.Tenant,
                            identifier,
                            auth,
                            osi.ApplicationService,
                            ToEndPointInfo(ODataServices, 7048),
                            ToEndPointInfo(DeveloperServices, 7049)));
                }

                if (serviceInfo is ServiceInfo.Cloud cloud)
                {
                    var csi = cloud.Item;
                    // Only an EntraId identifier changes the parsed cloud info, replacing its
                    // account with the stored one. Other identifiers leave the parsed value
                    // unchanged.
                    var cloudServiceInfo = identifier is CredentialIdentifier.EntraId azure
                        ? new CloudServiceInfo(csi.Environment, csi.Tenant, azure.accountId)
                        : csi;

                    return ServiceInfo.NewCloud(cloudServiceInfo);
                }

                // Every parsed value that is neither OnPrem nor Cloud reaches this cast. It keeps
                // the parsed host, container and tenant and uses the stored identifier.
                var cosmo = ((ServiceInfo.CosmoAlpaca)serviceInfo).Item;
                return ServiceInfo.NewCosmoAlpaca(new CosmoAlpacaServiceInfo(cosmo.HostName, cosmo.Container, cosmo.Tenant, identifier));
            }

            /// <summary>
            /// Starts from Default with the workspace's download method, adds endpoints for
            /// on-premises info, then places the service URL. With no configured service info, the
            /// result differs from Default only in download method. The URL goes to
            /// ApplicationService for service-sourced workspaces and to ApplicationUrl otherwise,
            /// so exactly one of them is set and AsServiceInfo finds it. Identifier keeps the
            /// default's Windows value.
            /// </summary>
            public static SerServiceInfo Create(WorkspaceMetadata.Workspace workspace)
            {
                var defaultSI = Default;

                // Always use the same encoded type as Prism, as that is the front-end with which users interact.
                var si = new SerServiceInfo(
                    defaultSI.Type,
                    workspace.AlFolderConfig.DownloadMethod.ToString(),
                    defaultSI.ApplicationUrl,
                    defaultSI.Identifier,
                    defaultSI.ApplicationService,
                    defaultSI.ODataServices,
                    defaultSI.DeveloperServices);

                var configured = workspace.AlFolderConfig.ServiceInfo;
                if (configured == null)
                    return si;

                var serviceInfo = configured.Value;

                // Only on-premises info carries endpoints; other kinds keep the default endpoints,
                // which are left out when written.
                if (serviceInfo is ServiceInfo.OnPrem onPrem)
                {
                    var os = onPrem.Item;
                    si = new SerServiceInfo(
                        si.Type,
                        si.DownloadMethod,
                        si.ApplicationUrl,
                        si.Identifier,
                        si.ApplicationService,
                        SerEndPointInfo.Create(os.ODataServices),
                        SerEndPointInfo.Create(os.DeveloperServices));
                }

                if (workspace.Source.IsService)
                    return new SerServiceInfo(si.Type, si.DownloadMethod, si.ApplicationUrl, si.Identifier, serviceInfo.ApplicationUrl.AbsoluteUri, si.ODataServices, si.DeveloperServices);

                return new SerServiceInfo(si.Type, si.DownloadMethod, serviceInfo.ApplicationUrl.AbsoluteUri, si.Identifier, si.ApplicationService, si.ODataServices, si.DeveloperServices);
            }

            /// <summary>
            /// Orders by Type, DownloadMethod, ApplicationUrl, Identifier and ApplicationService,
            /// then the two endpoints, delegating to the nested CompareTo methods.
            /// </summary>
            public int CompareTo(SerServiceInfo obj)
            {
                if (obj == null)
                    return 1;

                var result = string.CompareOrdinal(Type, obj.Type);
                if (result != 0)
                    return result;

                result = string.CompareOrdinal(DownloadMethod, obj.DownloadMethod);
                if (result != 0)
                    return result;

                result = string.CompareOrdinal(ApplicationUrl, obj.ApplicationUrl);
                if (result != 0)
                    return result;

                result = Identifier.CompareTo(obj.Identifier);
                if (result != 0)
                    return result;

                result = string.CompareOrdinal(ApplicationService, obj.ApplicationService);
                if (result != 0)
                    return result;

                result = ODataServices.CompareTo(obj.ODataServices);
                if (result != 0)
                    return result;

                return DeveloperServices.CompareTo(obj.DeveloperServices);
            }

            public int CompareTo(object obj) => CompareTo((SerServiceInfo)obj);

            public bool Equals(SerServiceInfo obj) =>
                obj != null
                && string.Equals(Type, obj.Type)
                && string.Equals(DownloadMethod, obj.DownloadMethod)
                && string.Equals(ApplicationUrl, obj.ApplicationUrl)
                && Identifier.Equals(obj.Identifier)
                && string.Equals(ApplicationService, obj.ApplicationService)
                && ODataServices.Equals(obj.ODataServices)
                && DeveloperServices.Equals(obj.DeveloperServices);

            public override bool Equals(object obj) => obj is SerServiceInfo serviceInfo && Equals(serviceInfo);

            public override int GetHashCode() =>
                HashCode.Combine(Type, DownloadMethod, ApplicationUrl, Identifier, ApplicationService, ODataServices, DeveloperServices);
        }

        /// <summary>
        /// One Workspace element with a type attribute and child elements for path, last-opened
        /// time, recent flag, session name and service info. Only Type is mapped to an attribute,
        /// so every other property is written as an element.
        /// </summary>
        public sealed class SerWorkspace : IEquatable<SerWorkspace>, IComparable<SerWorkspace>, IComparable
        {
            [XmlAttribute("type")]
            public string Type { get; set; }

            public string Path { get; set; }

            public DateTime LastOpened { get; set; }

            public bool ShowInRecent { get; set; }

            public SerWorkspaceSession Session { get; set; }

            public SerServiceInfo ServiceInfo { get; set; }

            public SerWorkspace(string type, string path, DateTime lastOpened, bool showInRecent, SerWorkspaceSession session, SerServiceInfo serviceInfo)
            {
                Type = type;
                Path = path;
                LastOpened = lastOpened;
                ShowInRecent = showInRecent;
                Session = session;
                ServiceInfo = serviceInfo;
            }

            public SerWorkspace()
            {
            }

            /// <summary>
            /// ShowInRecent is written only when true, so a missing element reads back as false.
            /// </summary>
            public bool ShouldSerializeShowInRecent() => ShowInRecent;

            /// <summary>
            /// Service info equal to the default is left out. TryAsWorkspace then sees a null
            /// ServiceInfo and uses a Prism configuration without service info.
            /// </summary>
            public bool ShouldSerializeServiceInfo() => !ServiceInfo.Equals(SerServiceInfo.Default);

            /// <summary>
            /// Rebuilds a workspace entry from its stored form. When no source reference can be
            /// derived, it logs at debug level and returns null, which is F# None. The attached
            /// session is a new empty one with false as its first argument, no locations and no
            /// bookmarks. Session data is written separately by SaveWorkspaceSession.
            /// </summary>
            public FSharpOption<WorkspaceMetadata.Workspace> TryAsWorkspace(ILogger logger)
            {
                var path = FilePath.New(Path == null ? "" : Path);

                FSharpOption<AlFolderConfig> alFolderConfig = null;
                if (ServiceInfo != null)
                {
                    var si = ServiceInfo;
                    // TryParse yields an option, which is null when the string is not recognized.
                    // Both a missing method and an unrecognized one fall back to Prism.
                    var parsedMethod = si.DownloadMethod == null ? null : DownloadMethod.TryParse(si.DownloadMethod);
                    var downloadMethod = parsedMethod != null ? parsedMethod.Value : DownloadMethod.Prism;
                    alFolderConfig = FSharpOption<AlFolderConfig>.Some(
                        new AlFolderConfig(downloadMethod, FSharpOption<ServiceInfo>.Some(si.AsServiceInfo())));
                }

                FSharpOption<WorkspaceSourceRef> wsRef;
                // Without a stored type, the path decides. An Ok result is used directly. An Error
                // carrying a value has that value's string treated as the type name. An Error with
                // None becomes a directory.
                if (string.IsNullOrEmpty(Type))
                {
                    var fromPath = WorkspaceSourceRef.FromFilePath(path);
                    if (fromPath.IsOk)
                        wsRef = FSharpOption<WorkspaceSourceRef>.Some(fromPath.ResultValue);
                    else if (fromPath.ErrorValue != null)
                        wsRef = TryCreateSourceRef(path, alFolderConfig, fromPath.ErrorValue.Value.ToString());
                    else
                        wsRef = FSharpOption<WorkspaceSourceRef>.Some(WorkspaceSourceRef.NewDirectory(path));
                }
                else
                {
                    // A type string that TryCreateSourceRef does not recognize yields null, and
                    // the entry is dropped below.
                    wsRef = TryCreateSourceRef(path, alFolderConfig, Type);
                }

                if (wsRef != null)
                {
                    // Entries without stored service info get a Prism configuration whose service
                    // info is None (null).
                    var config = alFolderConfig != null
                        ? alFolderConfig.Value
                        : new AlFolderConfig(DownloadMethod.Prism, null);
                    var state = new WorkspaceMetadata.Session(
                        false, new WorkspaceMetadataLocation.WorkspaceLocations(logger), logger, 0, new HashSet<int>());

                    return FSharpOption<WorkspaceMetadata.Workspace>.Some(
                        new WorkspaceMetadata.Workspace(wsRef.Value, config, LastOpened, ShowInRecent, state));
                }

                logger.Debug("{descriptor:l} Failed to parse workspace type {type}", "WorkspaceMetadata", Type);
                return null;
            }

            /// <summary>
            /// Stores the source type's string form, the workspace path, last-opened time, recent
            /// flag, session name, and service info from SerServiceInfo.Create. On read, the type
            /// string goes through TryCreateSourceRef. Only its four matched strings load back; any
            /// other string drops the entry.
            /// </summary>
            public static SerWorkspace Create(WorkspaceMetadata.Workspace workspace)
            {
                var typ = workspace.Source.Type.ToString();
                var path = FilePath.FromOption(workspace.Source.WorkspacePath).Value;
                var serviceInfo = SerServiceInfo.Create(workspace);
                return new SerWorkspace(
                    typ,
                    path,
                    workspace.LastOpened,
                    workspace.ShowInRecent,
                    new SerWorkspaceSession(workspace.SessionName),
                    serviceInfo);
            }

            /// <summary>
            /// Orders by Type, Path, LastOpened, ShowInRecent, session name, then service info.
            /// </summary>
            public int CompareTo(SerWorkspace obj)
            {
                if (obj == null)
                    return 1;

                var result = string.CompareOrdinal(Type, obj.Type);
                if (result != 0)
                    return result;

                result = string.CompareOrdinal(Path, obj.Path);
                if (result != 0)
                    return result;

                result = DateTime.Compare(LastOpened, obj.LastOpened);
                if (result != 0)
                    return result;

                result = ShowInRecent.CompareTo(obj.ShowInRecent);
                if (result != 0)
                    return result;

                result = Session.CompareTo(obj.Session);
                if (result != 0)
                    return result;

                return ServiceInfo.CompareTo(obj.ServiceInfo);
            }

            public int CompareTo(object obj) => CompareTo((SerWorkspace)obj);

            public bool Equals(SerWorkspace obj) =>
                obj != null
                && string.Equals(Type, obj.Type)
                && string.Equals(Path, obj.Path)
                && DateTime.Equals(LastOpened, obj.LastOpened)
                && ShowInRecent == obj.ShowInRecent
                && Session.Equals(obj.Session)
                && ServiceInfo.Equals(obj.ServiceInfo);

            public override bool Equals(object obj) => obj is SerWorkspace workspace && Equals(workspace);

            public override int GetHashCode() =>
                HashCode.Combine(Type, Path, LastOpened, ShowInRecent, Session, ServiceInfo);
        }

        /// <summary>
        /// Root Workspaces element with a version attribute and one Workspace element per entry;
        /// SaveRoot writes version 3.
        /// </summary>
        [XmlRoot("Workspaces")]
        public sealed class SerRoot : IEquatable<SerRoot>, IComparable<SerRoot>, IComparable
        {
            [XmlAttribute("version")]
            public int Version { get; set; }

            [XmlElement("Workspace")]
            public SerWorkspace[] Workspaces { get; set; }

            public SerRoot(int version, SerWorkspace[] workspaces)
            {
                Version = version;
                Workspaces = workspaces;
            }

            public SerRoot()
            {
            }

            public int CompareTo(SerRoot obj)
            {
                if (obj == null)
                    return 1;

                var result = Version.CompareTo(obj.Version);
                if (result != 0)
                    return result;

                return LanguagePrimitives.GenericComparison(Workspaces, obj.Workspaces);
            }

            public int CompareTo(object obj) => CompareTo((SerRoot)obj);

            public bool Equals(SerRoot obj) =>
                obj != null
                && Version == obj.Version
                && LanguagePrimitives.GenericEqualityER(Workspaces, obj.Workspaces);

            public override bool Equals(object obj) => obj is SerRoot root && Equals(root);

            public override int GetHashCode() =>
                HashCode.Combine(Version, LanguagePrimitives.GenericHash(Workspaces));
        }

        public partial class XmlSerializer : WorkspaceMetadata.ISerializer
        {
            internal ILogger logger;
            internal IFileProvider fileProvider;
            internal WorkspaceSourceRefEqualityComparer pathComparer;

            /// <summary>
            /// Stores the logger and file provider that both save methods use.
            /// </summary>
            public XmlSerializer(ILogger logger, IFileProvider fileProvider)
            {
                this.logger = logger;
                this.fileProvider = fileProvider;
                pathComparer = new WorkspaceSourceRefEqualityComparer();
            }

            /// <summary>
            /// Serializes all workspaces into the workspaces.xml root at version 3 and returns
            /// whether it succeeded. Any exception, including one thrown while building a
            /// SerWorkspace, is logged as an error and returns false, so nothing propagates to the
            /// caller.
            /// </summary>
            bool WorkspaceMetadata.ISerializer.SaveRoot(IEnumerable<WorkspaceMetadata.Workspace> workspaces)
            {
                try
                {
                    // ToArray builds every SerWorkspace before anything is written, so a failure
                    // in Create for any one workspace aborts the whole save before serialize runs.
                    var serRoot = new SerRoot(3, workspaces.Select(workspace => SerWorkspace.Create(workspace)).ToArray());

                    serialize(fileProvider, "workspaces.xml", rootXmlSerializer, serRoot);
                    logger.Debug("{descriptor:l} Saved '{workspaceSessionsFile}'", "WorkspaceMetadata", "workspaces.xml");
                    return true;
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "{descriptor:l} Failed to save '{workspaceSessionsFile}'", "WorkspaceMetadata", "workspaces.xml");
                    return false;
                }
            }

            /// <summary>
            /// Writes one session to Sessions/&lt;session name&gt;.xml through the file provider,
            /// with the separator chosen by Path.Join. Example: session name main gives
            /// Sessions/main.xml. Errors are logged but not rethrown, and unlike SaveRoot there is
            /// no return value to report failure.
            /// </summary>
            void WorkspaceMetadata.ISerializer.SaveWorkspaceSession(WorkspaceMetadata.Workspace workspace)
            {
                // The file name is computed before the try block so that the error log can still
                // name the file.
                var workspaceSessionFileName = FileName.FromFileName(System.IO.Path.Join("Sessions", $"{workspace.SessionName}.xml"));
                try
                {
                    var serSession = SerSession.Create(workspace);

                    serialize(fileProvider, workspaceSessionFileName.Path.Value, sessionDataXmlSerializer, serSession);
                    logger.Debug("{descriptor:l} Saved session '{fileName}'", "WorkspaceMetadata", workspaceSessionFileName.Name);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "{descriptor:l} Failed to save session file '{fileName}'", "WorkspaceMetadata", workspaceSessionFileName.Name);
                }
            }
        }

        /// <summary>
        /// Types for the Version1 shape: a Sessions root with a version attribute and one Session
        /// element per workspace. Each Session holds only path, last-opened time and recent flag.
        /// version1XmlSerializer handles this shape.
        /// </summary>
        public static class Version1
        {
            public sealed class Session : IEquatable<Session>, IComparable<Session>, IComparable
            {
                public string Path { get; set; }

                public DateTime LastOpened { get; set; }

                public bool ShowInRecent { get; set; }

                public Session(string path, DateTime lastOpened, bool showInRecent)
                {
                    Path = path;
                    LastOpened = lastOpened;
                    ShowInRecent = showInRecent;
                }

                public Session()
                {
                }

                /// <summary>
                /// Orders by Path, then LastOpened, then ShowInRecent.
                /// </summary>
                public int CompareTo(Session obj)
                {
                    if (obj == null)
                        return 1;

                    var result = string.CompareOrdinal(Path, obj.Path);
                    if (result != 0)
                        return result;

                    result = DateTime.Compare(LastOpened, obj.LastOpened);
                    if (result != 0)
                        return result;

                    return ShowInRecent.CompareTo(obj.ShowInRecent);
                }

                public int CompareTo(object obj) => CompareTo((Session)obj);

                public bool Equals(Session obj) =>
                    obj != null
                    && string.Equals(Path, obj.Path)
                    && DateTime.Equals(LastOpened, obj.LastOpened)
                    && ShowInRecent == obj.ShowInRecent;

                public override bool Equals(object obj) => obj is Session session && Equals(session);

                public override int GetHashCode() => HashCode.Combine(Path, LastOpened, ShowInRecent);
            }

            public sealed class Sessions : IEquatable<Sessions>, IComparable<Sessions>, IComparable
            {
                [XmlAttribute("version")]
                public int Version { get; set; }

                /// <summary>
                /// Session elements appear directly under the root without a wrapper, as set by
                /// XmlElement on this property.
                /// </summary>
                [XmlElement("Session")]
                public Session[] Workspaces { get; set; }

                public Sessions(int version, Session[] workspaces)
                {
                    Version = version;
                    Workspaces = workspaces;
                }

                public Sessions()
                {
                }

                public int CompareTo(Sessions obj)
                {
                    if (obj == null)
                        return 1;

                    var result = Version.CompareTo(obj.Version);
                    if (result != 0)
                        return result;

                    return LanguagePrimitives.GenericComparison(Workspaces, obj.Workspaces);
                }

                public int CompareTo(object obj) => CompareTo((Sessions)obj);

                public bool Equals(Sessions obj) =>
                    obj != null
                    && Version == obj.Version
                    && LanguagePrimitives.GenericEqualityER(Workspaces, obj.Workspaces);

                public override bool Equals(object obj) => obj is Sessions sessions && Equals(sessions);

                public override int GetHashCode() =>
                    HashCode.Combine(Version, LanguagePrimitives.GenericHash(Workspaces));
            }
        }
    }
}
