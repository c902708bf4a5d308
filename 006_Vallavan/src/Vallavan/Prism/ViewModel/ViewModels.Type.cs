/*
 * Holds the outline view models for object properties, table relations, filter conditions,
 * top-level entries and code blocks. The table relation, calc formula and view property models
 * collect ConditionViewModel children and rebuild their child nodes in Update. Update groups those
 * children under named SuperViewModel nodes. Where a Snapshot method exists, it runs Update only
 * when an Add call has set the cached flag back to false. Each UIClone builds a new instance from
 * the same constructor inputs and keeps the current context when the replacement option is F#
 * None, which is null here. Header and value UIs are wrapped in ViewUI or Lazy and built only when
 * their property is first read.
 */
namespace Vallavan.Prism.ViewModel;

using Vallavan.Basis;
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Snapshot;
using Vallavan.Index.Xliff;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Syntax.Xliff;

public sealed partial class LabelPropertyViewModel : PropertyViewModel
{
        /// <summary>
        /// Both this class's fields and the same-named base PropertyViewModel fields are set, so
        /// base members that read their own copies see the same context, position, name, value and
        /// syntax view.
        /// </summary>
        public LabelPropertyViewModel(ObjectContextViewModel context, Position position, string name, string @value, FSharpOption<LabelAttributes> attrs, SyntaxView syntaxView)
        {
            Initialize(context, OutlineNodeKind.Property);
            this.context = context;
            this.position = position;
            this.name = name;
            this.@value = @value;
            this.attrs = attrs;
            this.syntaxView = syntaxView;
            ((PropertyViewModel)this).context = context;
            ((PropertyViewModel)this).position = position;
            ((PropertyViewModel)this).name = name;
            ((PropertyViewModel)this).@value = @value;
            ((PropertyViewModel)this).syntaxView = syntaxView;
            // sourceText starts as the raw label value and is the text that Translate, SourceText
            // and NewUI all work from.
            this.sourceText = @value;
        }

    internal string value;
    internal SyntaxView syntaxView;
    internal Position position;
    internal string name;
    internal ObjectContextViewModel context;
    internal FSharpOption<LabelAttributes> attrs;
    internal string sourceText;

    public bool MatchesTranslation(IdNameFilter searchExpression)
    {
        // With no translation active, or no matching translation unit, the label does not count
        // as matching here, so the base filter alone decides it.
        var resx = false;
        if (IsTranslating)
        {
            // Translate produces the (match, unit) candidates for the source text, which are the
            // same type NewUI passes on, and resolveTranslation reduces them to a single result.
            var candidateAndUnit = LanguageTranslation
                .resolveTranslation(Translate(sourceText));

            // Only a resolved match is searched; any other result leaves the default false in
            // place.
            if (candidateAndUnit is TranslationUnitResult.Match { Item: var tu })
            {
                // Only the target text of the matched unit is tested against the filter, never the
                // source text, which the base Matches already covers.
                var candidate = tu.TranslationUnit.Target.Value.Text;
                resx = searchExpression.Accept(candidate);
            }
        }

        return resx;
    }

    /// <summary>
    /// The base filter runs first, and because of the short-circuit OR a label that already matches
    /// never triggers a translation lookup.
    /// </summary>
    public override bool Matches(IdNameFilter searchExpression) => base.Matches(searchExpression) || MatchesTranslation(searchExpression);

    /// <summary>
    /// When not translating, an empty candidate memory is passed instead of calling Translate, so
    /// the formatter gets no translation data to show.
    /// </summary>
    public override UIElement NewUI() => LabelFormatter.format(
            new LabelFormatter.Options(
                context.workspace.Value.Context,
                TranslationId!,
                sourceText,
                attrs,
                IsTranslating,
                IsTranslating
                    ? Translate(sourceText)
                    : ReadOnlyMemory<Tuple<TranslationUnitMatch, ContextualizedXliffTranslationUnit>>.Empty,
                context.workspace.Value.Context.TranslationSourceLanguage,
                context.workspace.Value.Context.TranslationTargetLanguage,
                LabelFormatter.ShowText.All,
                true,
                LabelFormatter.TextUse.Caption));

    /// <summary>
    /// The value is always Some, holding the label's source text.
    /// </summary>
    public override FSharpValueOption<string> SourceText => FSharpValueOption<string>.NewValueSome(sourceText);

