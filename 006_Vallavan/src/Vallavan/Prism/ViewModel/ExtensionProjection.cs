/*
 * Turns index nodes for properties, table relations and triggers into view models for one object
 * context. Each public method wraps a lazy iterator in SeqModule.Cache, so the input is read and
 * the view models are built only on first enumeration, then reused on later passes. A trace
 * activity is opened only when there is at least one input node, and it stays open until that
 * enumeration ends.
 */
using Microsoft.FSharp.Collections;
using Vallavan.Basis;
using Vallavan.Index.Snapshot;
using Vallavan.Semantics;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;

namespace Vallavan.Prism.ViewModel;

public static class ExtensionProjection
{
	public static IEnumerable<PropertyViewModel> createProperties(ObjectContextViewModel context, IEnumerable<PropertyIndexNode<NodePath>> properties)
	{
		return SeqModule.Cache(propertySequence(context, properties));
	}

	public static IEnumerable<TableRelationViewModel> createTableRelations(ObjectContextViewModel context, IEnumerable<PropertyIndexNode<NodePath>> properties)
	{
		return SeqModule.Cache(tableRelationSequence(context, properties));
	}

	public static IEnumerable<TriggerViewModel> createTriggers(ObjectContextViewModel context, IEnumerable<TriggerIndexNode<NodePath>> triggers)
	{
		return SeqModule.Cache(triggerSequence(context, triggers));
	}

	private static IEnumerable<PropertyViewModel> propertySequence(ObjectContextViewModel context, IEnumerable<PropertyIndexNode<NodePath>> properties)
	{
		// The input is copied once, when enumeration starts, so that its length can be checked and
		// the grouping can read it again.
		ImmutableArray<PropertyIndexNode<NodePath>> propertyImmutableArray = ImmutableArray.CreateRange(properties);

		if (propertyImmutableArray.Length > 0)
		{
			using Activity? _ = Prism.ViewModel.ExtensionProjection.trace.Info("CreateProperties");

			// ToLower makes name matching case-insensitive; GroupBy keeps input order inside each
			// group, so that order decides which entry wins.
			IEnumerable<IGrouping<string, PropertyIndexNode<NodePath>>> group = from property in propertyImmutableArray
																				group property by property.Identifier.Name.ToLower() into g
																				select g;

			foreach (IGrouping<string, PropertyIndexNode<NodePath>> g in group)
			{
				// Counting down marks only the last property of each group Active and earlier ones
				// Overwritten; for Name, name, NAME the count goes 2, 1, 0, giving Overwritten,
				// Overwritten, Active.
				int countdown = g.Count();
				foreach (PropertyIndexNode<NodePath> property in g)
				{
					countdown--;
					SyntaxView syntax = countdown == 0
								? SyntaxView.Active
								: SyntaxView.Overwritten;
					yield return ViewModelProjection.createProperty(context, property, syntax);
				}
			}
		}
	}

	private static IEnumerable<TableRelationViewModel> tableRelationSequence(ObjectContextViewModel context, IEnumerable<PropertyIndexNode<NodePath>> properties)
	{
		ImmutableArray<PropertyIndexNode<NodePath>> propertyImmutableArray = ImmutableArray.CreateRange(properties);

		if (propertyImmutableArray.Length > 0)
		{
			using Activity? _ = Prism.ViewModel.ExtensionProjection.trace.Info("CreateTableRelations");

			// Relations from every property are flattened in input order and all marked Active,
			// with no grouping by name.
			foreach (TableRelationIndexNode<NodePath> relation in propertyImmutableArray.SelectMany(p => p.TableRelations))
			{
				yield return ViewModelProjection.createTableRelation(context, relation, SyntaxView.Active);
			}
		}
	}

	private static IEnumerable<TriggerViewModel> triggerSequence(ObjectContextViewModel context, IEnumerable<TriggerIndexNode<NodePath>> triggers)
	{
		ImmutableArray<TriggerIndexNode<NodePath>> immutableTriggers = ImmutableArray.CreateRange(triggers);

		if (immutableTriggers.Length > 0)
		{
			using Activity? _ = Prism.ViewModel.ExtensionProjection.trace.Info("CreateTriggers");

			foreach (TriggerIndexNode<NodePath> trigger in immutableTriggers)
			{
				// Unlike properties and relations, triggers are passed no syntax view.
				yield return ViewModelProjection.createTrigger(context, trigger, null);
			}
		}
	}

	internal static ATrace trace { get; } = ProjectionTraces.ExtensionProjectionTrace;
}
