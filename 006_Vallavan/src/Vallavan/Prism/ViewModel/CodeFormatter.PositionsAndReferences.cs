namespace Vallavan.Prism.ViewModel {
#if OTHER_VERSION // the module's attributes are on its piece in CodeFormatter.ContainerCases.cs
  [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
#endif
  public static partial class CodeFormatter {
    /// <summary>
    /// As an F# literal this is a compile-time constant, so code compiled against it embeds the
    /// value 4 and must be rebuilt when it changes.
    /// </summary>
    [global::Microsoft.FSharp.Core.Literal]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public const int INDENTATION_SPACES = 4;

    /// <summary>
    /// Returns the source position of a formatted element, or None for kinds not listed. Most kinds
    /// keep the position in their first field, named item or item1 depending on how many fields the
    /// case has.
    /// </summary>
    public static global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position> GetPosition(
      CodeFormatter.Container container
    ) {
      switch (container) {
        case CodeFormatter.Container.KeywordContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.IdentifierContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item1);
        case CodeFormatter.Container.SetCurrentKeyContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item1);
        case CodeFormatter.Container.TransferFieldsContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item1);
        case CodeFormatter.Container.ClearRecordContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item1);
        case CodeFormatter.Container.TableTriggerContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item1);
        case CodeFormatter.Container.ObjectReferenceContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item1);
        case CodeFormatter.Container.AssignOperatorContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.DotOperatorContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.SymbolOperatorContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.TextOperatorContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.SemicolonContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.ColonContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.CommaContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.BracketContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.NumericLiteralContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.DateTimeLiteralContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.BooleanLiteralContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.TextLiteralContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item);
        case CodeFormatter.Container.TextLiteralSubsequentLineContainer _container:
          // A continuation line of a text literal carries its position in the second field, not
          // the first as the other multi-field cases do.
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Position>.Some(_container.item2);
        // Every container kind not matched above has no source position, so a new kind that has
        // one must be added here or it silently reports none.
        default:
          // In C#, null is how FSharpOption represents None, so callers must test with the option
          // API rather than dereference the result.
          return null;
      }
    }

    /// <summary>
    /// Returns the declaration a formatted element refers to, or None for every kind that does not
    /// name a declaration. All cases but ObjectReferenceContainer return Some unconditionally.
    /// </summary>
    public static global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.DeclarationReference> GetDeclarationReference(
      CodeFormatter.Container container
    ) {
      switch (container) {
        case CodeFormatter.Container.IdentifierContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.DeclarationReference>.Some(_container.item3);
        case CodeFormatter.Container.SetCurrentKeyContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.DeclarationReference>.Some(_container.item3);
        case CodeFormatter.Container.TransferFieldsContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.DeclarationReference>.Some(_container.item3);
        case CodeFormatter.Container.ClearRecordContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.DeclarationReference>.Some(_container.item3);
        case CodeFormatter.Container.TableTriggerContainer _container:
          return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.DeclarationReference>.Some(_container.item3);
        case CodeFormatter.Container.ObjectReferenceContainer _match: {
          // This case stores its reference as a value option, so it may be absent and is converted
          // to the reference-type option this method returns.
          global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.DeclarationReference> item4 = _match.item4;
          if (item4.IsSome) {
            global::Vallavan.Semantics.DeclarationReference binding = item4.Value;
            return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.DeclarationReference>.Some(binding);
          } else {
            // An object reference with no resolved declaration yields None, the same as kinds that
            // never carry one.
            return null;
          }
        }
        // Keywords, operators, punctuation and literals have no declaration reference; only
        // identifier-like containers reach a declaration.
        default:
          return null;
      }
    }
  }
}