    /// <summary>
    /// A null replaceContextOpt is F# None and keeps this instance's context, while Some replaces
    /// it.
    /// </summary>
    public override DeclarationViewModel UIClone(FSharpOption<ObjectContextViewModel>? replaceContextOpt)
    {
        var context_ = replaceContextOpt switch
        {
            null => context,
            _ => replaceContextOpt.Value,
        };

        // The clone is built from the value field, which the constructor also copies into
        // sourceText, and it carries over link and staticAnalysis, which the constructor does not
        // set.
        return new LabelPropertyViewModel(context_, position, name, value, attrs, syntaxView)
        {
            link = this.link,
            staticAnalysis = this.staticAnalysis,
        };
    }
}

public sealed partial class TableRelationViewModel : DeclarationLinkableViewModel
{
        /// <summary>
        /// Both condition lists start empty and cached starts false, so the first Snapshot call
        /// runs Update even when nothing has been added.
        /// </summary>
        public TableRelationViewModel(ObjectContextViewModel context, FSharpValueOption<Vallavan.Semantics.TableRelationAnalysis> tableRelationAnalysisOpt, ObjectReferenceViewModel relatedTableVm)
        {
            Initialize(context, OutlineNodeKind.TableRelation);
            this.context = context;
            this.tableRelationAnalysisOpt = tableRelationAnalysisOpt;
            this.relatedTableVm = relatedTableVm;
            this.conditions = new List<ConditionViewModel>();
            this.filters = new List<ConditionViewModel>();
            // The header UI is only built the first time TargetUI is read.
            this.targetUI = new ViewUI(() => new global::h.ae.Container.TableRelationHeader { @this = this }.Invoke(null));
        }

    internal FSharpValueOption<Vallavan.Semantics.TableRelationAnalysis> tableRelationAnalysisOpt;
    internal ObjectReferenceViewModel relatedTableVm;
    internal ObjectContextViewModel context;
    internal bool cached;
    internal List<ConditionViewModel> conditions;
    internal List<ConditionViewModel> filters;
    internal ViewUI targetUI;

    public override bool IsHeader => false;

    public UIElement TargetUI
    {
        get => targetUI.Value;
    }

    /// <summary>
    /// Existing children are cleared first so that repeated calls do not stack duplicate groups.
    /// For example, two conditions and no filters give a single "Conditions" child holding both
    /// entries and no "Filters" node.
    /// </summary>
    internal void Update()
    {
        ClearChildren();

        if (conditions.Count > 0)
        {
            var conditions_ = new SuperViewModel
            {
                Name = "Conditions",
            };
            conditions_.AddChildren(conditions);

            AddChild(conditions_);
        }

        if (filters.Count > 0)
        {
            var filters_ = new SuperViewModel
            {
                Name = "Filters",
            };
            filters_.AddChildren(filters);

            AddChild(filters_);
        }

        cached = true;
    }

    public override OutlineNodeDescriptor OutlineDescriptor => new(OutlineNodeKind.TableRelation);

    public override DeclarationViewModel UIClone(FSharpOption<ObjectContextViewModel>? replaceContextOpt)
    {
        var context_ = replaceContextOpt switch
        {
            null => context,
            _ => replaceContextOpt.Value,
        };

        // The clone gets fresh, empty condition and filter lists and a false cached flag, so its
        // children come only from what is added to it afterwards.
        return new TableRelationViewModel(
            context_,
            tableRelationAnalysisOpt,
            relatedTableVm)
        {
            link = this.link,
            staticAnalysis = this.staticAnalysis,
        };
    }

    /// <summary>
    /// Nothing is written to the outline for a table relation.
    /// </summary>
    public override void Outline(OutlineWriter writer)
    {
    }

    /// <summary>
    /// Skips the rebuild when no Add call has happened since the last Update.
    /// </summary>
    public void Snapshot()
    {
        if (cached)
        {
            return;
        }

        Update();
    }

    /// <summary>
    /// The child nodes do not change here; the new condition shows up only after the next Snapshot
    /// or Update.
    /// </summary>
    public void AddCondition(ConditionViewModel condition)
    {
        conditions.Add(condition);
        cached = false;
    }

    public void AddFilter(ConditionViewModel filter)
    {
        filters.Add(filter);
        cached = false;
    }
}

public sealed class ViewPropertyViewModel : PropertyViewModel
{
    internal bool cached;
    internal FSharpOption<TreeNodeViewModel> sorting;
    internal FSharpOption<TabularViewModel> order;
    internal List<ConditionViewModel> filters;

