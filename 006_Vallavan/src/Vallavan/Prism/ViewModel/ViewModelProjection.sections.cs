using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

// The object page's body sections, read from the object's syntax, and the object's relations to
// other objects, read from the symbol index and its object graph.
public static partial class ViewModelProjection
{
	/// <summary>The object's body sections: a page's layout and action areas, views and analysis
	/// views; a report's data items (with their columns and data items), labels, layouts and request
	/// page; a query's data items (with their columns, filters and data items); an xmlport's nodes
	/// (with the nodes under them); a dotnet package's assemblies.</summary>
	static void addSections(ObjectViewModel page, ObjectContextViewModel context, AlObject o)
	{
		DeclarationReference global(DeclarationReference local) => local.Globalize(context.Q(context.DefinedInObject));
		if (o.Layout is { } layout)
			foreach (var area in controlAreas(layout.Value.Item1))
				page.AddPageControlArea(linked(new PageControlAreaViewModel(context, global(DeclarationReference.NewPageControlDeclarationReference(area.Item1)), area.Item1),
					context, Link.NewPageControlAreaLink(area.Item1)));
		if (o.Actions is { } actions)
			foreach (var area in actionAreas(actions.Value.Item1))
				page.AddPageActionArea(linked(new PageActionAreaViewModel(context, global(DeclarationReference.NewPageActionDeclarationReference(area.Item1)), area.Item1, true, obsoleteOf(area.Item3)),
					context, Link.NewPageActionAreaLink(area.Item1)));
		if (o.Views is { } views)
			foreach (var view in views.Value.Item1)
				page.AddPageView(linked(new PageViewViewModel(context, global(DeclarationReference.NewPageViewDeclarationReference(view.Item1)), view.Item1, true, obsoleteOf(view.Item2)),
					context, Link.NewPageViewLink(view.Item1)));
		if (o.AnalysisViews is { } analysisViews)
			foreach (var view in analysisViews.Value.Item1)
				page.AddAnalysisView(linked(new AnalysisViewViewModel(context, global(DeclarationReference.NewAnalysisViewDeclarationReference(view.Identifier)), view.Identifier),
					context, Link.NewAnalysisViewLink(view.Identifier)));
		if (o.DataSet is { } dataSet)
			foreach (var item in dataItems(dataSet.Value.Item1))
				page.AddDataSetItem(reportDataItem(context, global, item));
		if (o.Labels is { } labels)
			foreach (var label in reportLabels(labels.Value.Item1))
				page.AddReportLabel(linked(label switch
				{
					ReportLabel.Label l => new ReportLabelViewModel(context, l.Item1, FSharpValueOption<string>.NewValueSome(l.Item2), l.Item3, FSharpList<IdentifierEqualsString>.Empty),
					_ => new ReportLabelViewModel(context, labelName(label), FSharpValueOption<string>.ValueNone, null, ((ReportLabel.MultiLanguageLabel)label).Item2),
				}, context, Link.NewReportLabelLink(labelName(label))));
		if (o.Rendering is { } rendering)
			foreach (var reportLayout in reportLayouts(rendering.Value.Item1))
				page.AddReportLayout(linked(new ReportLayoutViewModel(context, reportLayout.Item1), context, Link.NewReportLayoutLink(reportLayout.Item1)));
		if (o.RequestPage is { } requestPage)
			page.SetRequestPage(linked(new RequestPageViewModel(context, true, obsoleteOf(requestPage.Value.Item1)), context, Link.NewRequestPageLink(requestPage.Value.Item5)));
		if (o.Elements is { } elements)
			foreach (var item in queryElements(elements.Value.Item1).OfType<AbstractQueryElement.QueryDataItem>())
				page.AddQueryDataItem(queryDataItem(context, global, item));
		if (o.Schema is { } schema)
			foreach (var node in xmlPortNodes(schema.Value.Item1))
				page.AddXmlPortNode(xmlPortNode(context, global, node));
		foreach (var assembly in assemblies(o.Assemblies))
			page.AddDotNetAssembly(linked(new DotNetAssemblyViewModel(context, assembly.Item1), context, Link.NewDotNetAssemblyLink(assembly.Item1)));
	}

