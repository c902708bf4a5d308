/*
 * Finds declarations inside a loaded object that share an index number within the same declaration
 * bucket, and writes them for every parsed object to a semicolon-separated file.
 * UniqueDeclarationIndexNumbersRule folds the object tree with a combiner set that is mostly
 * defaults. Only the slots for variables, parameters, procedures, events, procedure-body
 * properties, actions, form and page controls and fields are replaced, and they emit
 * UniquenessResult values. Declarations left after the fold are grouped by ToDuplicateErrors, and
 * only DuplicateError results are returned. saveDuplicateIdViolationsAsync runs the rule on each
 * object from the index and writes one row per offending declaration through WriteDeclaration. The
 * boolean fold context becomes true inside request forms.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Folder;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Rules;
using Vallavan.Syntax;
using static Vallavan.Syntax.Extensions;
using Vallavan.Workspace;
using PropertyAcc = Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Generic.IEnumerable<Vallavan.Rules.UniquenessResult>>;
using ProcedureBodyAcc = Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.Statement, Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Rules.UniquenessResult>>;
using ProcedureHeaderAcc = Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.Annotation>, Vallavan.Syntax.ProcedureScope, Vallavan.Syntax.Identifier, Vallavan.Syntax.ParameterDeclaration, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.ReturnType>, Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Rules.UniquenessResult>>;
using EventHeaderAcc = Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Identifier, Vallavan.Syntax.Identifier, Vallavan.Syntax.ParameterDeclaration, Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Vallavan.Rules.UniquenessResult>>;

namespace Vallavan.Rules;

public static partial class UniqueDeclarationIndexNumbers
{
    /// <summary>
    /// Builds the default combiner set for a bool context and sequence results by passing false, an
    /// empty sequence and a sequence-append function to SuperCombiner. Every slot not overridden in
    /// the rule gets its behaviour from these three values.
    /// </summary>
    public static Combiners<bool, IEnumerable<r>> BoolSeqCombiners<r>()
        => SuperCombiner.SuperCombiner<bool, IEnumerable<r>>
            (false,
             SeqModule.Empty<r>(),
             FuncConvert.FromFunc((IEnumerable<r> s1, IEnumerable<r> s2) => SeqModule.Append(s1, s2)));

    /// <summary>
    /// Folds one object and returns one DuplicationError for each group of clashing declarations,
    /// whether the group was found in the fold itself or in the declarations left at the top.
    /// </summary>
    public static IEnumerable<DuplicationError> UniqueDeclarationIndexNumbersRule(NavObject no)
    {
        // Each call to BoolSeqCombiners builds a new default set, and these groups supply the
        // slots that are reused unchanged in the combined set below.
        var code = BoolSeqCombiners<UniquenessResult>().CodeCombiners;

        var properties = BoolSeqCombiners<UniquenessResult>().PropertyCombiners;

        var forms = BoolSeqCombiners<UniquenessResult>().FormCombiners;

        var pages = BoolSeqCombiners<UniquenessResult>().PageCombiners;

        var tables = BoolSeqCombiners<UniquenessResult>().TableCombiners;

        // Procedure declarations append header and body results and pass the procedure identifier,
        // which is the third header item. Event declarations pass the header source's second and
        // first identifiers. A procedure-body property turns its body results into duplicate
        // errors at once, so its declarations do not travel further up. The action slot is curried
        // and returns a function that waits for the position list. Form and page controls pass the
        // context flag and the control's first header item, and fields pass the field number and
        // name.
        var combiners =
            new Combiners<bool, IEnumerable<UniquenessResult>>
                (BoolSeqCombiners<UniquenessResult>().StmtCombiners,
                 BoolSeqCombiners<UniquenessResult>().ExpCombiners,
                 new CodeCombiners<bool, IEnumerable<UniquenessResult>>
                    (code.fVariableDeclarationEmpty,
                     code.fVariableDeclarationSequence,
                     FuncConvert.FromFunc<bool, Identifier, TypeDefinition, bool, FSharpList<Position>, IEnumerable<UniquenessResult>>(VariableDeclarationResults),
                     code.fVariableDeclarations,
                     code.fParameterDeclarationEmpty,
                     code.fParameterDeclarationSequence,
                     FuncConvert.FromFunc<bool, ParameterEvaluation, Identifier, TypeDefinition, FSharpList<Position>, IEnumerable<UniquenessResult>>(ParameterDeclarationResults),
                     code.fProcedureBody,
                     code.fProcedureHeader,
                     code.fProcedureDeclarationEmpty,
                     code.fProcedureDeclarationSequence,
                     FuncConvert.FromFunc
                        ((bool c, ProcedureDeclaration pd, ProcedureHeaderAcc phacc, ProcedureBodyAcc pbacc, FSharpList<Position> p)
                            => ProcedureDeclarationResults
                                (SeqModule.Append(phacc.Result, pbacc.Result),
                                 SyntaxExtensions.ProcedureHeader(pd).Item3)),
                     code.fEventHeader,
                     code.fEventDeclarationEmpty,
                     code.fEventDeclarationSequence,
                     FuncConvert.FromFunc
                        ((bool ctx, EventHeaderAcc ehacc, ProcedureBodyAcc pbacc, FSharpList<Position> p)
                            => EventDeclarationResults
                                (SeqModule.Append(ehacc.Result, pbacc.Result),
                                 ehacc.Source.Item2,
                                 ehacc.Source.Item1)),
                     code.fCode),
                 new PropertyCombiners<bool, IEnumerable<UniquenessResult>>
                    (properties.fPermissionEmpty,
                     properties.fPermissionSequence,
                     properties.fPermission,
                     properties.fPropertyEmpty,
                     properties.fPropertySequence,
                     properties.fPropertyNull,
                     properties.fStringProperty,
                     properties.fOptionStringProperty,
                     properties.fIntProperty,
                     properties.fObjectReferenceProperty,
                     properties.fSourceFieldProperty,
                     properties.fPermissionProperty,
                     properties.fExpressionProperty,
                     properties.fTableRelationProperty,
                     properties.fViewProperty,
                     properties.fLinkProperty,
                     properties.fCalcFormulaProperty,
                     properties.fFieldListProperty,
                     FuncConvert.FromFunc
                        ((bool c, Property node, string n, ProcedureBodyAcc pbacc, FSharpList<Position> p)
                            => ToDuplicateErrors(pbacc.Result)),
                     properties.fPermissions,
                     properties.fActions,
                     FuncConvert.FromFunc
                        ((bool c, int indexNum, FSharpOption<int> _, string _, PropertyAcc pacc)
                            => FuncConvert.FromFunc((FSharpList<Position> p) => ActionResults(indexNum, pacc, p))),
                     properties.fActionSequence,
                     properties.fMenuItems,
                     properties.fMenuItemEmpty,
                     properties.fMenuItemSequence,
                     properties.fMenuItem,
                     properties.fObjectProperties,
                     properties.fProperties),
                 new FormCombiners<bool, IEnumerable<UniquenessResult>>
                    (forms.fFormControlEmpty,
                     forms.fFormControlSequence,
                     FuncConvert.FromFunc
                        ((bool c, FormControl pc, Tuple<int, string, string, string, string, string> fch, PropertyAcc pacc, FSharpList<Position> p)
                            => FormControlResults(c, pacc, p, fch.Item1, SyntaxExtensions.FormControlProperties(pc))),
                     forms.fFormControls,
                     forms.fRequestForm),
                 new PageCombiners<bool, IEnumerable<UniquenessResult>>
                    (pages.fPageControlEmpty,
                     pages.fPageControlSequence,
                     FuncConvert.FromFunc
                        ((bool c, PageControl pc, Tuple<int, FSharpOption<int>, string> pch, PropertyAcc pacc, FSharpList<Position> p)
                            => PageControlResults(c, pacc, p, pch.Item1, SyntaxExtensions.PageControlProperties(pc))),
                     pages.fPageControls,
                     pages.fRequestPage),
                 BoolSeqCombiners<UniquenessResult>().ReportCombiners,
                 new TableCombiners<bool, IEnumerable<UniquenessResult>>
                    (tables.fKeyEmpty,
                     tables.fKeySequence,
                     tables.fKey,
                     tables.fKeys,
                     tables.fFieldSequence,
                     FuncConvert.FromFunc
                        ((bool c, Tuple<int, bool, Identifier, TypeDefinition> fh, PropertyAcc pacc, FSharpList<Position> p)
                            => FieldResults(pacc, fh.Item1, fh.Item3)),
                     tables.fFields,
                     tables.fFieldGroupEmpty,
                     tables.fFieldGroupSequence,
                     tables.fFieldGroup,
                     tables.fFieldGroups),
                 BoolSeqCombiners<UniquenessResult>().MenuSuiteCombiners,
                 BoolSeqCombiners<UniquenessResult>().QueryCombiners,
                 BoolSeqCombiners<UniquenessResult>().XmlPortCombiners,
                 BoolSeqCombiners<UniquenessResult>().DataportCombiners,
                 BoolSeqCombiners<UniquenessResult>().ObjectCombiners);

        // The fold starts with context false and the seed empty sequence.
        // InRequestPageFormContextBuilder switches the context to true under request forms, and
        // full recursion visits every node.
        var urs
            = Folder.Folder
                .Fold
                    (no,
                     false,
                     InRequestPageFormContextBuilder,
                     RecursionControl.FullyRecursive<bool>(),
                     SeqModule.Empty<UniquenessResult>(),
                     combiners);

        // Only Declaration values are grouped, so ToDuplicateErrors never meets a result it would
        // reject here.
        var declurs = urs.Where(ur => ur is UniquenessResult.Declaration);

        // For example, two declarations in one bucket with IndexNo 50000 and one with IndexNo
        // 50001 give a single DuplicateError built from the pair.
        var duperrors = ToDuplicateErrors(declurs);

        // The fold results are appended after the new errors so that duplicate errors already
        // produced inside procedure bodies and other overridden slots are kept.
        var allViolations = duperrors.Concat(urs);

        // Plain Declaration values are dropped here, and each remaining DuplicateError is cast to
        // the DuplicationError the caller consumes.
        return allViolations.Where(ur => ur is UniquenessResult.DuplicateError).Select(ur => ur.CastToDuplicationError);
    }

    /// <summary>
    /// Groups declarations by the pair of declaration bucket and index number, and turns every
    /// group with two or more members into one DuplicateError. An empty input, or one in which all
    /// pairs are unique, gives an empty sequence.
    /// </summary>
    internal static IEnumerable<UniquenessResult> ToDuplicateErrors(IEnumerable<UniquenessResult> urs)
    {
        // The query is deferred, so the exception for a non-Declaration result is raised only when
        // the caller enumerates. Equal index numbers in different buckets land in separate groups
        // and do not clash.
        var groups =
            urs
            .GroupBy(ur => ur switch
            {
                (UniquenessResult.Declaration decl)
                    => (decl.item.DeclarationType.DeclarationBucket, decl.item.IndexNo),

                _ => throw new Exception($"Unexpected Discriminator: {ur}")
            })
            .Where(group => group.Count() > 1)
            .Select(group => group.AsEnumerable())
            .Select(urs => (UniquenessResult)UniquenessResult.NewDuplicateError(UniquenessResult.ToDuplicateError(urs)));

        return groups;
    }

    /// <summary>
    /// Starting from the empty builder, it adds a fact that sets the context to true for any
    /// RequestForm node, so nodes below a request form see true.
    /// </summary>
    public static ContextBuilder<bool> InRequestPageFormContextBuilder { get; }
        = from c in ContextBuilder<bool>.Empty
          from i1 in RequestForm_().Fact(c, (rf, b) => true)
          select c;

    /// <summary>
    /// Works the same way as the request-form builder, but the fact is attached to RequestPage
    /// nodes instead.
    /// </summary>
    internal static ContextBuilder<bool> InRequestPageContextBuilder { get; }
        = from c in ContextBuilder<bool>.Empty
          from i1 in RequestPage_().Fact(c, (rp, b) => true)
          select c;

    /// <summary>
    /// Writes one row in the order ObjectType, ObjectId, bucket, IndexNo, declaration type, name,
    /// the given label and offset, matching the header written in saveDuplicateIdViolationsAsync.
    /// No quoting is applied, so values are written as they are.
    /// </summary>
    internal static void WriteDeclaration(StreamWriter output, ObjectReference oref, string typ, Declaration d)
    {
        output.Write(oref.TypeName);
        output.Write(';');
        output.Write(oref.Reference.Format);
        output.Write(';');
        output.Write(d.DeclarationType.DeclarationBucket.Name);
        output.Write(';');
        output.Write(d.IndexNo);
        output.Write(';');
        output.Write(d.DeclarationType.Name);
        output.Write(';');
        output.Write(d.Name);
        output.Write(';');
        output.Write(typ);
        output.Write(';');
        output.Write(d.Offset);
        output.WriteLine();
    }

    /// <summary>
    /// Returns a lazy async sequence that yields one Unit per processed object. Nothing is opened,
    /// loaded or written until a consumer starts enumerating it.
    /// </summary>
    public static global::FSharp.Control.IAsyncEnumerable<Unit> saveDuplicateIdViolationsAsync
        (IApp application, FileInfo file, ObjectStore store, WorkspaceSymbolIndex index, IProgress<ProgressInfo> progress)
    {
        // The delay defers creating the progress wrapper and the file until enumeration begins.
        return
            AsyncSeq.delay(FuncConvert.FromFunc((Unit _) =>
            {
                // Wraps the caller's progress sink so that a total, a title and per-object
                // increments can be reported on it.
                var salesprogress = new ObservableProgressInfo { Progress = progress };

                // The writer is created from the file path, which replaces any existing content.
                // Using disposes it when the sequence completes or enumeration is stopped.
                return
                    AsyncSeqExtensions.asyncSeq.Using
                        (new StreamWriter(file.FullName),
                         FuncConvert.FromFunc((StreamWriter output) =>
                         {
                             // The header columns must stay in the same order as the fields
                             // written by WriteDeclaration.
                             output.Write("ObjectType");
                             output.Write(';');
                             output.Write("ObjectId");
                             output.Write(';');
                             output.Write("DeclarationBucket");
                             output.Write(';');
                             output.Write("IndexNo");
                             output.Write(';');
                             output.Write("DeclarationType");
                             output.Write(';');
                             output.Write("DeclarationName");
                             output.Write(';');
                             output.Write("Violation");
                             output.Write(';');
                             output.Write("OffsetInObject");
                             output.WriteLine();

                             // Takes a snapshot of the parsed objects so that the count reported
                             // as the total matches the set actually iterated.
                             var orefs = ImmutableArray.CreateRange(index.ParsedObjects);

                             // The total is the number of objects, not the number of violations,
                             // because progress is counted per object.
                             salesprogress.SetTotal((uint)orefs.Length);

                             return
                                 AsyncSeqExtensions.asyncSeq.Combine
                                    (AsyncSeqExtensions.asyncSeq.For
                                        (orefs,
                                         FuncConvert.FromFunc((ObjectReference oref) =>
                                         {
                                             // Shows which object is being checked before its
                                             // possibly slow load and analysis.
                                             salesprogress.Title = oref.Format;

                                             // Loads the object's tree from the store, and the
                                             // result is folded by the rule on the next step.
                                             var no = store.Load(oref);

                                             // The rule's result is a lazy sequence, so the fold
                                             // and grouping run while the following loop
                                             // enumerates it.
                                             var duplicates = UniqueDeclarationIndexNumbersRule(no);

                                             return
                                                 AsyncSeqExtensions.asyncSeq.Combine
                                                    (AsyncSeqExtensions.asyncSeq.For
                                                        (duplicates,
                                                         FuncConvert.FromFunc((DuplicationError violation) =>
                                                         {
                                                             // The DuplicationError's Declaration is written
                                                             // first under the label "Declaration", followed by
                                                             // its duplicates.
                                                             WriteDeclaration(output, oref, "Declaration", violation.Declaration);

                                                             return
                                                                 AsyncSeqExtensions.asyncSeq.For
                                                                    (violation.Duplicates,
                                                                     FuncConvert.FromFunc((Declaration duplicate) =>
                                                                     {
                                                                         // Each remaining member of the clashing group gets
                                                                         // its own row labelled "Duplicate", using the same
                                                                         // object reference.
                                                                         WriteDeclaration(output, oref, "Duplicate", duplicate);

                                                                         return AsyncSeq.empty<Unit>();
                                                                     }));
                                                         })),
                                                     AsyncSeq.delay(FuncConvert.FromFunc((Unit _) =>
                                                     {
                                                         // Flushing after each object puts its rows on disk
                                                         // before a Unit is yielded, so a consumer that stops
                                                         // early still has complete rows for every finished
                                                         // object.
                                                         output.Flush();

                                                         // Yields exactly one Unit for this object. The
                                                         // progress increment sits in a delayed continuation,
                                                         // so it runs only when enumeration moves past that
                                                         // Unit.
                                                         return
                                                             AsyncSeqExtensions.asyncSeq.Combine
                                                                (AsyncSeq.singleton((Unit)null),
                                                                 AsyncSeq.delay(FuncConvert.FromFunc((Unit _) =>
                                                                 {
                                                                     // One increment per object, matching the total set
                                                                     // from the snapshot length.
                                                                     salesprogress.Increment();

                                                                     return AsyncSeq.empty<Unit>();
                                                                 })));
                                                     })));
                                         })),
                                     AsyncSeq.delay(FuncConvert.FromFunc((Unit _) =>
                                     {
                                         // Closes the file once all objects have been processed,
                                         // and Using still disposes the writer if enumeration ends
                                         // before this point.
                                         output.Close();

                                         return AsyncSeq.empty<Unit>();
                                     })));
                         }));
            }));
    }
}