    internal void Update()
    {
        ClearChildren();

        // An F# option that is null is None, so each group is added only when its option holds a
        // value.
        if (sorting != null)
        {
            var sorting_ = new SuperViewModel
            {
                Name = "Sorting",
            };
            sorting_.AddChild(sorting.Value);

            AddChild(sorting_);
        }

        if (order != null)
        {
            var order_ = new SuperViewModel
            {
                Name = "Order",
            };
            order_.AddChild(order.Value);

            AddChild(order_);
        }

        if (filters.Count > 0)
        {
            var filters_ = new SuperViewModel
            {
                Name = "Filters",
            };

            // Filters are added one at a time, in list order, under a single "Filters" group.
            foreach (var filter_ in filters)
            {
                filters_.AddChild(filter_);
            }

            AddChild(filters_);
        }

        cached = true;
    }
}

public sealed partial class FieldListPropertyViewModel : PropertyViewModel
{
        /// <summary>
        /// The field list UI is created lazily on the first read of FieldListUI.
        /// </summary>
        public FieldListPropertyViewModel(ObjectContextViewModel context, PropertyIndexNode<NodePath> node, FSharpList<Identifier> ids)
        {
            Initialize(context, OutlineNodeKind.Property);
            this.context = context;
            this.node = node;
            this.ids = ids;
            ((PropertyViewModel)this).context = context;
            this.fieldListUI = new ViewUI(() => new global::h.ae.Container.FieldListPropertyHeader { @this = this }.Invoke(null));
        }

    internal PropertyIndexNode<NodePath> node;
    internal FSharpList<Identifier> ids;
    internal ObjectContextViewModel context;
    internal ViewUI fieldListUI;

    public string Name => node.Identifier.Name;

    public UIElement FieldListUI
    {
        get => fieldListUI.Value;
    }

    /// <summary>
    /// The clone shares node and ids with this instance but gets its own lazily built field list
    /// UI.
    /// </summary>
    public override DeclarationViewModel UIClone(FSharpOption<ObjectContextViewModel>? replaceContextOpt)
    {
        var context_ = replaceContextOpt switch
        {
            null => context,
            _ => replaceContextOpt.Value
        };

        return
            new FieldListPropertyViewModel(context_, node, ids);
    }
}

public sealed partial class PageFieldReferencePropertyViewModel : PropertyViewModel
{
        public PageFieldReferencePropertyViewModel(ObjectContextViewModel context, PropertyIndexNode<NodePath> node, Identifier pageField)
        {
            Initialize(context, OutlineNodeKind.Property);
            this.context = context;
            this.node = node;
            this.pageField = pageField;
            ((PropertyViewModel)this).context = context;
            // The page field UI is built only when FieldUI is first read.
            this.fieldUI = new ViewUI(() => new global::h.ae.Container.PageFieldReferenceUI { @this = this }.Invoke(null));
        }

    internal Identifier pageField;
    internal PropertyIndexNode<NodePath> node;
    internal ObjectContextViewModel context;
    internal ViewUI fieldUI;

    public string Name => node.Identifier.Name;

    public UIElement FieldUI
    {
        get => fieldUI.Value;
    }

    public override DeclarationViewModel UIClone(FSharpOption<ObjectContextViewModel>? replaceContextOpt)
    {
        var context_ = replaceContextOpt switch
        {
            null => context,
            _ => replaceContextOpt.Value
        };

        return new PageFieldReferencePropertyViewModel(context_, node, pageField);
    }
}

public sealed partial class OrderByPropertyViewModel : PropertyViewModel
{
        /// <summary>
        /// Unlike the sibling property models, this one sets up no lazily built UI.
        /// </summary>
        public OrderByPropertyViewModel(ObjectContextViewModel context, PropertyIndexNode<NodePath> node, FSharpList<OrderByExpression> obes)
        {
            Initialize(context, OutlineNodeKind.Property);
            this.context = context;
            this.node = node;
            this.obes = obes;
            ((PropertyViewModel)this).context = context;
        }

    internal FSharpList<OrderByExpression> obes;
    internal PropertyIndexNode<NodePath> node;
    internal ObjectContextViewModel context;

    public string Name => node.Identifier.Name;

