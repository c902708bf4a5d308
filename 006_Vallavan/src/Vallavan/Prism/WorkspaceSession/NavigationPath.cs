/*
 * Describes a location in source code as a module id plus a chain of navigation nodes, and
 * converts between that form and the workspace's node paths, symbols and links. A path is built
 * either from an object symbol, which gives a single node, or from a link and a node path. In the
 * second case each syntax step that maps to a node contributes one, and a trailing node may be
 * added for the link's local key. When read back, the first node yields an object reference and
 * the last node yields the local link, which TryLink resolves against a symbol index. Equality and
 * ordering compare the module id first and then the node array, and ToString prints both as one
 * slash-separated string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.WorkspaceSession
{
    /// <summary>
    /// A navigation path to a point in the source code.
    /// </summary>
    /// <param name="ModuleId">The source module.</param>
    /// <param name="Nodes">The navigation nodes leading to the point.</param>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class NavigationPath : IEquatable<NavigationPath>, IStructuralEquatable, IComparable<NavigationPath>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Both fields are set only by the constructor within this type; the node array keeps the
        /// order in which the factories produced the nodes, with the node for the top step first.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Guid moduleId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ImmutableArray<NavigationNode> nodes;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Guid ModuleId
        {
            [DebuggerNonUserCode]
            get
            {
                return this.moduleId;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public ImmutableArray<NavigationNode> Nodes
        {
            [DebuggerNonUserCode]
            get
            {
                return this.nodes;
            }
        }

        /// <summary>
        /// Stores both values as given; with an empty node array, TryObjectReference and TryLink
        /// both return None.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(NavigationPath))]
        public NavigationPath(Guid moduleId, ImmutableArray<NavigationNode> nodes)
        {
            this.moduleId = moduleId;
            this.nodes = nodes;
        }

        /// <summary>
        /// Orders first by module Guid and then by the node arrays, with the supplied comparer used
        /// for both. A null argument returns 1, and an argument of another type makes the cast
        /// throw.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            NavigationPath other = (NavigationPath)obj;
            if (this != null)
            {
                if (other != null)
                {
                    int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(comp, this.moduleId, other.moduleId);
                    if (num < 0)
                        return num;
                    if (num > 0)
                        return num;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ImmutableArray<NavigationNode>>(comp, this.nodes, other.nodes);
                }
                else
                    return 1;
            }
            else
                return other != null ? -1 : 0;
        }

        public int CompareTo(object obj) => this.CompareTo((NavigationPath)obj);

        /// <summary>
        /// Uses the same ordering as the comparer overload, with the F# generic comparer for both
        /// the Guid and the node array.
        /// </summary>
        public int CompareTo(NavigationPath obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(LanguagePrimitives.GenericComparer, this.moduleId, obj.moduleId);
                    if (num < 0)
                        return num;
                    if (num > 0)
                        return num;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ImmutableArray<NavigationNode>>(LanguagePrimitives.GenericComparer, this.nodes, obj.nodes);
                }
                else
                    return 1;
            }
            else
                return obj != null ? -1 : 0;
        }

        /// <summary>
        /// Mixes in the node array first and the module id second; each step adds a fixed constant,
        /// the part's hash and the running hash shifted left by 6 and right by 2, and the supplied
        /// comparer hashes both parts.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            int hash = 0;
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<NavigationNode>>(comp, this.nodes) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, this.moduleId) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// True when the argument is non-null and the comparer finds both the module ids and the
        /// node arrays equal.
        /// </summary>
        public bool Equals(NavigationPath obj, IEqualityComparer comp)
        {
            return this != null ? obj != null && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, this.moduleId, obj.moduleId) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<NavigationNode>>(comp, this.nodes, obj.nodes) : obj == null;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            NavigationPath navigationPath = obj as NavigationPath;
            return navigationPath != null && this.Equals(navigationPath, comp);
        }

        /// <summary>
        /// Starts from the module Guid's text and appends "/" and each node's text in array order,
        /// so nodes A and B print as the Guid followed by /A/B; an empty array prints the Guid
        /// alone.
        /// </summary>
        public override string ToString() => SeqModule.Fold<NavigationNode, string>(FuncConvert.FromFunc<string, NavigationNode, string>((path, node) => path + "/" + node.ToString()), this.moduleId.ToString(), this.nodes);

        /// <summary>Creates a navigation path for an object symbol.</summary>
        /// <param name="index">An initialized workspace index.</param>
        /// <param name="objectSymbol">An object symbol.</param>
        /// <returns>A navigation path.</returns>
        public static NavigationPath OfObjectSymbol(WorkspaceSymbolIndex index, int objectSymbol)
        {
            // The only node takes the object's type and name from the index, with 0 as its third
            // argument; the module id is read from the index for the same symbol.
            NavigationNode navigationNode = NavigationNode.New(index.Object(objectSymbol).ObjectType, index.Name(objectSymbol), 0);
            Guid guid = index.ModuleId(objectSymbol);
            NavigationNode[] navigationNodeArray = new NavigationNode[1]
            {
        navigationNode
            };
            return new NavigationPath(guid, ImmutableArray.CreateRange<NavigationNode>(navigationNodeArray));
        }

        /// <summary>
        /// Creates a navigation path from a link and a node path.
        /// </summary>
        /// <param name="symbols">The symbol index.</param>
        /// <param name="link">A link.</param>
        /// <param name="nodePath">A node path.</param>
        /// <returns>A navigation path.</returns>
        public static FSharpValueOption<NavigationPath> Create(
          WorkspaceSymbolIndex symbols,
          Link link,
          NodePath nodePath)
        {
            // Turns the node path's descent into an array so that it can be read by head, by last
            // and by the mapping below; its first element decides whether a path can be built at
            // all.
            ImmutableArray<NodePath> immutableArray = ImmutableArray.CreateRange<NodePath>(nodePath.Descend);
            NodePath nodePath1 = Block.head<NodePath>(immutableArray);
            // Only a descent whose first step is a TopStep gives a result, and that step supplies
            // the module id; any other first step gives ValueNone.
            if (nodePath1 is NodePath.TopStep top)
            {
                Guid module = top.Item.ModuleId;
                // Maps each step to an optional node, and steps for which OfNodePath gives nothing
                // are dropped by the filter further down, so the path can have fewer nodes than
                // the node path has steps. The mapping is lazy and runs when the array is built.
                IEnumerable<FSharpValueOption<NavigationNode>> source = SeqModule.Map<NodePath, FSharpValueOption<NavigationNode>>(FuncConvert.FromFunc<NodePath, FSharpValueOption<NavigationNode>>(step => NavigationNode.OfNodePath(step)), immutableArray);
                FSharpOption<NodePath> tryLast = Block.tryLast<NodePath>(immutableArray);
                FSharpValueOption<NavigationNode> navigationNode1;
                if (tryLast != null)
                {
                    NodePath nodePath2 = tryLast.Value;
                    // The link's optional Key is the only source of a trailing node; with no key,
                    // nothing is appended.
                    FSharpValueOption<int> localKey = link.Key != null ? FSharpValueOption<int>.NewValueSome(link.Key.Value) : FSharpValueOption<int>.ValueNone;
                    // When the last step declares an identifier, that identifier's start index is
                    // checked against the key below.
                    FSharpOption<Syntax.Identifier> fsharpOption = nodePath2.TryDeclarationIdentifier;
                    FSharpOption<int> fsharpOption1;
                    if (fsharpOption == null)
                    {
                        fsharpOption1 = null;
                    }
                    else
                    {
                        Syntax.Identifier fsharpOptionValue = fsharpOption.Value;
                        Syntax.Position position = fsharpOptionValue.Position;
                        fsharpOption1 = FSharpOption<int>.Some(position.StartIndex);
                    }
                    FSharpOption<int> fsharpOption2 = fsharpOption1;
                    if (localKey.IsSome)
                    {
                        if (fsharpOption2 != null)
                        {
                            FSharpOption<int> startIndex2 = fsharpOption2;
                            int key = localKey.Item;
                            int startIndex1 = startIndex2.Value;
                            // A key equal to the declaration's start index adds nothing. For
                            // example, key 42 with a declaration starting at 42 gives no trailing
                            // node, while a declaration starting at 10 tries TryOfLocalKey(42).
                            navigationNode1 = key == startIndex1 ? FSharpValueOption<NavigationNode>.ValueNone : NavigationNode.TryOfLocalKey(key);
                        }
                        else
                        {
                            int key = localKey.Item;
                            // When the last step has no declaration identifier, the key is always
                            // tried as a local node.
                            navigationNode1 = NavigationNode.TryOfLocalKey(key);
                        }
                    }
                    else
                        navigationNode1 = FSharpValueOption<NavigationNode>.ValueNone;
                }
                else
                    navigationNode1 = FSharpValueOption<NavigationNode>.ValueNone;
                FSharpValueOption<NavigationNode> fsharpValueOption = navigationNode1;
                // Appends the optional trailing node after the mapped steps and keeps only present
                // values, so a trailing node, when there is one, is always the last node, which is
                // where TryLink reads its local link.
                ImmutableArray<NavigationNode> navigationNodes = ImmutableArray.CreateRange<NavigationNode>(SeqModule.Append<FSharpValueOption<NavigationNode>>(source, FSharpList<FSharpValueOption<NavigationNode>>.Cons(fsharpValueOption, FSharpList<FSharpValueOption<NavigationNode>>.Empty)).Where(option => option.IsSome).Select(option => option.Value));
                return FSharpValueOption<NavigationPath>.NewValueSome(new NavigationPath(module, navigationNodes));
            }
            else
                return FSharpValueOption<NavigationPath>.ValueNone;
        }

        /// <summary>
        /// Builds an object reference from the first node only, using its object type and its name
        /// as a one-part qualified name with a position of zeros. An empty path, or a first node
        /// without an object type, gives None.
        /// </summary>
        public FSharpOption<QualifiedObjectReference> TryObjectReference
        {
            get
            {
                FSharpOption<NavigationNode> fsharpOption = Block.tryHead<NavigationNode>(this.nodes);
                if (fsharpOption == null)
                    return null;
                NavigationNode navigationNode1 = fsharpOption.Value;
                FSharpValueOption<Syntax.ObjectType> tryObjectType = navigationNode1.TryObjectType;
                if (tryObjectType.IsSome)
                {
                    Syntax.ObjectType objType = tryObjectType.Item;
                    return FSharpOption<QualifiedObjectReference>.Some(new QualifiedObjectReference(this.moduleId, new Syntax.ObjectReference(objType, Syntax.Reference.NewNameReference(new Syntax.QualifiedName(ImmutableArray.Create<Syntax.Identifier>(new Syntax.Identifier(navigationNode1.Name, new Syntax.Position(0, 0, 0, 0))))))));
                }
                else
                    return null;
            }
        }

        /// <summary>The local link in this path.</summary>
        /// <param name="symbols">An initialized workspace symbol index.</param>
        public FSharpOption<Link> TryLink(WorkspaceSymbolIndex symbols)
        {
            NavigationPath navigationPath = this;
            FSharpOption<QualifiedObjectReference> tryObjectReference = navigationPath.TryObjectReference;
            if (tryObjectReference == null)
                return null;
            FSharpOption<QualifiedObjectReference> fsharpOption = tryObjectReference;
            QualifiedObjectReference objectReference = fsharpOption.Value;
            // Resolves the reference without context; if the index has no matching object symbol,
            // no link is returned.
            FSharpValueOption<int> symbol = symbols.TryContextFreeObjectSymbol(objectReference);
            if (symbol.IsSome)
            {
                // The last node is read only after the first node has produced a reference, so the
                // array has at least one element at this point.
                FSharpValueOption<Semantics.Link> localLink = Block.last<NavigationNode>(this.nodes).LocalLink;
                if (localLink.IsSome)
                {
                    Link link = localLink.Item;
                    // The node's local link is globalized against the object reference, so it
                    // points into that object from outside it.
                    return FSharpOption<Link>.Some(link.Globalize(objectReference, null, null, null));
                }
                else
                    return FSharpOption<Link>.Some(Link.NewExternalObjectLink(objectReference, FSharpValueOption<ObjectUsageMetadata>.ValueNone));
            }
            else
                return null;
        }

        /// <summary>
        /// Compares the module ids and then the node arrays with F# equality; a null argument gives
        /// false.
        /// </summary>
        public bool Equals(NavigationPath obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(this.moduleId, obj.moduleId))
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<NavigationNode>>(this.nodes, obj.nodes);
                    return false;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }

        /// <summary>
        /// An argument that is null or not a NavigationPath gives false.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            NavigationPath other = obj as NavigationPath;
            if (other != null)
                return this.Equals(other);
            return false;
        }
    }
}
