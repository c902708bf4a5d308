/*
 * Picks which node path to report for codeunit and page extension nodes by merging the results
 * already folded from their child parts. Each child result is an FSharpValueOption that holds a
 * NodePath or nothing, and every merge keeps the first one that holds a path. The page extension
 * methods seed the search with the property result and then feed each optional section through
 * firstFound in a fixed order. The codeunit methods simply pass their single folded child result
 * through.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Folder;
using Vallavan.Syntax;
using System.Collections.Immutable;
using Vallavan;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;

namespace Vallavan.Prism
{
    public static partial class NodePathExtensions
    {
        public static FSharpValueOption<NodePath> codeunit_NodePath(NodePath ctx,
          string name,
          ObjectReference @ref,
          Folded<
            Tuple<
              Property,
              FSharpOption<PageExtensionLayout>,
              FSharpOption<PageExtensionActions>,
              FSharpOption<PageExtensionViews>,
              FSharpOption<PageExtensionAnalysisViews>
            >,
            FSharpValueOption<NodePath>
          > cbacc,
          ImmutableArray<Position> p)
        {
          return cbacc.Result;
        }

        /// <summary>
        /// Like codeunit_NodePath, returns only the folded result of pebacc; id, name, oref and p
        /// go unused.
        /// </summary>
        public static FSharpValueOption<NodePath> codeunit_NodePathWithPropertyList(NodePath ctx,
            int id,
            string name,
            ObjectReference oref,
            Folded<
              Tuple<
                Property,
                FSharpOption<PageExtensionLayout>,
                FSharpOption<PageExtensionActions>,
                FSharpOption<PageExtensionViews>,
                FSharpOption<PageExtensionAnalysisViews>,
                Tuple<
                  FSharpList<VariableDeclarations>,
                  ProcedureDeclaration,
                  EventDeclaration,
                  ImmutableArray<Position>
                >
              >,
              FSharpValueOption<NodePath>
            > pebacc,
            ImmutableArray<Position> p)
        {
          return pebacc.Result;
        }

        /// <summary>
        /// Starts from the property result, then tries layout, actions, views and analysis views in
        /// that order. For example, with no property path, layout absent and actions holding path
        /// A, the result is A even if views also hold a path.
        /// </summary>
        public static FSharpValueOption<NodePath> pageExtension_NodePath(NodePath ctx,
          Folded<Property, FSharpValueOption<NodePath>> pacc,
          FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<NodePath>>> pelaccOpt,
          FSharpOption<Folded<PageExtensionActions, FSharpValueOption<NodePath>>> peaaccOpt,
          FSharpOption<Folded<PageExtensionViews, FSharpValueOption<NodePath>>> pvaccOpt,
          FSharpOption<Folded<PageExtensionAnalysisViews, FSharpValueOption<NodePath>>> avsaccOpt)
        {
          var result = pacc.Result;
          result = firstFound(result, pelaccOpt);
          result = firstFound(result, peaaccOpt);
          result = firstFound(result, pvaccOpt);
          return firstFound(result, avsaccOpt);
        }

        /// <summary>
        /// Tries properties, layout, views, actions and analysis views in that order. Views come
        /// before actions here. The procedure and event result in cacc is used only when none of
        /// those found a path.
        /// </summary>
        public static FSharpValueOption<NodePath> pageExtensionWithTriggers_NodePath(NodePath ctx,
          Folded<Property, FSharpValueOption<NodePath>> pacc,
          FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<NodePath>>> pelaccOpt,
          FSharpOption<Folded<PageExtensionActions, FSharpValueOption<NodePath>>> peaaccOpt,
          FSharpOption<Folded<PageExtensionViews, FSharpValueOption<NodePath>>> pvaccOpt,
          FSharpOption<Folded<PageExtensionAnalysisViews, FSharpValueOption<NodePath>>> peavaccOpt,
          Folded<
            Tuple<
              FSharpList<VariableDeclarations>,
              ProcedureDeclaration,
              EventDeclaration,
              ImmutableArray<Position>
            >,
            FSharpValueOption<NodePath>
          > cacc)
        {
          var result = pacc.Result;
          result = firstFound(result, pelaccOpt);
          result = firstFound(result, pvaccOpt);
          result = firstFound(result, peaaccOpt);
          result = firstFound(result, peavaccOpt);

          return result.IsSome
            ? result
            : cacc.Result;
        }

        /// <summary>
        /// Keeps an existing path; otherwise takes the section's result, which may itself hold
        /// nothing.
        /// </summary>
        private static FSharpValueOption<NodePath> firstFound<T>(
          FSharpValueOption<NodePath> found,
          FSharpOption<Folded<T, FSharpValueOption<NodePath>>> accOpt)
        {
          // An absent F# option is null here, so a missing section leaves found unchanged.
          if (accOpt == null)
          {
            return found;
          }

          var next = accOpt.Value.Result;

          return found.IsSome
            ? found
            : next;
        }
    }
}
