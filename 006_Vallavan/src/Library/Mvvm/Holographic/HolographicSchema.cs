// The WPF app's own library: a schema model of tables (their fields as columns) and the relations
// between them, as the table relations page builds it from its included tables.
using System;
using System.Collections.Generic;
using System.Linq;
using Vallavan.Index;
using Vallavan.Index.Symbol;

namespace Vallavan.Prism.Mvvm.Holographic
{
    /// <summary>A column of a table: the field's number and name.</summary>
    public sealed record HolographicColumn(int Id, string Name);

    /// <summary>
    /// A table of the model: its name, schema (its namespace, empty without one), columns, the
    /// counts of its unexplored relations in and out, and what exploring each way does.
    /// </summary>
    public sealed class HolographicTable
    {
        public HolographicTable(string name, string schema, IReadOnlyList<HolographicColumn> columns, int incomingCount, int outgoingCount, Action exploreIn, Action exploreOut)
        {
            this.Name = name;
            this.Schema = schema;
            this.Columns = columns;
            this.IncomingCount = incomingCount;
            this.OutgoingCount = outgoingCount;
            this.ExploreIn = exploreIn;
            this.ExploreOut = exploreOut;
        }

        public HolographicTable(string name, string schema, IReadOnlyList<HolographicColumn> columns)
            : this(name, schema, columns, 0, 0, null, null)
        {
        }

        public string Name { get; }
        public string Schema { get; }
        public IReadOnlyList<HolographicColumn> Columns { get; }
        public int IncomingCount { get; }
        public int OutgoingCount { get; }

        /// <summary>Null when the table offers no exploring.</summary>
        public Action ExploreIn { get; }

        public Action ExploreOut { get; }
    }

    /// <summary>A table relation from one table of the model to another.</summary>
    public sealed record HolographicRelation(string FromTable, string ToTable);

    public sealed class HolographicSchemaModel
    {
        public List<HolographicTable> Tables { get; } = new();

        public List<HolographicRelation> Relations { get; } = new();
    }

    public static class HolographicSchemaProvider
    {
        /// <summary>
        /// The tables of the symbols given, with their fields (a table extension's fields too when
        /// includeExtensionFields is set), and the table relations among them.
        /// </summary>
        public static HolographicSchemaModel buildModel(WorkspaceSymbolIndex symbols, int[] tableSymbols, bool includeExtensionFields)
        {
            var model = new HolographicSchemaModel();
            var shown = new HashSet<int>(tableSymbols);
            foreach (int table in tableSymbols)
            {
                var fields = symbols.Object(table).Fields.AsEnumerable();
                if (includeExtensionFields)
                {
                    var extensions = symbols.GetObjectDependencySourcesSeq(table, ObjectDependencyKind.Extends);
                    fields = fields.Concat(extensions.SelectMany(extension => symbols.Object(extension).Fields));
                }
                var columns = fields.Select(field => new HolographicColumn(field.Index, field.Name)).ToList();
                var schema = symbols.TryNamespaceName(table) is { Value: { } ns } ? ns.ToString() : "";
                model.Tables.Add(new HolographicTable(symbols.UnqualifiedNameString(table), schema, columns));
            }
            foreach (int table in tableSymbols)
            {
                foreach (int target in symbols.GetObjectDependencyTargetsSeq(table, ObjectDependencyKind.TableRelation).Distinct())
                {
                    if (shown.Contains(target))
                    {
                        model.Relations.Add(new HolographicRelation(symbols.UnqualifiedNameString(table), symbols.UnqualifiedNameString(target)));
                    }
                }
            }
            return model;
        }
    }
}
