/*
 * Closures that search a folded syntax tree for the NodePath of one keyed identifier, with a class
 * for each of several page-extension, control, action, view, report data item and column node
 * shapes. Each Invoke first asks PathIfIdentifierAt whether the node's own identifier matches the
 * captured localKey under the current ctx. Only when that gives ValueNone does it fall back to the
 * Result already folded from the node's children, taken in a fixed order. On an FSharpValueOption,
 * Tag 1 is ValueSome, so each `Tag != 1` test means "nothing found yet". KeyedDataItemPath and
 * KeyedColumnPath run in two stages: their first Invoke stores its arguments in a second closure,
 * and the lookup runs only when that closure is invoked with the positions array.
 */
#nullable disable

#pragma warning disable 1591
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using System;
using System.Collections.Immutable;
using NodePath = Vallavan.Semantics.NodePath;

namespace Vallavan.Prism
{
    public static partial class NodePathExtensions
    {
        internal sealed partial class KeyedPageExtensionSectionsRestPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Identifier, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// Takes the keyword identifier and the positions, and reads the other inputs from
            /// captured fields. The first ValueSome wins, in this order: keyword identifier,
            /// properties, layout, actions, then the call tuple results. Each later source can fill
            /// found only while it is still ValueNone.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(Identifier keywordId, ImmutableArray<Position> p)
            {
                // The fields are copied into locals before use. owner supplies the localKey that
                // PathIfIdentifierAt matches below.
                KeyedPageExtensionSectionsPath outer = owner;
                NodePath nodePath = ctx;
                global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> propertyAcc = pacc;
                // Layout and actions are FSharpOption values, and F# represents None as null. The
                // null checks below therefore skip an absent section instead of dereferencing it.
                FSharpOption<global::Vallavan.Folder.Folded<PageExtensionLayout, FSharpValueOption<NodePath>>> layoutAcc = pelacc;
                FSharpOption<global::Vallavan.Folder.Folded<PageExtensionActions, FSharpValueOption<NodePath>>> actionsAcc = peaacc;
                global::Vallavan.Folder.Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>> callAcc = cacc;
                // This lookup on the node's own keyword identifier outranks every folded child
                // result.
                FSharpValueOption<NodePath> typed = global::Vallavan.Prism.NodePathExtensions.PathIfIdentifierAt(outer.localKey, keywordId, nodePath);
                // fallback is read here and reused for each later source. Its Result is fetched
                // even when an earlier match means it will not be returned.
                FSharpValueOption<NodePath> fallback = propertyAcc.Result;
                FSharpValueOption<NodePath> found;
                // Keep the identifier's own path when it is ValueSome. Otherwise take the property
                // result, which may itself be ValueNone.
                if (typed.Tag != 1)
                {
                    found = fallback;
                }
                else
                {
                    found = typed;
                }

                // Example: typed is ValueNone, properties gave ValueNone, layout holds ValueSome A
                // and actions holds ValueSome B. found becomes A here and stays A, because the
                // actions step only replaces a ValueNone.
                if (layoutAcc != null)
                {
                    fallback = layoutAcc.Value.Result;
                    if (found.Tag != 1)
                    {
                        found = fallback;
                    }
                }

                if (actionsAcc != null)
                {
                    fallback = actionsAcc.Value.Result;
                    if (found.Tag != 1)
                    {
                        found = fallback;
                    }
                }

                // The call accumulator has no null check and comes last. Its Result is returned
                // only when the identifier, properties, layout and actions all gave ValueNone.
                fallback = callAcc.Result;
                if (found.Tag != 1)
                {
                    found = fallback;
                }

                // This is ValueNone only when none of the up to five sources matched.
                return found;
            }
        }

        [global::System.Serializable]
        internal sealed class KeyedAddControlsPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, Positioning, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>>, global::Vallavan.Folder.Folded<PageControl, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// The key handed unchanged to PathIfIdentifierAt. It is set once by the constructor
            /// and read on each Invoke.
            /// </summary>
            public int localKey;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedAddControlsPath(int localKey)
            {
                this.localKey = localKey;
            }