	static ReportDataItemViewModel reportDataItem(ObjectContextViewModel context, Func<DeclarationReference, DeclarationReference> global, ReportDataItems.DataItem item)
	{
		var typed = new TypedIdentifier(item.Item1, TypeDefinition.NewTypeRecord(item.Item2.Reference, ImmutableArray<Position>.Empty));
		var vm = new ReportDataItemViewModel(context, global(DeclarationReference.NewReportDataItemDeclarationReference(typed)), item.Item1, item.Item2, true, obsoleteOf(item.Item4));
		foreach (var element in dataItemElements(item.Item3))
		{
			if (element is ReportElement.ColumnElement columns)
				foreach (var column in reportColumns(columns.Item))
					vm.AddColumn(linked(new ReportColumnViewModel(context, global(DeclarationReference.NewReportColumnDeclarationReference(column.Item1)), column.Item1, column.Item4, true, obsoleteOf(column.Item3)),
						context, Link.NewReportColumnLink(column.Item1, FSharpValueOption<Identifier>.ValueNone)));
			else if (element is ReportElement.DataItemElement nested)
				foreach (var child in dataItems(nested.Item))
					vm.AddDataItem(reportDataItem(context, global, child));
		}
		vm.Snapshot();
		return linked(vm, context, Link.NewReportDataItemLink(item.Item1));
	}

	static QueryDataItemViewModel queryDataItem(ObjectContextViewModel context, Func<DeclarationReference, DeclarationReference> global, AbstractQueryElement.QueryDataItem item)
	{
		var typed = new TypedIdentifier(item.Item1, TypeDefinition.NewTypeRecord(item.Item2.Reference, ImmutableArray<Position>.Empty));
		var vm = new QueryDataItemViewModel(context, global(DeclarationReference.NewQueryDataItemDeclarationReference(typed)), item.Item1, item.Item2);
		foreach (var element in queryElements(item.Item3))
		{
			switch (element)
			{
				case AbstractQueryElement.QueryColumn column:
					vm.AddColumn(linked(new QueryColumnViewModel(context, global(DeclarationReference.NewQueryColumnDeclarationReference(column.Item1, item.Item1, context.DefinedInObject, column.Item2, null)),
						column.Item1, item.Item2, column.Item2, true, obsoleteOf(column.Item3)), context, Link.NewQueryColumnLink(column.Item1)));
					break;
				case AbstractQueryElement.QueryFilter filter:
					vm.AddFilter(linked(new QueryFilterViewModel(context, global(DeclarationReference.NewQueryFilterDeclarationReference(filter.Item1)),
						filter.Item1, item.Item2, filter.Item2, true, obsoleteOf(filter.Item3)), context, Link.NewQueryFilterLink(filter.Item1)));
					break;
				case AbstractQueryElement.QueryDataItem child:
					vm.AddDataItem(queryDataItem(context, global, child));
					break;
			}
		}
		vm.Snapshot();
		return linked(vm, context, Link.NewQueryDataItemLink(item.Item1));
	}

	static XmlPortNodeViewModel xmlPortNode(ObjectContextViewModel context, Func<DeclarationReference, DeclarationReference> global, AbstractXmlPortNode node)
	{
		switch (node)
		{
			case AbstractXmlPortNode.TableElement table:
			{
				var typed = new TypedIdentifier(table.Item1, TypeDefinition.NewTypeRecord(table.Item2.Reference, ImmutableArray<Position>.Empty));
				var vm = new XmlPortTableElementViewModel(context, global(DeclarationReference.NewXmlPortTableElementDeclarationReference(typed)), table.Item1, table.Item2);
				foreach (var child in xmlPortNodes(table.Item3))
					vm.AddSubNode(xmlPortNode(context, global, child));
				vm.Snapshot();
				return linked(vm, context, Link.NewXmlPortTableElementLink(table.Item1));
			}
			case AbstractXmlPortNode.TextElement text:
			{
				var vm = new XmlPortTextElementViewModel(context, global(DeclarationReference.NewXmlPortTextElementDeclarationReference(text.Item1)), text.Item1);
				foreach (var child in xmlPortNodes(text.Item2))
					vm.AddSubNode(xmlPortNode(context, global, child));
				vm.Snapshot();
				return linked(vm, context, Link.NewXmlPortTextElementLink(text.Item1));
			}
			case AbstractXmlPortNode.FieldElement field:
				return linked(new XmlPortFieldElementViewModel(context, field.Item1, field.Item5), context, Link.NewXmlPortFieldElementLink(field.Item1));
			case AbstractXmlPortNode.TextAttribute attribute:
				return linked(new XmlPortTextAttributeViewModel(context, global(DeclarationReference.NewXmlPortTextAttributeDeclarationReference(attribute.Item1)), attribute.Item1),
					context, Link.NewXmlPortTextAttributeLink(attribute.Item1));
			default:
				var fieldAttribute = (AbstractXmlPortNode.FieldAttribute)node;
				return linked(new XmlPortFieldAttributeViewModel(context, fieldAttribute.Item1, fieldAttribute.Item4), context, Link.NewXmlPortFieldAttributeLink(fieldAttribute.Item1));
		}
	}

