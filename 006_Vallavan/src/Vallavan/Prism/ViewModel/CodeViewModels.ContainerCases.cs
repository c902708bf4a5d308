/*
 * Supports building a code view from containers, which pair a source position with extra data such
 * as identifiers and declaration references. cacheCandidateMinimum keeps a running minimum
 * indentation in a shared F# ref cell. joinOverLines folds a buffered run of containers into one
 * container spanning the whole run, then empties the buffer and resets the driving-container ref.
 * The caller can then reuse both for the next run. DeclarationReferenceViewModel attaches its
 * tooltip and, for resolvable references, click navigation to a WPF Run. Container is a tagged
 * union whose factories build each case and whose Is properties test the tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

using Microsoft.FSharp.Core;

using Position = Vallavan.Syntax.Position;
using Identifier = Vallavan.Syntax.Identifier;
using ObjectReference = Vallavan.Syntax.ObjectReference;
using DeclarationReference = Vallavan.Semantics.DeclarationReference;
using Link = Vallavan.Semantics.Link;
using QualifiedObjectReference = Vallavan.Workspace.QualifiedObjectReference;

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Tree;

    using Vallavan.Prism.Mvvm.ViewModels.Async;
    #region Common

    public static partial class CodeViewModels
    {

        /// <summary>
        /// Keeps the smallest candidate seen so far in the ref cell. For example, starting from
        /// None, candidates 4, 2 and 6 leave Some 4, then Some 2, then still Some 2.
        /// </summary>
        internal static void cacheCandidateMinimum(FSharpRef<FSharpValueOption<int>> minimumIndentation, int candidate)
        {
            var current = minimumIndentation.contents;
            // IsNone is checked first, so Item is read only when a value is present; an empty cell
            // always takes the candidate.
            if (current.IsNone || candidate < current.Item)
                minimumIndentation.contents = FSharpValueOption<int>.NewValueSome(candidate);
        }

        /* Join buffered containers together */
        internal static Container joinOverLines(List<Container> buffer, FSharpRef<FSharpOption<Container>> drivingContainer)
        {
            // The buffer must hold at least one container, because the first and last elements
            // bound the joined span.
            if (buffer.Count == 0)
                throw new Exception("Cannot join over zero elements");
            var newFirst = buffer[0];
            var newLast = buffer[buffer.Count - 1];

            var newPos = new Position(
                newFirst.Position.Line,
                0, // Remove false indentation to first line.
                newFirst.Position.StartIndex, newLast.Position.StopIndex);

            // Clearing is safe here because newFirst and newLast are already held. It hands the
            // caller an empty buffer for the next run of lines.
            buffer.Clear();
            // When a driving container was recorded, its clone decides the kind of the joined
            // container; otherwise the last buffered container is cloned.
            var newJoin = (drivingContainer.contents != null)
                ? drivingContainer.contents.Value.Clone(newPos)
                : newLast.Clone(newPos);
            // Resetting the ref stops the next join from reusing this driving container.
            drivingContainer.contents = null;
            return newJoin;
        }

        [Serializable]
        public sealed class DeclarationReferenceViewModel : TreeNodeViewModel
        {
            /// <summary>
            /// Receives the click subscription created in Adorn.
            /// </summary>
            internal IWorkspaceService workspace;
            internal DeclarationReference declRef;
            /// <summary>
            /// Exposed through UI and used as the Run's tooltip.
            /// </summary>
            internal AsyncValueViewModel ui;

            public AsyncValueViewModel UI
            {
                get { return ui; }
            }

            /// <summary>
            /// The tooltip is always attached. A hand cursor and click navigation are added only
            /// when the reference is resolvable and navigation was not turned off. A null navigate
            /// means the argument was omitted and counts as true.
            /// </summary>
            public void Adorn(Run run,
                [OptionalArgument] FSharpOption<Link> sourceLink = null,
                [OptionalArgument] FSharpOption<bool> navigate = null)
            {
                run.ToolTip = ui;
                // The null test comes before Value, so an omitted option is never dereferenced.
                if (declRef.IsResolvable && (navigate == null || navigate.Value))
                {
                    run.Cursor = Cursors.Hand;
                    // FromEvent turns MouseLeftButtonUp into a stream of event args, dropping the
                    // sender, and removes the handler when the subscription is disposed. The
                    // IDisposable returned by Subscribe is handed to the workspace. Each click
                    // calls NavigateToDeclaration with this view model, the optional source link
                    // and the mouse args.
                    workspace.ManageCurrentObjectResource(
                        Observable.FromEvent<MouseButtonEventHandler, MouseButtonEventArgs>(
                                callback => (sender, args) => callback(args),
                                handler => run.MouseLeftButtonUp += handler,
                                handler => run.MouseLeftButtonUp -= handler)
                            .Subscribe(args => NavigateToDeclaration(this, sourceLink, args)));
                }
            }
        }

        [Serializable]
        public abstract partial class Container
        {
            /// <summary>
            /// Case number fixed at construction. The Is properties test Tag against one number per
            /// case, from 0 for keywords to 17 for boolean literals.
            /// </summary>
            internal readonly int _tag;

            internal Container(int _tag)
            {
                this._tag = _tag;
            }

            /// <summary>
            /// Each factory returns the subclass for its case, so callers build cases without
            /// naming the subclasses.
            /// </summary>
            public static Container NewKeywordContainer(Position item)
            {
                return new KeywordContainer(item);
            }

            public bool IsKeywordContainer
            {
                get { return Tag == 0; }
            }

            /// <summary>
            /// Identifier cases carry the position, the identifier and its declaration reference.
            /// SetCurrentKey and TableTrigger add a second reference, and TransferFields adds an
            /// optional qualified object reference.
            /// </summary>
            public static Container NewIdentifierContainer(Position item1, Identifier item2, DeclarationReference item3)
            {
                return new IdentifierContainer(item1, item2, item3);
            }

            public bool IsIdentifierContainer
            {
                get { return Tag == 1; }
            }

            public static Container NewSetCurrentKeyContainer(Position item1, Identifier item2, DeclarationReference item3, DeclarationReference item4)
            {
                return new SetCurrentKeyContainer(item1, item2, item3, item4);
            }

            public bool IsSetCurrentKeyContainer
            {
                get { return Tag == 2; }
            }

            public static Container NewTransferFieldsContainer(Position item1, Identifier item2, DeclarationReference item3, FSharpOption<QualifiedObjectReference> item4)
            {
                return new TransferFieldsContainer(item1, item2, item3, item4);
            }

            public bool IsTransferFieldsContainer
            {
                get { return Tag == 3; }
            }

            public static Container NewClearRecordContainer(Position item1, Identifier item2, DeclarationReference item3)
            {
                return new ClearRecordContainer(item1, item2, item3);
            }

            public bool IsClearRecordContainer
            {
                get { return Tag == 4; }
            }

            public static Container NewTableTriggerContainer(Position item1, Identifier item2, DeclarationReference item3, DeclarationReference item4)
            {
                return new TableTriggerContainer(item1, item2, item3, item4);
            }

            public bool IsTableTriggerContainer
            {
                get { return Tag == 5; }
            }

            /// <summary>
            /// The index and the declaration reference are value options, so either can be absent
            /// without a null.
            /// </summary>
            public static Container NewObjectReferenceContainer(Position item1, ObjectReference item2, FSharpValueOption<int> item3, FSharpValueOption<DeclarationReference> item4)
            {
                return new ObjectReferenceContainer(item1, item2, item3, item4);
            }

            public bool IsObjectReferenceContainer
            {
                get { return Tag == 6; }
            }

            /// <summary>
            /// Operator, punctuation, bracket and literal cases from here on carry only a position.
            /// </summary>
            public static Container NewAssignOperatorContainer(Position item)
            {
                return new AssignOperatorContainer(item);
            }

            public bool IsAssignOperatorContainer
            {
                get { return Tag == 7; }
            }

            public static Container NewDotOperatorContainer(Position item)
            {
                return new DotOperatorContainer(item);
            }

            public bool IsDotOperatorContainer
            {
                get { return Tag == 8; }
            }

            public static Container NewSymbolOperatorContainer(Position item)
            {
                return new SymbolOperatorContainer(item);
            }

            public bool IsSymbolOperatorContainer
            {
                get { return Tag == 9; }
            }

            public static Container NewTextOperatorContainer(Position item)
            {
                return new TextOperatorContainer(item);
            }

            public bool IsTextOperatorContainer
            {
                get { return Tag == 10; }
            }

            public static Container NewSemicolonContainer(Position item)
            {
                return new SemicolonContainer(item);
            }

            public bool IsSemicolonContainer
            {
                get { return Tag == 11; }
            }

            public static Container NewColonContainer(Position item)
            {
                return new ColonContainer(item);
            }

            public bool IsColonContainer
            {
                get { return Tag == 12; }
            }

            public static Container NewCommaContainer(Position item)
            {
                return new CommaContainer(item);
            }

            public bool IsCommaContainer
            {
                get { return Tag == 13; }
            }

            public static Container NewBracketContainer(Position item)
            {
                return new BracketContainer(item);
            }

            public bool IsBracketContainer
            {
                get { return Tag == 14; }
            }

            public static Container NewNumericLiteralContainer(Position item)
            {
                return new NumericLiteralContainer(item);
            }

            public bool IsNumericLiteralContainer
            {
                get { return Tag == 15; }
            }

            public static Container NewDateTimeLiteralContainer(Position item)
            {
                return new DateTimeLiteralContainer(item);
            }

            public bool IsDateTimeLiteralContainer
            {
                get { return Tag == 16; }
            }

            public static Container NewBooleanLiteralContainer(Position item)
            {
                return new BooleanLiteralContainer(item);
            }

            /// <summary>
            /// Tag 17 is the highest case number tested in this part of the class.
            /// </summary>
            public bool IsBooleanLiteralContainer
            {
                get { return Tag == 17; }
            }
        }

        #endregion
    }
}
