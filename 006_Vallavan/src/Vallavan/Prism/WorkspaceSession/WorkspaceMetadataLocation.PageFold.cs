/*
 * Defines one static fold over metadata syntax whose case handlers mostly collapse their input:
 * each handler either returns null or forwards the Result of one of its accumulator arguments.
 * Only values passed up through those forwarding cases reach the caller.
 */
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;
using System.Collections.Immutable;
using Tuple2 = System.Tuple<Vallavan.Syntax.Identifier, Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;

namespace Vallavan.Prism.WorkspaceSession;

public static partial class WorkspaceMetadataLocation
{
    /// <summary>
    /// Every type argument after the leading string is the F# Unit type, whose runtime value is
    /// null in .NET, so returning null is a valid result for those slots. The lambdas are passed by
    /// position, so their order must match the Fold constructor's parameters.
    /// </summary>
    private static Fold<string, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit>
        WithMetadataAst { get; } =
            new Fold<string, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit, Unit>
            (
              (ctx, pid, poref, pacc) => pacc.Result,

              (ctx, uid, cid, pacc) => pacc.Result,

              (ctx, kind, id, pacc, pcacc) => paacc =>
              {
                  // This case is curried: it returns a function over paacc, and that inner
                  // function ignores its argument and yields null.
                  return null;
              },

              (ctx) => null,

              (ctx, pca1acc, pca2acc) => null,

              (ctx, aid, pcacc, pacc, _p) => null,

              (ctx) => null,

              (ctx, pa1cc, pa2cc) => null,

              (ctx, aid, pacc) => pacc.Result,

              (ctx, aid) => null,

              (ctx, aid, pacc, paacc) => null,

              (ctx, aid, ridacc, pacc) => null,

              (ctx, aid, pacc) => pacc.Result,

              (ctx, aid, pacc) => pacc.Result,

              (ctx, aid, pacc) => pacc.Result,

              (ctx, cpaacc, p) => cpaacc.Result,

              (ctx) => null,

              (ctx, paa1cc, paa2cc) => null,

              (ctx, aaid, paacc, pacc, _p) => null,

              (ctx, vid, pacc, laccOpt, p) =>
              {
                  // Reading pacc.Result still runs its getter even though the value is thrown
                  // away.
                  var _ = pacc.Result;
                  // The case yields null whatever the variable's accumulators held.
                  return null;
              },

              (ctx, pv1acc, pv2acc) => null,

              (ctx, vid, pacc, p) => pacc.Result,

              (ctx, av1acc, av2acc) => null,

              (ctx, paaacc, p) => paaacc.Result,

              (ctx, pcaacc, p) => pcaacc.Result,

              (ctx, pvlacc) => pvlacc.Result,

              (ctx, avlacc) => avlacc.Result
            );
}