    public override DeclarationViewModel UIClone(FSharpOption<ObjectContextViewModel>? replaceContextOpt)
    {
        var context_ = replaceContextOpt switch
        {
            null => context,
            _ => replaceContextOpt.Value
        };

        return new OrderByPropertyViewModel(context_, node, obes);
    }
}

public sealed partial class CalcFormulaPropertyViewModel : PropertyViewModel
{
        /// <summary>
        /// The filter list starts empty and cached starts false, so Snapshot builds the children at
        /// least once.
        /// </summary>
        public CalcFormulaPropertyViewModel(ObjectContextViewModel context, Identifier propertyId, ObjectReferenceViewModel tableOrefViewModel, CalcFormula cf)
        {
            Initialize(context, OutlineNodeKind.Property);
            this.context = context;
            this.propertyId = propertyId;
            this.tableOrefViewModel = tableOrefViewModel;
            this.cf = cf;
            this.filters = new List<ConditionViewModel>();
            ((PropertyViewModel)this).context = context;
            this.tableAndFieldUI = new ViewUI(() => new global::h.ae.Container.CalcFormulaUI { @this = this }.Invoke(null));
        }

    internal ObjectReferenceViewModel tableOrefViewModel;
    internal Identifier propertyId;
    internal ObjectContextViewModel context;
    internal CalcFormula cf;
    internal bool cached;
    internal List<ConditionViewModel> filters;
    internal ViewUI tableAndFieldUI;

    public UIElement TableAndFieldUI
    {
        get => tableAndFieldUI.Value;
    }

    /// <summary>
    /// Filters are grouped under a node named "Where", and that node is left out when no filter has
    /// been added.
    /// </summary>
    internal void Update()
    {
        ClearChildren();

        if (filters.Count > 0)
        {
            var filters_ = new SuperViewModel
            {
                Name = "Where",
            };
            filters_.AddChildren(filters);

            AddChild(filters_);
        }

        cached = true;
    }

    public void Snapshot()
    {
        if (cached)
        {
            return;
        }

        Update();
    }

    /// <summary>
    /// As with TableRelationViewModel, the clone starts with no filters, and only link and
    /// staticAnalysis are carried over from this instance.
    /// </summary>
    public override DeclarationViewModel UIClone(FSharpOption<ObjectContextViewModel>? replaceContextOpt)
    {
        var context_ = replaceContextOpt switch
        {
            null => context,
            _ => replaceContextOpt.Value
        };

        return new CalcFormulaPropertyViewModel(context_, propertyId, tableOrefViewModel, cf)
        {
            link = this.link,
            staticAnalysis = this.staticAnalysis,
        };
    }

    /// <summary>
    /// Marks the children stale so that the next Snapshot rebuilds the "Where" group with this
    /// filter included.
    /// </summary>
    public void AddFilter(ConditionViewModel filter)
    {
        filters.Add(filter);
        cached = false;
    }
}

public sealed partial class ConditionViewModel : DeclarationLinkableViewModel
{
        public ConditionViewModel(ObjectContextViewModel context, Identifier @field, ConditionExpression @value)
        {
            Initialize(context, OutlineNodeKind.Generic);
            this.context = context;
            this.@field = @field;
            this.@value = @value;
            this.fieldUI = new ViewUI(() => new global::h.ae.Container.ConditionFieldUI { @this = this }.Invoke(null));
            // The value UI gets both this instance and an FSharpRef that wraps it, and it is held
            // in a Lazy, so it is built on the first read of ValueUI.
            this.valueUI = new Lazy<UIElement>(() => new global::h.ae.Container.ConditionExpressionUI { @this = this, this0 = new FSharpRef<ConditionViewModel>(this) }.Invoke(null));
        }

    internal ConditionExpression value;
    internal Identifier @field;
    internal ObjectContextViewModel context;
    internal bool cached;
    internal ViewUI fieldUI;
    internal Lazy<UIElement> valueUI;

    public override bool IsHeader => false;

    public UIElement FieldUI
    {
        get => fieldUI.Value;
    }

    /// <summary>
    /// Maps the condition case to a display word; any case not listed falls back to "const".
    /// </summary>
    public string FilterType
    {
        get => value switch
        {
            ConditionExpression.CONST => "const",
            ConditionExpression.FILTER => "filter",
            ConditionExpression.FIELD => "field",
            ConditionExpression.DataItemField => "data item field",
            _ => "const"
        };
    }

    public UIElement ValueUI
    {
        get => valueUI.Value;
    }