            /// <summary>
            /// The added control's identifier comes from aidacc.Source, the syntax node itself, not
            /// from its folded Result. The folded PageControl result is the only fallback.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Positioning p, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>> aidacc, global::Vallavan.Folder.Folded<PageControl, FSharpValueOption<NodePath>> pcacc)
            {
                // A match on the control identifier hides any path found inside the control's
                // body.
                FSharpValueOption<NodePath> typed = global::Vallavan.Prism.NodePathExtensions.PathIfIdentifierAt(localKey, aidacc.Source, ctx);
                FSharpValueOption<NodePath> result = pcacc.Result;
                if (typed.Tag != 1)
                {
                    // ValueNone from both sides falls through to here and is returned as-is.
                    return result;
                }

                return typed;
            }
        }

        [global::System.Serializable]
        internal sealed class KeyedModifyControlPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>>, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            public int localKey;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedModifyControlPath(int localKey)
            {
                this.localKey = localKey;
            }

            /// <summary>
            /// Same precedence for a modified control: its identifier first, then the path folded
            /// from its properties.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>> aidacc, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc)
            {
                // Only the identifier's Source is consulted. aidacc.Result does not take part in
                // the result.
                FSharpValueOption<NodePath> typed = global::Vallavan.Prism.NodePathExtensions.PathIfIdentifierAt(localKey, aidacc.Source, ctx);
                FSharpValueOption<NodePath> result = pacc.Result;
                if (typed.Tag != 1)
                {
                    return result;
                }

                return typed;
            }
        }

        [global::System.Serializable]
        internal sealed class KeyedMoveControlsPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, Positioning, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>>, global::Vallavan.Folder.Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            public int localKey;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedMoveControlsPath(int localKey)
            {
                this.localKey = localKey;
            }

            /// <summary>
            /// For a move, the anchor identifier in aidacc.Source is checked first. The moved
            /// identifiers count only through the folded list result in cidsacc.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Positioning psng, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>> aidacc, global::Vallavan.Folder.Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>> cidsacc)
            {
                FSharpValueOption<NodePath> typed = global::Vallavan.Prism.NodePathExtensions.PathIfIdentifierAt(localKey, aidacc.Source, ctx);
                // The list result is fetched before the test, so it is read even when the anchor
                // matches.
                FSharpValueOption<NodePath> result = cidsacc.Result;
                if (typed.Tag != 1)
                {
                    return result;
                }

                return typed;
            }
        }

        [global::System.Serializable]
        internal sealed class KeyedAddActionsPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, Positioning, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>>, global::Vallavan.Folder.Folded<PageAction, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            public int localKey;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedAddActionsPath(int localKey)
            {
                this.localKey = localKey;
            }

            /// <summary>
            /// Action counterpart of KeyedAddControlsPath: the anchor identifier is checked first,
            /// then the folded PageAction result.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Positioning p, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>> aidacc, global::Vallavan.Folder.Folded<PageAction, FSharpValueOption<NodePath>> paacc)
            {
                // The same localKey is matched for every node this instance visits. Each node kind
                // uses its own instance.
                FSharpValueOption<NodePath> typed = global::Vallavan.Prism.NodePathExtensions.PathIfIdentifierAt(localKey, aidacc.Source, ctx);
                FSharpValueOption<NodePath> result = paacc.Result;
                if (typed.Tag != 1)
                {
                    return result;
                }

                return typed;
            }
        }

        /// <summary>
        /// Same shape as KeyedModifyControlPath: identifier first, property result second.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KeyedModifyActionPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>>, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            public int localKey;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedModifyActionPath(int localKey)
            {
                this.localKey = localKey;
            }

            /// <summary>
            /// Matches the modified action's identifier and falls back to its folded properties.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>> aidacc, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc)
            {
                FSharpValueOption<NodePath> typed = global::Vallavan.Prism.NodePathExtensions.PathIfIdentifierAt(localKey, aidacc.Source, ctx);
                FSharpValueOption<NodePath> result = pacc.Result;
                if (typed.Tag != 1)
                {
                    return result;
                }

                return typed;
            }
        }

        /// <summary>
        /// Same shape as KeyedMoveControlsPath: identifier first, identifier-list result second.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KeyedMoveActionsPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, Positioning, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>>, global::Vallavan.Folder.Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            public int localKey;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedMoveActionsPath(int localKey)
            {
                this.localKey = localKey;
            }

            /// <summary>
            /// The anchor identifier is checked before the folded list of moved action identifiers.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Positioning psng, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>> aidacc, global::Vallavan.Folder.Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>> idsacc)
            {
                FSharpValueOption<NodePath> typed = global::Vallavan.Prism.NodePathExtensions.PathIfIdentifierAt(localKey, aidacc.Source, ctx);
                FSharpValueOption<NodePath> result = idsacc.Result;
                if (typed.Tag != 1)
                {
                    return result;
                }

                return typed;
            }
        }

        [global::System.Serializable]
        internal sealed class KeyedAddViewsPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, Positioning, global::Vallavan.Folder.Folded<FSharpOption<Identifier>, FSharpValueOption<NodePath>>, global::Vallavan.Folder.Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, FSharpValueOption<NodePath>>, Identifier, FSharpValueOption<NodePath>>
        {
            public int localKey;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedAddViewsPath(int localKey)
            {
                this.localKey = localKey;
            }

            /// <summary>
            /// A view may lack its own identifier. In that case keywordId stands in as the
            /// identifier to match, and the folded view tuples are the fallback.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Positioning p, global::Vallavan.Folder.Folded<FSharpOption<Identifier>, FSharpValueOption<NodePath>> idOptacc, global::Vallavan.Folder.Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, FSharpValueOption<NodePath>> viewacc, Identifier keywordId)
            {
                int key = localKey;
                FSharpOption<Identifier> source = idOptacc.Source;
                Identifier targetId;
                // F# None is null here. Example: with Source None and keywordId K,
                // PathIfIdentifierAt is asked about K. With Source Some V, it is asked about V and
                // K is not looked at.
                if (source != null)
                {
                    targetId = source.Value;
                }
                else
                {
                    targetId = keywordId;
                }

                // Only one identifier is tested, never both the view identifier and the keyword.
                FSharpValueOption<NodePath> typed = global::Vallavan.Prism.NodePathExtensions.PathIfIdentifierAt(key, targetId, ctx);
                // The folded tuple list carries paths found in each view's identifier, properties
                // and optional layout. It is used only when targetId did not match.
                FSharpValueOption<NodePath> result = viewacc.Result;
                if (typed.Tag != 1)
                {
                    return result;
                }

                return typed;
            }
        }

        /// <summary>
        /// Identifier first, property result second, as in KeyedModifyControlPath and KeyedModifyActionPath.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KeyedModifyViewPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>>, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            public int localKey;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedModifyViewPath(int localKey)
            {
                this.localKey = localKey;
            }

            /// <summary>
            /// The view identifier is required here, unlike in the add and move view closures. The
            /// property result is the only fallback.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, global::Vallavan.Folder.Folded<Identifier, FSharpValueOption<NodePath>> idacc, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc)
            {
                FSharpValueOption<NodePath> typed = global::Vallavan.Prism.NodePathExtensions.PathIfIdentifierAt(localKey, idacc.Source, ctx);
                FSharpValueOption<NodePath> result = pacc.Result;
                if (typed.Tag != 1)
                {
                    return result;
                }

                return typed;
            }
        }

        /// <summary>
        /// Same optional-identifier rule as KeyedAddViewsPath, with a plain identifier list as the fallback.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KeyedMoveViewsPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, Positioning, global::Vallavan.Folder.Folded<FSharpOption<Identifier>, FSharpValueOption<NodePath>>, global::Vallavan.Folder.Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>>, Identifier, FSharpValueOption<NodePath>>
        {
            public int localKey;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedMoveViewsPath(int localKey)
            {
                this.localKey = localKey;
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Positioning p, global::Vallavan.Folder.Folded<FSharpOption<Identifier>, FSharpValueOption<NodePath>> idOptacc, global::Vallavan.Folder.Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>> viewacc, Identifier keywordId)
            {
                int key = localKey;
                // A null option selects the keyword identifier, matching KeyedAddViewsPath.
                FSharpOption<Identifier> source = idOptacc.Source;
                Identifier targetId;
                if (source != null)
                {
                    targetId = source.Value;
                }
                else
                {
                    targetId = keywordId;
                }

                // After the identifier is chosen, precedence matches the other closures: targetId
                // first, then the folded identifier list.
                FSharpValueOption<NodePath> typed = global::Vallavan.Prism.NodePathExtensions.PathIfIdentifierAt(key, targetId, ctx);
                FSharpValueOption<NodePath> result = viewacc.Result;
                if (typed.Tag != 1)
                {
                    return result;
                }

                return typed;
            }
        }

        [global::System.Serializable]
        internal sealed class KeyedDataItemPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, Identifier, ObjectReference, global::Vallavan.Folder.Folded<ReportDataItemElement, FSharpValueOption<NodePath>>, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>>, global::Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>>
        {
            /// <summary>
            /// Passed into every KeyedDataItemAtPositions this closure creates.
            /// </summary>
            public int localKey;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedDataItemPath(int localKey)
            {
                this.localKey = localKey;
            }

            /// <summary>
            /// Does no lookup itself. It returns a KeyedDataItemAtPositions holding ctx, id, tref
            /// and both accumulators, and the search runs when the caller applies that result to
            /// the positions array.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public override global::Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>> Invoke(NodePath ctx, Identifier id, ObjectReference tref, global::Vallavan.Folder.Folded<ReportDataItemElement, FSharpValueOption<NodePath>> eltacc, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc)
            {
                // Passing this lets the second stage read localKey back through parent.
                return new KeyedDataItemAtPositions(localKey, this, ctx, id, tref, eltacc, pacc);
            }
        }

        /// <summary>
        /// Second stage of KeyedDataItemPath. It holds every argument of the first call until the
        /// positions arrive.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KeyedDataItemAtPositions : global::Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            public int localKey;

            /// <summary>
            /// Hidden from the debugger view. Invoke uses it as the source of localKey.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public KeyedDataItemPath parent;

            /// <summary>
            /// The path context under which the data item's identifier is matched.
            /// </summary>
            public NodePath ctx;

            public Identifier id;

            public ObjectReference tref;

            /// <summary>
            /// Folded results of the data item's child elements. They are the first fallback.
            /// </summary>
            public global::Vallavan.Folder.Folded<ReportDataItemElement, FSharpValueOption<NodePath>> eltacc;

            /// <summary>
            /// Folded results of the data item's properties. They are the last fallback.
            /// </summary>
            public global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedDataItemAtPositions(int localKey, KeyedDataItemPath parent, NodePath ctx, Identifier id, ObjectReference tref, global::Vallavan.Folder.Folded<ReportDataItemElement, FSharpValueOption<NodePath>> eltacc, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc)
            {
                this.localKey = localKey;
                this.parent = parent;
                this.ctx = ctx;
                this.id = id;
                this.tref = tref;
                this.eltacc = eltacc;
                this.pacc = pacc;
            }

            /// <summary>
            /// Precedence is the data item identifier, then child element results, then property
            /// results.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(ImmutableArray<Position> p)
            {
                KeyedDataItemPath owner = parent;
                NodePath nodePath = ctx;
                Identifier identifier = id;
                global::Vallavan.Folder.Folded<ReportDataItemElement, FSharpValueOption<NodePath>> elementAcc = eltacc;
                global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> propertyAcc = pacc;
                // Takes the key from owner, not from this object's localKey field. Both were set
                // from the same value when KeyedDataItemPath built this object.
                FSharpValueOption<NodePath> typed = global::Vallavan.Prism.NodePathExtensions.PathIfIdentifierAt(owner.localKey, identifier, nodePath);
                FSharpValueOption<NodePath> fallback = elementAcc.Result;
                FSharpValueOption<NodePath> found;
                if (typed.Tag != 1)
                {
                    found = fallback;
                }
                else
                {
                    found = typed;
                }

                // Example: id gives ValueNone and the elements give ValueNone. The property result
                // is then returned, whether or not it is ValueSome.
                fallback = propertyAcc.Result;
                if (found.Tag != 1)
                {
                    return fallback;
                }

                return found;
            }
        }

        /// <summary>
        /// Like KeyedDataItemPath, this returns a closure; here the expression position epos is captured as well,
        /// for the lookup that runs later.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KeyedColumnPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, Identifier, global::Vallavan.Folder.Folded<Expression, FSharpValueOption<NodePath>>, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>>, Position, global::Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>>
        {
            /// <summary>
            /// Copied into each KeyedColumnAtPositions this closure builds.
            /// </summary>
            public int localKey;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeyedColumnPath(int localKey)
            {
                this.localKey = localKey;
            }

            /// <summary>
            /// Builds and returns the second stage only. No identifier is matched until the
            /// returned function is applied.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public override global::Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>> Invoke(NodePath ctx, Identifier id, global::Vallavan.Folder.Folded<Expression, FSharpValueOption<NodePath>> eacc, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc, Position epos)
            {
                // Unlike the data item stage, localKey here is read from the copied field rather
                // than through parent.
                return new KeyedColumnAtPositions(localKey, this, ctx, id, eacc, pacc, epos);
            }
        }

        /// <summary>
        /// The step built by KeyedColumnPath, waiting for the positions: the node's own identifier first, then
        /// the expression, then the properties.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KeyedColumnAtPositions : global::Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// Matched directly in Invoke. parent is kept but not consulted for the key.
            /// </summary>
            public int localKey;
            public KeyedColumnPath parent;
            public NodePath ctx;
            public Identifier id;
            /// <summary>
            /// Folded result of the column's source expression. It is the first fallback after the
            /// identifier.
            /// </summary>
            public global::Vallavan.Folder.Folded<Expression, FSharpValueOption<NodePath>> eacc;
            /// <summary>
            /// Folded result of the column's properties. It is used only when both the identifier
            /// and the expression gave ValueNone.
            /// </summary>
            public global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc;
            public Position epos;

            internal KeyedColumnAtPositions(int localKey, KeyedColumnPath parent, NodePath ctx, Identifier id, global::Vallavan.Folder.Folded<Expression, FSharpValueOption<NodePath>> eacc, global::Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc, Position epos)
            {
                this.localKey = localKey;
                this.parent = parent;
                this.ctx = ctx;
                this.id = id;
                this.eacc = eacc;
                this.pacc = pacc;
                this.epos = epos;
            }

            public override FSharpValueOption<NodePath> Invoke(ImmutableArray<Position> p)
            {
                // IsSome is the same test as Tag 1 in the other closures. These three lines give
                // the same order as KeyedDataItemAtPositions, with the expression in the element
                // slot.
                var found = NodePathExtensions.PathIfIdentifierAt(localKey, id, ctx);
                found = found.IsSome ? found : eacc.Result;
                // Returns ValueNone only when the identifier, the expression and the properties
                // all gave ValueNone.
                return found.IsSome ? found : pacc.Result;
            }
        }
    }
}