	// The items of the syntax's pairwise lists, in source order.
	static IEnumerable<PageControlArea.ControlArea> controlAreas(PageControlArea a) => a switch
	{
		PageControlArea.PageControlAreas p => controlAreas(p.Item1).Concat(controlAreas(p.Item2)),
		PageControlArea.ControlArea c => new[] { c },
		_ => Enumerable.Empty<PageControlArea.ControlArea>(),
	};

	static IEnumerable<PageActionArea.ActionArea> actionAreas(PageActionArea a) => a switch
	{
		PageActionArea.PageActionAreas p => actionAreas(p.Item1).Concat(actionAreas(p.Item2)),
		PageActionArea.ActionArea c => new[] { c },
		_ => Enumerable.Empty<PageActionArea.ActionArea>(),
	};

	static IEnumerable<ReportDataItems.DataItem> dataItems(ReportDataItems d) => d switch
	{
		ReportDataItems.DataItems p => dataItems(p.Item1).Concat(dataItems(p.Item2)),
		ReportDataItems.DataItem i => new[] { i },
		_ => Enumerable.Empty<ReportDataItems.DataItem>(),
	};

	static IEnumerable<ReportElement> dataItemElements(ReportDataItemElement e) => e switch
	{
		ReportDataItemElement.DataItemElements p => dataItemElements(p.Item1).Concat(dataItemElements(p.Item2)),
		ReportDataItemElement.Element i => new[] { i.Item },
		_ => Enumerable.Empty<ReportElement>(),
	};

	static IEnumerable<ReportColumns.Column> reportColumns(ReportColumns c) => c switch
	{
		ReportColumns.Columns p => reportColumns(p.Item1).Concat(reportColumns(p.Item2)),
		ReportColumns.Column i => new[] { i },
		_ => Enumerable.Empty<ReportColumns.Column>(),
	};

	static IEnumerable<ReportLabel> reportLabels(ReportLabel l) => l switch
	{
		ReportLabel.ReportLabels p => reportLabels(p.Item1).Concat(reportLabels(p.Item2)),
		ReportLabel.Label or ReportLabel.MultiLanguageLabel => new[] { l },
		_ => Enumerable.Empty<ReportLabel>(),
	};

	static Identifier labelName(ReportLabel label) => label is ReportLabel.Label l ? l.Item1 : ((ReportLabel.MultiLanguageLabel)label).Item1;

	static IEnumerable<ReportLayout.Layout> reportLayouts(ReportLayout l) => l switch
	{
		ReportLayout.Layouts p => reportLayouts(p.Item1).Concat(reportLayouts(p.Item2)),
		ReportLayout.Layout i => new[] { i },
		_ => Enumerable.Empty<ReportLayout.Layout>(),
	};

	static IEnumerable<AbstractQueryElement> queryElements(QueryElement e) => e switch
	{
		QueryElement.QueryElementPair p => queryElements(p.Item1).Concat(queryElements(p.Item2)),
		QueryElement.QueryElementItem i => new[] { i.Item1 },
		_ => Enumerable.Empty<AbstractQueryElement>(),
	};

	static IEnumerable<AbstractXmlPortNode> xmlPortNodes(XmlPortNode n) => n switch
	{
		XmlPortNode.XmlPortNodePair p => xmlPortNodes(p.Item1).Concat(xmlPortNodes(p.Item2)),
		XmlPortNode.XmlPortNodeItem i => new[] { i.Item1 },
		_ => Enumerable.Empty<AbstractXmlPortNode>(),
	};

	static IEnumerable<DotNetAssembly.Assembly> assemblies(DotNetAssembly a) => a switch
	{
		DotNetAssembly.Assemblies p => assemblies(p.Item1).Concat(assemblies(p.Item2)),
		DotNetAssembly.Assembly i => new[] { i },
		_ => Enumerable.Empty<DotNetAssembly.Assembly>(),
	};