    /// <summary>
    /// A condition has no child nodes, so Update only clears them. Since nothing in this class sets
    /// cached back to false, every Snapshot after the first does nothing.
    /// </summary>
    internal void Update()
    {
        ClearChildren();

        cached = true;
    }

    public void Snapshot()
    {
        if (cached)
        {
            return;
        }

        Update();
    }

    public override DeclarationViewModel UIClone(FSharpOption<ObjectContextViewModel>? replaceContextOpt)
    {
        var context_ = replaceContextOpt switch
        {
            null => context,
            _ => replaceContextOpt.Value
        };
        return new ConditionViewModel(context_, @field, value)
        {
            link = this.link,
            staticAnalysis = this.staticAnalysis,
        };
    }

    public override void Outline(OutlineWriter writer)
    {
    }

    /// <summary>
    /// A condition's position is the position of its field identifier, not of its value.
    /// </summary>
    public override FSharpOption<Position> TryPosition => FSharpOption<Position>.Some(@field.Position);
}

public sealed class TopViewModel : ObjectElementViewModel
{
    internal FSharpOption<OutlineNodeKind> outlineNodeType;
    internal FSharpOption<InheritedFromViewModel> inheritedFrom;
    internal string fmtName;

    public override bool IsHeader => false;

    bool isHighlighted;

    public bool IsHighlighted
    {
        get => isHighlighted;
        // The value is stored through the base class's Set helper.
        set => Set(ref isHighlighted, value);
    }

    bool isNavigating;

    public bool IsNavigating
    {
        get => isNavigating;
        set => Set(ref isNavigating, value);
    }

    public string Name => fmtName!;

    public InheritedFromViewModel? InheritedFrom => inheritedFrom?.Value;

    /// <summary>
    /// A None outline kind, which is null, is reported as OutlineNodeKind.None.
    /// </summary>
    public OutlineNodeKind OutlineType => outlineNodeType?.Value ?? OutlineNodeKind.None;

    public override string ToString() => $"TopViewModel {{ name = {fmtName} }}";
}

public sealed partial class CodeBlockViewModel : ObjectElementViewModel
{
    internal ObjectContextViewModel context;
    internal List<CodeLineViewModel> codelines;

    public override bool IsHeader => false;

    /// <summary>
    /// The position is taken from the first code line. For example, an empty codelines list makes
    /// TryHead return None, and the getter then returns default, which is also None.
    /// </summary>
    public override FSharpOption<Position> TryPosition
    {
        get
        {
            var maybeFirstLine = SeqModule.TryHead(codelines);
            if (maybeFirstLine is not null)
            {
                var firstLine = maybeFirstLine.Value;
                return FSharpOption<Position>.Some(firstLine.Position);
            }

            return default;
        }
    }

    /// <summary>
    /// Each read of the property creates a new command object bound to this block.
    /// </summary>
    public CommunityToolkit.Mvvm.Input.IRelayCommand<object> CopyToNewWindowCommand =>
            Command.Sync<object>(new h.ae.Container.CopyCodeBlockText<object>(this), null);

    public CommunityToolkit.Mvvm.Input.IRelayCommand<object> CopyToClipboardCommand =>
            Command.Sync<object>(new h.ae.Container.CodeBlockAction<object>(this), null);

    internal IReadOnlyList<TreeNodeViewModel>? Chunks { get; set; }
}

public sealed partial class CodeChunkViewModel : ObjectElementViewModel, ILineItem
{
    internal CodeLineViewModel[]? lines;
    internal int selectedLine;

    /// <summary>
    /// The 32-line limit is only exposed here; nothing in this class checks it against Lines.
    /// </summary>
    public static int MaxLines => 32;

    public override bool IsHeader => false;

    public CodeLineViewModel[] Lines => lines!;

    public int SelectedLine
    {
        get => selectedLine;
        set => Set(ref selectedLine, value);
    }

    public double LinePitch { get; set; }

    /// <summary>
    /// Array.IndexOf returns -1 when the line is not in this chunk, and that leaves SelectedLine at
    /// -1.
    /// </summary>
    public void Select(CodeLineViewModel line)
    {
        SelectedLine = Array.IndexOf(lines!, line);
    }

    double ILineItem.SelectedLineOffset => selectedLine < 0 ? 0 : selectedLine * LinePitch;

    int ILineItem.LineCount => lines!.Length;

    int ILineItem.SelectedLine => selectedLine;
}
