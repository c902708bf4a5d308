/*
 * Provides two mask tests on OutlineNodeKind that return an F# unit option: Some when every bit of
 * source is also set in arg, and None, which F# represents as null, otherwise.
 */
using System;
using static Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.Unit>;

namespace Vallavan.Prism.ViewModel;

public static partial class OutlineNodeTypesHelper {
  /// <summary>
  /// Computes arg AND source and compares the result with source, so this is a subset test: source
  /// 0b0101 with arg 0b0111 gives Some, with arg 0b0100 gives None, and a zero source always gives
  /// Some. F# represents the unit value as null, so Some wraps null.
  /// </summary>
  public static Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.Unit> NextOKMatch(
    OutlineNodeKind source,
    OutlineNodeKind arg) {
    System.UInt128 num = arg.value & source.value;

    if ((Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.
               GenericEqualityIntrinsic<System.UInt128>(num, source.value))) {
      return Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.Unit>.Some((Microsoft
                                                                                .FSharp
                                                                                .Core
                                                                                .Unit)
                                                                                  null);
    } else {
      return null;
    }
  }

  /// <summary>
  /// Performs the same subset test as NextOKMatch with the same argument roles, so both return
  /// equal results for equal inputs.
  /// </summary>
  public static Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.Unit> PrevOKMatch(
    OutlineNodeKind source,
    OutlineNodeKind arg) {
    System.UInt128 num = arg.value & source.value;

    if ((Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.
               GenericEqualityIntrinsic<System.UInt128>(num, source.value))) {
      return Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.Unit>.Some((Microsoft
                                                                                .FSharp
                                                                                .Core
                                                                                .Unit)
                                                                                  null);
    } else {
      return null;
    }
  }
}
