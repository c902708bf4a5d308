using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace af.ae
{
    // The module functions of af.ae.Container that its closures call and that the file lacks: the
    // object view's declaration groups (its own, and those inherited from another object); AppendExpressionCode
    // (an annotation argument in a code style) is in af/ae/Container.missing.cs.
    internal static partial class Container
    {
        /// <summary>
        /// Adds a group of declarations to the object view: nothing for an empty group; else a
        /// spacer before it when the first flag is set (not before the first group), then each
        /// declaration, with its static analysis and annotations above it when the second flag is set.
        /// </summary>
        internal static void AddDeclarationGroupItems<e>(Vallavan.Prism.ViewModel.ObjectViewModel @this, FSharpRef<bool> topSpaceBefore, Tuple<IEnumerable<e>, bool, bool> tupledArg) where e : Vallavan.Prism.ViewModel.DeclarationViewModel
        {
            FSharpList<e> items = SeqModule.ToList<e>(tupledArg.Item1);
            if (items.IsEmpty)
            {
                return;
            }

            if (tupledArg.Item2)
            {
                Container.AddSpacerIfNeeded(@this, topSpaceBefore, null);
            }

            foreach (e decl in items)
            {
                if (tupledArg.Item3)
                {
                    if (decl.staticAnalysis is object)
                    {
                        @this.AddChild(decl.staticAnalysis);
                    }

                    if (!decl.UseStructuredAnnotations)
                    {
                        @this.AddChildren<Vallavan.Prism.ViewModel.AnnotationViewModel>(decl.Annotations);
                    }
                }

                @this.AddChild(decl);
            }
        }

        /// <summary>
        /// Adds the declarations inherited from another object: nothing for an empty group; else a
        /// spacer, then the declarations as a group of their own.
        /// </summary>
        internal static void AddInheritedDeclarations<e>(Vallavan.Prism.ViewModel.ObjectViewModel @this, FSharpRef<bool> topSpaceBefore, Tuple<Vallavan.Prism.ViewModel.InheritedFromViewModel, IEnumerable<e>> tupledArg) where e : Vallavan.Prism.ViewModel.DeclarationViewModel
        {
            FSharpList<e> items = SeqModule.ToList<e>(tupledArg.Item2);
            if (items.IsEmpty)
            {
                return;
            }

            Container.AddSpacerIfNeeded(@this, topSpaceBefore, null);
            Container.AddDeclarationGroupItems<e>(@this, topSpaceBefore, new Tuple<IEnumerable<e>, bool, bool>(items, false, true));
        }
    }
}
