/*
 * Closures for the search palette that filter, fuzzy-score, rank and convert workspace objects,
 * members, completions, menu actions and recent-history links into SearchPaletteHit rows. Filters
 * return bool by combining a captured scope, name set or view filter with PaletteFilterModule
 * checks. Scorers run FuzzyScore.score and return Some (score, item), or null (F# None) so the
 * item drops out. Rank keys negate the score so an ascending sort puts the best match first, with
 * length or index breaking ties. Stateless closures share a static Instance, while the others hold
 * their query, filter or request in fields set by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism;

public static partial class AppWorkspaceDialogs
{
    internal sealed partial class ScoreActionMenuItem : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, string, string, global::System.Windows.Controls.MenuItem>, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::System.ValueTuple<int, int>, SearchPaletteHit>>>
    {
        /// <summary>
        /// Keeps the fuzzy query so every menu entry passed to Invoke is scored against the same
        /// text.
        /// </summary>
        internal ScoreActionMenuItem( FuzzyQuery fuzzy )
        {
            this.fuzzy= fuzzy;
        }

        /// <summary>
        /// Scores one menu action's label and, on a match, returns a sort key together with a hit
        /// that carries the original MenuItem and command header, so choosing the hit can run the
        /// existing menu command.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::System.ValueTuple<int, int>, SearchPaletteHit>> Invoke( global::System.Tuple<int, string, string, global::System.Windows.Controls.MenuItem> tupledArg )
        {
            int index= tupledArg.Item1;
            string label= tupledArg.Item2;
            string commandHeader= tupledArg.Item3;
            global::System.Windows.Controls.MenuItem originalItem= tupledArg.Item4;
            
            // FSharpValueOption Tag 1 is ValueSome, so the branch below runs only when the label
            // matched the query.
            global::Microsoft.FSharp.Core.FSharpValueOption<int> score= FuzzyScore.score(this.fuzzy, label);
            if (score.Tag == 1)
            {
                int fuzzyScore= score.Item;
                // The key (-score, index) sorts ascending with the best score first, and the menu
                // position breaks ties. For example, a score of 20 at index 5 gives (-20,5), which
                // sorts ahead of (-12,1), and (-12,1) sorts ahead of (-12,3), so equal scores keep
                // menu order.
                return
                    global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::System.ValueTuple<int, int>, SearchPaletteHit>>.Some(
                        new global::System.Tuple<global::System.ValueTuple<int, int>, SearchPaletteHit>(
                            new global::System.ValueTuple<int, int>( -( fuzzyScore ), index ), new SearchPaletteHit( label, "", "Actions", FuzzyScore.positions( this.fuzzy, label ), originalItem, commandHeader ) ));
            }
            // A null FSharpOption is F# None, so a label that fails to match produces no hit.
            return null;
        }

    }
    /// <summary>
    /// Two-argument closure that prepends an index to a (label, command header, MenuItem) triple,
    /// building the exact 4-tuple shape that ScoreActionMenuItem takes.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IndexActionMenuItem : OptimizedClosures.FSharpFunc<int, global::System.Tuple<string, string, global::System.Windows.Controls.MenuItem>, global::System.Tuple<int, string, string, global::System.Windows.Controls.MenuItem>>
    {
        public override global::System.Tuple<int, string, string, global::System.Windows.Controls.MenuItem> Invoke( int index, global::System.Tuple<string, string, global::System.Windows.Controls.MenuItem> tupledArg ) => new global::System.Tuple<int, string, string, global::System.Windows.Controls.MenuItem>( index, tupledArg.Item1, tupledArg.Item2, tupledArg.Item3 );

        /// <summary>
        /// The closure holds no state, so one shared instance serves every call.
        /// </summary>
        internal static readonly IndexActionMenuItem Instance= new IndexActionMenuItem();
    }
    /// <summary>
    /// Object predicate that checks whether the object type's text begins with the first query
    /// segment, ignoring case.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ObjectTypeStartsWithSegment( string[] segments ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteObject, bool>
    {
        public string[] segments= segments;

        /// <summary>
        /// Reads segments[0], so the array must hold at least one element or this throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override bool Invoke( PaletteObject item ) => item.ObjectType.ToString().StartsWith( this.segments[ 0 ], global::System.StringComparison.OrdinalIgnoreCase );

    }
    [global::System.Serializable]
    internal sealed class PaletteObjectPathHit : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, PaletteObject>, SearchPaletteHit>
    {
        /// <summary>
        /// Turns a (score, object) pair into a hit labelled "prism:" plus the object's path. The
        /// score is ignored here because ranking happens through PaletteObjectRankKey, and the hit
        /// gets no highlight positions and carries the path as its payload.
        /// </summary>
        public override SearchPaletteHit Invoke( global::System.Tuple<int, PaletteObject> tupledArg )
        {
            PaletteObject po= tupledArg.Item2;
            PrismPath path= po.Path;
            return
                new SearchPaletteHit(
                    "prism:" + path.ToString(), po.Reference.TypeName, po.ObjectType, global::System.Array.Empty<int>(), (object) po.Path, null );
        }

        internal static readonly PaletteObjectPathHit Instance= new PaletteObjectPathHit();
    }
    [global::System.Serializable]
    internal sealed class PaletteObjectRankKey : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, PaletteObject>, global::System.Tuple<int, int>>
    {
        /// <summary>
        /// The sort key (-score, name length) puts higher scores first, and among equal scores the
        /// shorter name wins. For example, score 30 on "Foo" gives (-30,3), which sorts ahead of
        /// (-30,6) for "FooBar".
        /// </summary>
        public override global::System.Tuple<int, int> Invoke( global::System.Tuple<int, PaletteObject> tupledArg )
        {
            PaletteObject po= tupledArg.Item2;
            int score= tupledArg.Item1;
            return new global::System.Tuple<int, int>( -score, po.Name.Length );
        }

        internal static readonly PaletteObjectRankKey Instance= new PaletteObjectRankKey();
    }
    [global::System.Serializable]
    internal sealed class ScorePaletteObjectName( FuzzyQuery fuzzy ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteObject, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<int, PaletteObject>>>
    {
        public FuzzyQuery fuzzy= fuzzy;

        /// <summary>
        /// Scores only the object's Name. On a match it keeps the score alongside the object for
        /// PaletteObjectRankKey and PaletteObjectPathHit.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<int, PaletteObject>> Invoke( PaletteObject item )
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<int> score= FuzzyScore.score( this.fuzzy, item.Name );
            return
                score.Tag == 1 /*Some*/
                    ? global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<int, PaletteObject>>.Some( new global::System.Tuple<int, PaletteObject>( score.Item, item ) )
                    : null;
        }

    }
    [global::System.Serializable]
    internal sealed class PaletteObjectNamedOrPathEnds( string[] segments, string named ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteObject, bool>
    {
        /// <summary>
        /// Must hold at least two elements, because Invoke reads segments[1].
        /// </summary>
        public string[] segments= segments;
        public string named= named;

        /// <summary>
        /// Accepts an object when its name equals `named` exactly (ignoring case), or when its
        /// "prism:" path text ends with "/" followed by the second segment. For example, with
        /// segments[1] "Main", a path whose text ends in "/Main" matches even if the name differs.
        /// </summary>
        public override bool Invoke( PaletteObject item )
        {
            return
                item.Name.Equals( this.named, global::System.StringComparison.OrdinalIgnoreCase ) || ( "prism:" + item.Path.ToString() )
                    .EndsWith( "/" + this.segments[ 1 ], global::System.StringComparison.OrdinalIgnoreCase );
        }

    }
    [global::System.Serializable]
    internal sealed class PaletteMemberPathHit : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, string, PaletteMember>, SearchPaletteHit>
    {
        /// <summary>
        /// Builds the member hit from the description that ScorePaletteMemberName already computed,
        /// so the path text is not rebuilt. The member's kind label and icon key fill the next two
        /// slots.
        /// </summary>
        public override SearchPaletteHit Invoke( global::System.Tuple<int, string, PaletteMember> tupledArg )
        {
            string description= tupledArg.Item2;
            PaletteMember pm = tupledArg.Item3;
            return
                new SearchPaletteHit(
                    description, pm.KindLabel, pm.IconKey, global::System.Array.Empty<int>(), (object) pm.Path, null );
        }

        internal static readonly PaletteMemberPathHit Instance= new PaletteMemberPathHit();
    }
    [global::System.Serializable]
    internal sealed class PaletteMemberRankKey : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, string, PaletteMember>, global::System.Tuple<int, int>>
    {
        /// <summary>
        /// The sort key (-score, description length) ranks better scores first and then shorter
        /// full paths, mirroring PaletteObjectRankKey.
        /// </summary>
        public override global::System.Tuple<int, int> Invoke( global::System.Tuple<int, string, PaletteMember> tupledArg )
        {
            string description= tupledArg.Item2;
            int score= tupledArg.Item1;
            return new global::System.Tuple<int, int>( -score, description.Length );
        }

        internal static readonly PaletteMemberRankKey Instance= new PaletteMemberRankKey();
    }
    [global::System.Serializable]
    internal sealed class ScorePaletteMemberName( FuzzyQuery fuzzy ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteMember, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<int, string, PaletteMember>>>
    {
        public FuzzyQuery fuzzy= fuzzy;

        public override global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<int, string, PaletteMember>> Invoke( PaletteMember item )
        {
            // The full path text is kept as the hit's description and ranking length, while only
            // its last part is scored.
            string description= "prism:" + item.Path.ToString();
            // Skips past the first '/' after the "prism:" prefix. With "prism:a/b/c", IndexOf
            // finds index 7, which gives "b/c". If there is no '/', IndexOf returns -1, and
            // Substring(0) keeps the whole text including the prefix.
            string afterType= description.Substring( description.IndexOf( '/', "prism:".Length ) + 1 );
            // Drops everything through the next '/', so "b/c" becomes "c". Without a '/', the
            // string stays unchanged.
            string memberSegment= afterType.Substring( afterType.IndexOf( '/' ) + 1 );

            // Only this trailing segment is matched, so query characters that appear only in the
            // earlier path parts cannot produce a match.
            global::Microsoft.FSharp.Core.FSharpValueOption<int> score= FuzzyScore.score( this.fuzzy, memberSegment );
            return
                score.Tag == 1 /*Some*/
                    ? global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<int, string, PaletteMember>>.Some( new global::System.Tuple<int, string, PaletteMember>( score.Item, description, item ) )
                    : null;
        }

    }
    [global::System.Serializable]
    internal sealed class MemberOfNamedObjects( global::System.Collections.Generic.HashSet<ObjectReference> objectsNamed ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteMember, bool>
    {
        /// <summary>
        /// Membership is decided by this HashSet's own comparer on ObjectReference.
        /// </summary>
        public global::System.Collections.Generic.HashSet<ObjectReference> objectsNamed= objectsNamed;

        /// <summary>
        /// Keeps a member only if its owning object's reference is in the captured set.
        /// </summary>
        public override bool Invoke( PaletteMember item ) => this.objectsNamed.Contains( item.Object.Reference );
    }
    [global::System.Serializable]
    internal sealed class PaletteCompletionHit : global::Microsoft.FSharp.Core.FSharpFunc<PaletteCompletion, SearchPaletteHit>
    {
        /// <summary>
        /// Turns a completion into a hit whose name is the token and whose payload is a
        /// SearchPaletteToken wrapping that token. NameWidth is set to the shared ValueColumn
        /// width, so completion rows line up in columns.
        /// </summary>
        public override SearchPaletteHit Invoke( PaletteCompletion value )
        {
            SearchPaletteHit sph = new SearchPaletteHit(
                value.Token, value.Description, "Properties", global::System.Array.Empty<int>(), new SearchPaletteToken( value.Token ), null );
            sph.NameWidth= AppWorkspaceDialogs.ValueColumn;
            return sph;
        }

        internal static readonly PaletteCompletionHit Instance= new PaletteCompletionHit();
    }
    [global::System.Serializable]
    internal sealed class GroupedPaletteCompletions : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, global::Microsoft.FSharp.Collections.FSharpList<PaletteCompletion>>, SearchPaletteGroup>
    {
        /// <summary>
        /// Converts one (group name, completions) pair into a palette group. ListModule.Map keeps
        /// the list order, so the hits appear in the same order as the completions.
        /// </summary>
        public override SearchPaletteGroup Invoke( global::System.Tuple<string, global::Microsoft.FSharp.Collections.FSharpList<PaletteCompletion>> tupledArg )
        {
            string group= tupledArg.Item1;
            global::Microsoft.FSharp.Collections.FSharpList<PaletteCompletion> items= tupledArg.Item2;
            global::System.Collections.Generic.List<SearchPaletteHit> hits=
                new global::System.Collections.Generic.List<SearchPaletteHit>(
                    global::Microsoft.FSharp.Collections.ListModule.Map( PaletteCompletionHit.Instance, items ) );
            return new SearchPaletteGroup( group, hits, false, 0 );
        }

        internal static readonly GroupedPaletteCompletions Instance= new GroupedPaletteCompletions();
    }
    [global::System.Serializable]
    internal sealed class PaletteCompletionGroupName : global::Microsoft.FSharp.Core.FSharpFunc<PaletteCompletion, string>
    {
        /// <summary>
        /// Key selector that returns the completion's Group, for grouping completions before
        /// GroupedPaletteCompletions builds the groups.
        /// </summary>
        public override string Invoke( PaletteCompletion _arg3 )
        {
            return _arg3.Group;
        }

        internal static readonly PaletteCompletionGroupName Instance= new PaletteCompletionGroupName();
    }
    [global::System.Serializable]
    internal sealed class HighlightedMemberHit( FSharpValueOption<FuzzyQuery> highlight ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteMemberHit, SearchPaletteHit>
    {
        /// <summary>
        /// An optional query, passed through to highlightIndices to decide which characters of the
        /// member name are marked.
        /// </summary>
        public FSharpValueOption<FuzzyQuery> highlight= highlight;

        /// <summary>
        /// Builds a member hit labelled with the member's kind, highlighting the member name
        /// against the optional query.
        /// </summary>
        public override SearchPaletteHit Invoke( PaletteMemberHit hit )
        {
            PaletteMember member= hit.Member;
            return AppWorkspaceDialogs.memberSearchHit( member, member.KindLabel, highlightIndices( highlight, member.Name ) );
        }

    }
    [global::System.Serializable]
    internal sealed class MemberOfCurrentObject( WorkspaceSymbolIndex symbols, PaletteFilter filter, ObjectReference currentId ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteMember, bool>
    {
        /// <summary>
        /// The symbol index is used to resolve a member's object reference to its id reference.
        /// </summary>
        public WorkspaceSymbolIndex symbols= symbols;
        public PaletteFilter filter= filter;
        public ObjectReference currentId= currentId;

        /// <summary>
        /// Accepts a member that belongs to the current object and also passes the palette filter.
        /// </summary>
        public override bool Invoke( PaletteMember item )
        {
            global::Microsoft.FSharp.Core.FSharpOption<ObjectReference> memIdOpt=
                    this.symbols.IdReference( item.Object.Reference );
            // IdReference returns null (None) when there is no mapping, so the member's own object
            // reference is compared instead.
            ObjectReference memId= memIdOpt != null ? memIdOpt.Value : item.Object.Reference;
            // GenericEqualityComparer compares the references structurally, and `&&` means the
            // filter is consulted only for members of the current object.
            return
                memId.Equals( this.currentId, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer ) &&
                PaletteFilterModule.acceptsMember( this.filter, item );
        }

    }
    [global::System.Serializable]
    internal sealed class PaletteRecentHit : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, string, HistoryLink>, SearchPaletteHit>
    {
        /// <summary>
        /// Converts a (match, description, history link) triple into a hit typed by the linked
        /// object's ObjectType. Its payload, SearchPaletteRecent, pairs the history entry's id with
        /// the object reference.
        /// </summary>
        public override SearchPaletteHit Invoke( global::System.Tuple<string, string, HistoryLink> tupledArg )
        {
            string match= tupledArg.Item1;
            string description= tupledArg.Item2;
            HistoryLink h = tupledArg.Item3;
            ObjectReference r = h.link.ObjectReference;
            return
                new SearchPaletteHit(
                    match, description, r.ObjectType, global::System.Array.Empty<int>(),
                    (object) new SearchPaletteRecent( (object) h.id, r ), null );
        }

        internal static readonly PaletteRecentHit Instance= new PaletteRecentHit();
    }
    [global::System.Serializable]
    internal sealed class PaletteObjectInViewFilter( ObjectFilterEvaluator viewFilter ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteObject, bool>
    {
        public ObjectFilterEvaluator viewFilter= viewFilter;

        /// <summary>
        /// An object without an Id is passed to the view filter with id 0, along with its name.
        /// </summary>
        public override bool Invoke( PaletteObject item ) => this.viewFilter.Accept( item.Id != null ? item.Id.Value : 0, item.Name );

    }
    [global::System.Serializable]
    internal sealed class PaletteObjectInScopeAndFilter( PaletteFilter filter, global::Microsoft.FSharp.Core.FSharpFunc<PaletteObject, bool> scope ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteObject, bool>
    {
        public PaletteFilter filter= filter;
        public global::Microsoft.FSharp.Core.FSharpFunc<PaletteObject, bool> scope= scope;

        /// <summary>
        /// The scope runs first, and because `&amp;&amp;` short-circuits, the palette filter is
        /// evaluated only for objects already inside the scope.
        /// </summary>
        public override bool Invoke( PaletteObject item )
        {
            return this.scope.Invoke( item ) && PaletteFilterModule.acceptsObject( this.filter, item );
        }

    }
    [global::System.Serializable]
    internal sealed class GroupedPaletteObjectHit( SearchPaletteRequest request, FSharpValueOption<FuzzyQuery> highlight ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteObjectHit, global::System.Tuple<string, SearchPaletteHit>>
    {
        /// <summary>
        /// The request decides which group each hit falls into, through typeGroup.
        /// </summary>
        public SearchPaletteRequest request= request;
        public FSharpValueOption<FuzzyQuery> highlight= highlight;

        /// <summary>
        /// Builds a fully populated object hit and pairs it with its group name. DetailNumber uses
        /// the invariant culture so the id text does not depend on the current culture, and it
        /// stays null when the object has no Id.
        /// </summary>
        public override global::System.Tuple<string, SearchPaletteHit> Invoke( PaletteObjectHit hit )
        {
            PaletteObject obj = hit.Object;
            string group= typeGroup( this.request, obj );
            SearchPaletteHit sph =
                new SearchPaletteHit( obj.Name, obj.Reference.TypeName, obj.ObjectType, highlightIndices( this.highlight, obj.Name ),
                                      (object) obj.Reference, null )
                {
                    DetailNumber = obj.Id != null ? obj.Id.Value.ToString( global::System.Globalization.CultureInfo.InvariantCulture ) : null
                };
            sph.Owner= ownerOf( obj );
            sph.Kind= obj.Reference.TypeName;
            // Combines the type name and the object name with a single space, for example "T Obj".
            sph.ObjectName= obj.Reference.TypeName + " " + obj.Name;
            sph.ObjectPath= obj.Path;
            // Pills are derived from the object's flags. The second argument is passed as false.
            sph.Pills= FlagPills.ofFlags( obj.Flags, false );
            return new global::System.Tuple<string, SearchPaletteHit>( group, sph );
        }
    }
    [global::System.Serializable]
    internal sealed class PaletteMemberInScopeAndFilter( PaletteFilter filter, global::Microsoft.FSharp.Core.FSharpFunc<PaletteObject, bool> scope ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteMember, bool>
    {
        public PaletteFilter filter= filter;
        public global::Microsoft.FSharp.Core.FSharpFunc<PaletteObject, bool> scope= scope;

        /// <summary>
        /// A member is in scope when its owning object passes the object scope, so objects and
        /// their members use one shared scope predicate.
        /// </summary>
        public override bool Invoke( PaletteMember item )
        {
            return this.scope.Invoke( item.Object ) && PaletteFilterModule.acceptsMember( this.filter, item );
        }

    }
    [global::System.Serializable]
    internal sealed class GroupedPaletteMemberHit( SearchPaletteRequest request, FSharpValueOption<FuzzyQuery> highlight ) : global::Microsoft.FSharp.Core.FSharpFunc<PaletteMemberHit, global::System.Tuple<string, SearchPaletteHit>>
    {
        public SearchPaletteRequest request= request;
        public FSharpValueOption<FuzzyQuery> highlight= highlight;

        /// <summary>
        /// Places a member hit in the group of its owning object, as decided by the request.
        /// </summary>
        public override global::System.Tuple<string, SearchPaletteHit> Invoke( PaletteMemberHit hit )
        {
            PaletteMember member= hit.Member;
            // When grouping by object, the label is the kind alone. Otherwise the owner's name
            // follows a " · " separator, so kind "K" on object "Obj" reads "K · Obj".
            string match=
                this.request.GroupBy == SearchPaletteGroupBy.Object
                    ? member.KindLabel
                    : member.KindLabel + " · " + member.Object.Name;
            return
                new global::System.Tuple<string, SearchPaletteHit>(
                    typeGroup( this.request, member.Object ),
                    memberSearchHit( member, match, highlightIndices( this.highlight, member.Name ) ) );
        }
    }
    [global::System.Serializable]
    internal sealed partial class ScorePalettePage( FuzzyQuery fuzzy ) : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<PrismPageKind, string>, global::Microsoft.FSharp.Core.FSharpOption<SearchPaletteHit>>
    {
        /// <summary>
        /// The fuzzy query captured at construction, for this closure over (page kind, text) pairs
        /// that yields an optional hit.
        /// </summary>
        public FuzzyQuery fuzzy= fuzzy;
    }
}