	/// <summary>The object's relations: its namespace and usings, the object it extends or
	/// customizes, the interfaces it implements, the objects that extend or customize it, the
	/// objects that implement or extend it (an interface), and the objects it uses and that use it
	/// (the object graph's dependencies of each kind).</summary>
	static void addRelations(ObjectViewModel page, ObjectContextViewModel context, WorkspaceViewModel workspace, int objectSymbol)
	{
		WorkspaceSymbolIndex symbols = workspace.Context.Symbols;
		AlObject o = symbols.Object(objectSymbol).Object;
		ObjectReferenceViewModel reference(int symbol)
		{
			var q = symbols.Object(symbol).QualifiedNameReference;
			return workspace.FindOrCreateObjectReference(new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(q.Module), q.Object));
		}
		ObjectReferenceViewModel resolved(ObjectReference oref) =>
			symbols.TryObjectSymbol(objectSymbol, oref) is { IsSome: true } s ? reference(s.Item)
				: workspace.FindOrCreateObjectReference(new QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, oref));

		if (o.Namespace.Identifiers.Length > 0)
			page.SetNamespaceDeclaration(new NamespaceDeclarationViewModel(context, new Vallavan.Prism.Mvvm.ViewModels.Al.Object.NamespaceNameViewModel(workspace.Context, o.Namespace)));
		foreach (var used in o.Usings)
			page.AddUsingDirective(new UsingDirectiveViewModel(context, new Vallavan.Prism.Mvvm.ViewModels.Al.Object.NamespaceNameViewModel(workspace.Context, used)));
		if (o.Extends is { } extended)
		{
			if (o.ObjectType == ObjectType.PageCustomization)
				page.AddCustomizesObject(new CustomizesObjectViewModel(context, resolved(extended.Value)));
			else
				page.AddExtendsObject(new ExtendsObjectViewModel(context, resolved(extended.Value)));
		}
		if (o.ObjectType != ObjectType.Interface)
			foreach (var implemented in o.Implements)
				page.AddImplementsInterface(new ImplementsInterfaceViewModel(context, resolved(implemented)));
		foreach (var extension in symbols.Extensions(objectSymbol))
		{
			if (symbols.ObjectType(extension) == ObjectType.PageCustomization)
				page.AddObjectCustomization(new CustomizationViewModel(context, reference(extension)));
			else
				page.AddObjectExtension(new ExtensionViewModel(context, reference(extension)));
		}
		var graph = symbols.ObjectGraph;
		if (o.ObjectType == ObjectType.Interface)
		{
			foreach (var implementer in graph.GetSourcesSeq(objectSymbol, ObjectDependencyKind.Implements))
				page.AddInterfaceImplementation(new InterfaceImplementationViewModel(context, reference(implementer)));
			foreach (var extending in graph.GetSourcesSeq(objectSymbol, ObjectDependencyKind.ExtendsInterface))
				page.AddInterfaceExtendedBy(new InterfaceExtendedByViewModel(context, reference(extending)));
		}
		var self = ObjectGraphNode.NewSymbolic(objectSymbol);
		AggregateObjectGraphDependency[] dependencies(Func<ObjectDependencyKind, IEnumerable<ObjectGraphNode>> nodes) =>
			Enum.GetValues<ObjectDependencyKind>()
				.SelectMany(kind => nodes(kind).Where(n => !n.Equals(self)).Select(n => (n, kind)))
				.GroupBy(x => x.n)
				.Select(g => new AggregateObjectGraphDependency(g.Key, g.Select(x => x.kind).ToImmutableHashSet()))
				.ToArray();
		T labelled<T>(T usage) where T : ObjectUsageViewModel
		{
			usage.filterLabels = DependencyKindLabels.ofUsage(usage.usage).Select(pill => pill.Item1).ToArray();
			return usage;
		}
		foreach (var user in dependencies(kind => graph.GetSourcesSeq(self, kind)))
			page.AddObjectUsage(labelled(new ObjectUsedByViewModel(user, context)));
		foreach (var used in dependencies(kind => graph.GetTargetsSeq(self, kind)))
			page.AddObjectUsing(labelled(new ObjectUsingViewModel(used, context)));
	}
}
