/*
 * Turns parsed object-model data (properties, object references and chains of declaration
 * references) into node-path step view models. Each step carries a display label in SyntaxName, a
 * name and details for its kind. propertyValue renders a property as one short text and is reused
 * by propertyStep. stepOfDeclRef dispatches on each declaration-reference case and calls the
 * smaller step builders. stepsOfDeclPath maps a whole path through DeclarationStepChooser, which
 * fills field numbers from the symbol index before falling back to stepOfDeclRef, and cases that
 * yield None are dropped from the result.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using static Vallavan.Syntax.Extensions;
using QueryColumnKind = Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.QueryColumnKind;
using XmlPortElementKind = Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.XmlPortElementKind;
using XmlPortSourceKind = Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.XmlPortSourceKind;

namespace Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;

    [global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class NodePathBuilder
    {
        /// <summary>
        /// Renders one property as a short display string by testing its case in turn. A null
        /// result means there is nothing worth showing: a view with neither sorting nor filters, an
        /// empty link list, an empty table-relation chain, or any case not tested below.
        /// </summary>
        public static string propertyValue(Property prop)
        {
            if (prop.IsStringProperty)
            {
                var stringProperty = (Property.StringProperty)prop;
                var text = stringProperty.Item2;
                var name = stringProperty.Item1;
                // A string property whose name ends in "ML" is parsed into (label, text) pairs and
                // one text is picked: the pair labelled "ENU", else the first pair, else the raw
                // text when parsing yields no pairs. For example, pairs [("DEU","a"); ("ENU","b")]
                // give "b", and [("DEU","a")] gives "a". Other string properties return their text
                // unchanged.
                if (name.EndsWith("ML"))
                {
                    var tupleList = MlParsing.parseMlBody(text);
                    // TryFind returns null (F# None) when no pair matches, which is what the null
                    // checks below test.
                    var fso = ListModule.TryFind<Tuple<string, string>>(IsEnglishLabel.Instance, tupleList);
                    if (fso != null)
                    {
                        return fso.Value.Item2;
                    }
                    var fs1 = ListModule.TryHead<Tuple<string, string>>(tupleList);
                    if (fs1 != null)
                    {
                        return fs1.Value.Item2;
                    }
                    return text;
                }
                return text;
            }
            if (prop.IsIntProperty)
            {
                var intProperty = (Property.IntProperty)prop;
                var num = intProperty.Item2;
                // Invariant culture keeps the digits and the negative sign the same whatever the
                // current culture is, so -5 always renders as "-5".
                return num.ToString(null, CultureInfo.InvariantCulture);
            }
            if (prop.IsOptionStringProperty)
            {
                var optionStringProperty = (Property.OptionStringProperty)prop;
                return optionStringProperty.Item2;
            }
            if (prop.IsObjectReferenceProperty)
            {
                var objectReferenceProperty = (Property.ObjectReferenceProperty)prop;
                var value = objectReferenceProperty.Item2;
                return value.Format;
            }
            if (prop.IsFieldListProperty)
            {
                var fieldListProperty = (Property.FieldListProperty)prop;
                var items = fieldListProperty.Item2;
                // Each identifier is stripped by WithoutSpecialCharacters and the names are joined
                // with ", ". Fields A and B give "A, B", and an empty field list gives an empty
                // string.
                FSharpList<string> names = ListModule.Map<Identifier, string>(FieldListNameMapper.Instance, items);
                return StringModule.Concat(", ", names);
            }
            if (prop.IsSourceFieldProperty)
            {
                var sourceFieldProperty = (Property.SourceFieldProperty)prop;
                var table = sourceFieldProperty.table;
                var field = sourceFieldProperty.field;
                // Renders the table and field as "table.field", so table Customer and field Name
                // give "Customer.Name".
                return string.Concat(table.WithoutSpecialCharacters(), ".", field.WithoutSpecialCharacters());
            }
            if (prop.IsExpressionProperty)
            {
                var expressionProperty = (Property.ExpressionProperty)prop;
                var expr = expressionProperty.Item2;
                // Expressions are rendered only for a few simple shapes: a bare identifier, an
                // integer, a string literal, or a lookup between two identifiers. Every other
                // expression shows as "...".
                if (expr.IsIdentifier)
                {
                    var id = (Expression.Identifier)expr;
                    return id.Item.WithoutSpecialCharacters();
                }
                if (expr.IsInteger)
                {
                    var integer = (Expression.Integer)expr;
                    return integer.Item1.ToString(null, CultureInfo.InvariantCulture);
                }
                if (expr.IsString)
                {
                    var stringExpression = (Expression.String)expr;
                    // String literals are wrapped in single quotes, so Yes becomes 'Yes'.
                    return string.Concat("'", stringExpression.Item1, "'");
                }
                if (expr.IsBinaryOp)
                {
                    var binaryOp = (Expression.BinaryOp)expr;
                    // Only the lookup operator with an identifier on both sides is rendered, as
                    // left operand, a dot, then right operand. Any other binary operation falls
                    // through to "...".
                    if (binaryOp.Item1.IsIdentifier && binaryOp.Item2 == BinaryOperator.Lookup && binaryOp.Item3.IsIdentifier)
                    {
                        var identifierLeft = (Expression.Identifier)binaryOp.Item1;
                        var identifierRight = (Expression.Identifier)binaryOp.Item3;
                        var tableId = identifierRight.Item;
                        var fieldId = identifierLeft.Item;
                        return string.Concat(fieldId.WithoutSpecialCharacters(), ".", tableId.WithoutSpecialCharacters());
                    }
                }
                return "...";
            }
            if (prop.IsViewProperty)
            {
                var viewProperty = (Property.ViewProperty)prop;
                var view = viewProperty.Item2;
                // Only the first sorting identifier is shown; an empty sorting list leaves text as
                // "".
                var first = ListModule.TryHead<Identifier>(view.Sorting);
                var text = (first != null) ? first.Value.WithoutSpecialCharacters() : "";
                var count = view.Filters.Length;
                // Pluralises for more than one filter. Sorting Code with 2 filters gives "Code (2
                // filters)", 1 filter without sorting gives "(1 filter)", sorting alone gives
                // "Code", and neither gives null.
                var s = (count > 1) ? "s" : "";
                if (count > 0)
                {
                    if (!string.Equals(text, ""))
                    {
                        return PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<string, int, string>>("%P() (%P() filter%P())", new object[] { text, count, s }, null));
                    }
                    return PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<int, string>>("(%P() filter%P())", new object[] { count, s }, null));
                }
                if (!string.Equals(text, ""))
                {
                    return text;
                }
                return null;
            }
            if (prop.IsLinkProperty)
            {
                var linkProperty = (Property.LinkProperty)prop;
                var linkSources = linkProperty.Item2;
                // Zero link sources yields null, one gives "(1 link)" and three give "(3 links)".
                var noOfSources = linkSources.Length;
                var s = (noOfSources > 1) ? "s" : "";
                if (noOfSources > 0)
                {
                    return PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<int, string>>("(%P() link%P())", new object[] { noOfSources, s }, null));
                }
                return null;
            }
            if (prop.IsCalcFormulaProperty)
            {
                var calcFormulaProperty = (Property.CalcFormulaProperty)prop;
                var calcFormula = calcFormulaProperty.Item1;
                var field = calcFormula.Field;
                // The field part is optional. Function Sum over table Ledger with field Amount
                // gives "Sum(Ledger.Amount)", and without a field gives "Sum(Ledger)", the
                // function text coming from CalcMethodToString.
                var text = (field != null) ? string.Concat(".", field.Value.WithoutSpecialCharacters()) : "";
                var source = calcFormula.Table;
                var function = calcFormula.Function;
                return PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<string, string, string>>("%P()(%P()%P())", new object[] { function.CalcMethodToString(), source.WithoutSpecialCharacters(), text }, null));
            }
            if (prop.IsTableRelationProperty)
            {
                var tableRelationProperty = (Property.TableRelationProperty)prop;
                var chain = tableRelationProperty.Item1;
                // A non-null TailOrNull means the chain list is non-empty. Only its head link is
                // rendered, as table or table.field; further links in the chain are not shown.
                if (chain.TailOrNull != null)
                {
                    var head = chain.HeadOrDefault;
                    var field = head.Field;
                    var text = (field != null) ? string.Concat(".", field.Value.WithoutSpecialCharacters()) : "";
                    var source = head.Table;
                    return string.Concat(source.WithoutSpecialCharacters(), text);
                }
                return null;
            }
            if (prop.IsPermissionProperty)
            {
                var permissionProperty = (Property.PermissionProperty)prop;
                var permission = permissionProperty.Item2;
                var typ = permission.Typ;
                var number = permission.Number;
                var permissions = permission.Permissions;
                // Type, number and permission text are run together with an equals sign, so type
                // T, number 18 and permissions R give "T18=R".
                return PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<string, int, string>>("%P()%P()=%P()", new object[] { typ, number, permissions }, null));
            }
            return null;
        }

        /// <summary>
        /// Builds an object step. When the symbol index resolves the reference, both name and id
        /// come from the index. Otherwise only what the reference itself holds is filled: a name
        /// reference gives its name with a null id, and an id reference gives its number with a
        /// null name.
        /// </summary>
        public static ObjectStepViewModel objectStep(ObjectReference oref, WorkspaceSymbolIndex index)
        {
            var item = index.IdAndName(oref);
            var name = (item != null) ? item.Value.Name
                : oref.Reference.IsIdReference ? null
                : ((Reference.NameReference)oref.Reference).Item;
            var id = (item != null) ? item.Value.Id
                : oref.Reference.IsNameReference ? (int?)null
                : ((Reference.IdReference)oref.Reference).Item;
            return new ObjectStepViewModel { SyntaxName = oref.TypeName, Type = oref.ObjectType, Name = name, Id = id };
        }

        /// <summary>
        /// Builds a procedure step from the scope, identifier and optional return type. A named
        /// return sets ReturnName to the stripped identifier plus a type UI, an unnamed return sets
        /// only the type UI, and no return type leaves both null. Type UIs are requested at
        /// NodePath.Top, whereas the field and return steps in stepOfDeclRef pass the caller's node
        /// path.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[] { 1, 6 })]
        public static NodePathStepViewModel procedureStep(IAppWorkspace context, FSharpList<Annotation> header_0, ProcedureScope scope, Identifier id, ParameterDeclaration header_3, FSharpOption<ReturnType> returnTypeOpt, FSharpList<Position> header_5)
        {
            var isLocal = scope.IsLocal;
            string returnName;
            System.Windows.UIElement returnTypeUI;
            var returnTypeOption = returnTypeOpt;
            // A null option is F# None, meaning the procedure declares no return type.
            if (returnTypeOption == null)
            {
                returnName = null;
                returnTypeUI = null;
            }
            else if (returnTypeOption.Value.IsNamedReturn)
            {
                var namedReturnType = (ReturnType.NamedReturn)returnTypeOption.Value;
                TypeDefinition typeDefinition_1 = namedReturnType.Item2;
                var identifier = namedReturnType.Item1;
                returnName = identifier.WithoutSpecialCharacters();
                returnTypeUI = context.WorkspaceDialogService.GetTypeDefinitionUi(NodePath.Top, typeDefinition_1);
            }
            else
            {
                var typeDefinition = ((ReturnType.UnNamedReturn)returnTypeOption.Value).Item1;
                returnName = null;
                returnTypeUI = context.WorkspaceDialogService.GetTypeDefinitionUi(NodePath.Top, typeDefinition);
            }
            // The scope decides both the label ("Local Procedure" or "Procedure") and the IsLocal
            // flag, so the two always agree.
            return new ProcedureStepViewModel { SyntaxName = isLocal ? "Local Procedure" : "Procedure", Name = id.WithoutSpecialCharacters(), IsLocal = isLocal, ReturnName = returnName, ReturnTypeUI = returnTypeUI };
        }

        /// <summary>
        /// Builds a parameter step whose type UI is requested at NodePath.Top. IsByReference is
        /// copied from the evaluation case.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[] { 1, 3 })]
        public static NodePathStepViewModel parameterStep(IAppWorkspace context, Identifier id, TypeDefinition typeDef, ParameterEvaluation evaluation)
        {
            return new ParameterStepViewModel { SyntaxName = "Parameter", Name = id.WithoutSpecialCharacters(), TypeUI = context.WorkspaceDialogService.GetTypeDefinitionUi(NodePath.Top, typeDef), IsByReference = evaluation.IsByReference };
        }

        /// <summary>
        /// Builds a dataport data-item step. The table name is resolved through the symbol index,
        /// falling back to the reference's Format text, and is null when there is no table
        /// reference. The data-item name is shown only when it differs from that table name.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[] { 1, 2 })]
        public static NodePathStepViewModel dataportDataItemStep(WorkspaceSymbolIndex index, FSharpOption<string> dataItemName, FSharpOption<ObjectReference> tableRef)
        {
            string tableName;
            if (tableRef != null)
            {
                var found = index.SearchObjectName(tableRef.Value);
                tableName = (found != null) ? found.Value : tableRef.Value.Format;
            }
            else
            {
                tableName = null;
            }
            // A data item named Customer over table Customer gives Name null and Table "Customer",
            // so the name is not repeated. Without a table reference tableName is null, so any
            // given data-item name is kept.
            var filtered = (dataItemName != null && tableName != dataItemName.Value) ? dataItemName.Value : null;
            return new DataportDataItemStepViewModel { SyntaxName = "Data Item", Name = filtered, Table = tableName };
        }

        /// <summary>
        /// Joins the variable and event identifiers with " :: ", so X and Y give "X :: Y".
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[] { 1, 1 })]
        public static NodePathStepViewModel eventStep(Identifier variableId, Identifier eventId)
        {
            return new EventStepViewModel { SyntaxName = "Event", Name = string.Concat(variableId.WithoutSpecialCharacters(), " :: ", eventId.WithoutSpecialCharacters()) };
        }

        /// <summary>
        /// Builds a page-control step. The control type's display name serves as both SyntaxName
        /// and ControlTypeName, and the identifier is passed through stripAccelerator for the
        /// displayed name.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[] { 1, 1 })]
        public static NodePathStepViewModel pageControlStep(WorkspaceSymbolIndex index, PageControlNode pcn)
        {
            var item = pcn.Subpage;
            ObjectType? subObjectType;
            string subObjectName;
            // A subpage reference always sets the object type, even when the index cannot resolve
            // its name and SubObjectName stays null.
            if (item != null)
            {
                var oref = item.Value;
                subObjectType = new ObjectType?(oref.ObjectType);
                var item2 = index.SearchObjectName(oref);
                subObjectName = (item2 != null) ? item2.Value : null;
            }
            else
            {
                subObjectType = null;
                subObjectName = null;
            }
            return new PageControlStepViewModel { SyntaxName = pcn.ControlType.DisplayName, Name = NodePathMappings.stripAccelerator(pcn.Identifier.WithoutSpecialCharacters()), ControlTypeName = pcn.ControlType.DisplayName, SubObjectType = subObjectType, SubObjectName = subObjectName };
        }

        /// <summary>
        /// Returns the expression's source text for display. It returns null when the expression is
        /// only an identifier whose stripped name equals the property name, so a property Editable
        /// whose value is the identifier Editable shows no value.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[] { 1, 1 })]
        public static string expressionPropertyValue(string propName, Expression expr)
        {
            if (expr.IsIdentifier)
            {
                var id = (Expression.Identifier)expr;
                var item = id.Item;
                if (string.Equals(item.WithoutSpecialCharacters(), propName))
                {
                    return null;
                }
            }
            return expr.SourceExpr();
        }

        /// <summary>
        /// Picks a step view model class for each property case. Each dedicated case labels itself
        /// through appendDeveloperSuffix with its keyword and "Property", while remaining cases get
        /// the plain label "Property". Every case except field lists and expressions takes its
        /// value text from propertyValue.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[] { 1, 1, 1 })]
        public static NodePathStepViewModel propertyStep(IAppWorkspace context, Property prop, System.Windows.UIElement expressionUI)
        {
            if (prop.IsFieldListProperty)
            {
                var fieldListProperty = (Property.FieldListProperty)prop;
                var fields = fieldListProperty.Item2;
                var items = ListModule.Map<Identifier, string>(FieldNameMapper.Instance, fields);
                // Field lists keep their names as an immutable array for the view model, rather
                // than the joined text propertyValue would produce.
                ImmutableArray<string> fieldNames = ImmutableArray.CreateRange<string>(items);
                return new FieldListPropertyStepViewModel { SyntaxName = NodePathMappings.appendDeveloperSuffix("FieldList", context, "Property"), Name = prop.WithoutSpecialCharacters(), FieldNames = fieldNames };
            }
            if (prop.IsSourceFieldProperty)
            {
                return new PropertyStepViewModel { SyntaxName = NodePathMappings.appendDeveloperSuffix("SourceField", context, "Property"), Name = prop.WithoutSpecialCharacters(), Value = propertyValue(prop) };
            }
            if (prop.IsExpressionProperty)
            {
                var expressionProperty = (Property.ExpressionProperty)prop;
                var name = expressionProperty.Item1;
                var expr = expressionProperty.Item2;
                // When an expression UI is supplied it replaces the text, so Value stays null.
                // Without one, Value comes from expressionPropertyValue and may still be null when
                // the expression just repeats the property name.
                var value = (expressionUI != null) ? null : expressionPropertyValue(name, expr);
                return new ExpressionPropertyStepViewModel { SyntaxName = NodePathMappings.appendDeveloperSuffix("Expression", context, "Property"), Name = prop.WithoutSpecialCharacters(), Value = value, ExpressionUI = expressionUI };
            }
            if (prop.IsViewProperty)
            {
                return new ViewPropertyStepViewModel { SyntaxName = NodePathMappings.appendDeveloperSuffix("View", context, "Property"), Name = prop.WithoutSpecialCharacters(), Value = propertyValue(prop) };
            }
            if (prop.IsLinkProperty)
            {
                return new LinkPropertyStepViewModel { SyntaxName = NodePathMappings.appendDeveloperSuffix("Link", context, "Property"), Name = prop.WithoutSpecialCharacters(), Value = propertyValue(prop) };
            }
            if (prop.IsCalcFormulaProperty)
            {
                return new CalcFormulaPropertyStepViewModel { SyntaxName = NodePathMappings.appendDeveloperSuffix("CalcFormula", context, "Property"), Name = prop.WithoutSpecialCharacters(), Value = propertyValue(prop) };
            }
            if (prop.IsTableRelationProperty)
            {
                return new PropertyStepViewModel { SyntaxName = NodePathMappings.appendDeveloperSuffix("TableRelation", context, "Property"), Name = prop.WithoutSpecialCharacters(), Value = propertyValue(prop) };
            }
            if (prop.IsPermissionProperty)
            {
                return new PropertyStepViewModel { SyntaxName = NodePathMappings.appendDeveloperSuffix("Permission", context, "Property"), Name = prop.WithoutSpecialCharacters(), Value = propertyValue(prop) };
            }
            return new PropertyStepViewModel { SyntaxName = "Property", Name = prop.WithoutSpecialCharacters(), Value = propertyValue(prop) };
        }

        /// <summary>
        /// Maps one declaration reference to a step, or to None (null) for function and action
        /// references and any case not listed. stepsOfDeclPath then drops those. Field steps built
        /// here get number 0 and enabled true; inside stepsOfDeclPath, DeclarationStepChooser
        /// handles fields itself using the symbol index.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[] { 1, 1, 1, 1 })]
        public static FSharpOption<NodePathStepViewModel> stepOfDeclRef(IAppWorkspace context, NodePath nodePath, ObjectReference oref, DeclarationReference declRef)
        {
            if (declRef.IsProcedureDeclarationReference)
            {
                var procedureDeclarationReference = (DeclarationReference.ProcedureDeclarationReference)declRef;
                var pdr = procedureDeclarationReference.Item;
                // The six parts of the procedure reference are passed in order to procedureStep,
                // which reads only the scope, identifier and return type.
                return FSharpOption<NodePathStepViewModel>.Some(procedureStep(context, pdr.Item1, pdr.Item2, pdr.Item3, pdr.Item4, pdr.Item5, pdr.Item6));
            }
            if (declRef.IsFunctionDeclarationReference)
            {
                return null;
            }
            if (declRef.IsTriggerDeclarationReference)
            {
                var triggerDeclarationReference = (DeclarationReference.TriggerDeclarationReference)declRef;
                var id = triggerDeclarationReference.Item2;
                return FSharpOption<NodePathStepViewModel>.Some(new TriggerStepViewModel { SyntaxName = "Trigger", Name = id.WithoutSpecialCharacters() });
            }
            if (declRef.IsFieldDeclarationReference)
            {
                var fieldDeclarationReference = (DeclarationReference.FieldDeclarationReference)declRef;
                var ti = fieldDeclarationReference.Item;
                // Unlike procedureStep and parameterStep, the field type UI is requested at the
                // caller's node path.
                var typeUi = context.WorkspaceDialogService.GetTypeDefinitionUi(nodePath, ti.Type);
                return FSharpOption<NodePathStepViewModel>.Some(new FieldStepViewModel { SyntaxName = "Field", Number = 0, Name = ti.Identifier.WithoutSpecialCharacters(), TypeUI = typeUi, IsDeclarationEnabled = true });
            }
            if (declRef.IsKeyDeclarationReference)
            {
                var keyDeclarationReference = (DeclarationReference.KeyDeclarationReference)declRef;
                var items = keyDeclarationReference.Item;
                // The stripped key text is split on commas, with entries trimmed and empty ones
                // removed. "No., Name" gives ["No.", "Name"], and "A,,B" gives ["A", "B"].
                var fieldNames = items.WithoutSpecialCharacters().Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
                return FSharpOption<NodePathStepViewModel>.Some(keyStep(items.WithoutSpecialCharacters(), fieldNames));
            }
            if (declRef.IsVariableDeclarationReference)
            {
                var variableDeclarationReference = (DeclarationReference.VariableDeclarationReference)declRef;
                var typedIdentifier = variableDeclarationReference.Item1;
                var scope = variableDeclarationReference.Item2;
                // The boolean passed to variableStep is true only when the variable scope equals
                // VariableScope.Global, compared with F# structural equality.
                return FSharpOption<NodePathStepViewModel>.Some(variableStep(context, typedIdentifier.Identifier, typedIdentifier.Type, scope.Equals(VariableScope.Global, LanguagePrimitives.GenericEqualityComparer), false));
            }
            if (declRef.IsParameterDeclarationReference)
            {
                var parameterDeclarationReference = (DeclarationReference.ParameterDeclarationReference)declRef;
                var typedIdentifier = parameterDeclarationReference.Item1;
                var evaluation = parameterDeclarationReference.Item2;
                return FSharpOption<NodePathStepViewModel>.Some(parameterStep(context, typedIdentifier.Identifier, typedIdentifier.Type, evaluation));
            }
            if (declRef.IsReturnDeclarationReference)
            {
                var returnDeclarationReference = (DeclarationReference.ReturnDeclarationReference)declRef;
                var typedIdentifier = returnDeclarationReference.Item;
                var typeUi = context.WorkspaceDialogService.GetTypeDefinitionUi(nodePath, typedIdentifier.Type);
                // A return value is shown with the parameter view model under the label "Return",
                // never by reference, and its type UI is taken at the caller's node path.
                return FSharpOption<NodePathStepViewModel>.Some(new ParameterStepViewModel { SyntaxName = "Return", Name = typedIdentifier.Identifier.WithoutSpecialCharacters(), TypeUI = typeUi, IsByReference = false });
            }
            if (declRef.IsPropertyDeclarationReference)
            {
                var propertyDeclarationReference = (DeclarationReference.PropertyDeclarationReference)declRef;
                var typedIdentifier = propertyDeclarationReference.Item;
                // A declared property shows only its name; Value is left null.
                return FSharpOption<NodePathStepViewModel>.Some(new PropertyStepViewModel { SyntaxName = "Property", Name = typedIdentifier.Identifier.WithoutSpecialCharacters(), Value = null });
            }
            if (declRef.IsPropertyStepDeclarationReference)
            {
                var propertyStepDeclarationReference = (DeclarationReference.PropertyStepDeclarationReference)declRef;
                var property = propertyStepDeclarationReference.Item;
                // No expression UI is passed, so an expression property here shows its source text
                // through expressionPropertyValue.
                return FSharpOption<NodePathStepViewModel>.Some(propertyStep(context, property, null));
            }
            if (declRef.IsFormControlDeclarationReference)
            {
                var formControlDeclarationReference = (DeclarationReference.FormControlDeclarationReference)declRef;
                var fcn = formControlDeclarationReference.Item;
                return FSharpOption<NodePathStepViewModel>.Some(formControlStep(fcn));
            }
            if (declRef.IsPageControlDeclarationReference)
            {
                var pageControlDeclarationReference = (DeclarationReference.PageControlDeclarationReference)declRef;
                var pcn = pageControlDeclarationReference.Item;
                return FSharpOption<NodePathStepViewModel>.Some(pageControlStep(context.SymbolIndex, pcn));
            }
            if (declRef.IsDatabaseTriggerEventDeclarationReference)
            {
                var databaseTriggerEventDeclarationReference = (DeclarationReference.DatabaseTriggerEventDeclarationReference)declRef;
                var databaseTriggerEvent = databaseTriggerEventDeclarationReference.Item1;
                return FSharpOption<NodePathStepViewModel>.Some(new DatabaseTriggerEventStepViewModel { SyntaxName = "Database trigger event", Name = databaseTriggerEvent.TriggerEventName });
            }
            if (declRef.IsSystemFunctionDeclarationReference)
            {
                var systemFunctionDeclarationReference = (DeclarationReference.SystemFunctionDeclarationReference)declRef;
                var sf = systemFunctionDeclarationReference.Item1;
                return FSharpOption<NodePathStepViewModel>.Some(new SystemFunctionStepViewModel { SyntaxName = "System function", Name = sf.Identifier.WithoutSpecialCharacters() });
            }
            if (declRef.IsSystemFunctionNamespaceDeclarationReference)
            {
                var systemFunctionNamespaceDeclarationReference = (DeclarationReference.SystemFunctionNamespaceDeclarationReference)declRef;
                var sfn = systemFunctionNamespaceDeclarationReference.Item;
                return FSharpOption<NodePathStepViewModel>.Some(new SystemFunctionNamespaceStepViewModel { SyntaxName = "System function namespace", Name = sfn.Name });
            }
            if (declRef.IsEventDeclarationReference)
            {
                var eventDeclarationReference = (DeclarationReference.EventDeclarationReference)declRef;
                var variableId = eventDeclarationReference.Item1;
                var eventId = eventDeclarationReference.Item2;
                return FSharpOption<NodePathStepViewModel>.Some(eventStep(variableId, eventId));
            }
            if (declRef.IsFieldGroupDeclarationReference)
            {
                var fieldGroupDeclarationReference = (DeclarationReference.FieldGroupDeclarationReference)declRef;
                var groupName = fieldGroupDeclarationReference.Item1;
                var fieldNames = fieldGroupDeclarationReference.Item2;
                return FSharpOption<NodePathStepViewModel>.Some(new FieldGroupStepViewModel { SyntaxName = "Field Group", Name = groupName.WithoutSpecialCharacters(), FieldNames = ImmutableArray.CreateRange<string>(fieldNames) });
            }
            if (declRef.IsReportDataItemDeclarationReference)
            {
                var reportDataItemDeclarationReference = (DeclarationReference.ReportDataItemDeclarationReference)declRef;
                var tableRef = reportDataItemDeclarationReference.Item2;
                var dataItemName = reportDataItemDeclarationReference.Item1;
                // The shown name prefers the data item's own name, then the table name found by
                // the index, then the table reference's Format text, and is null when neither a
                // name nor a table is present.
                string dataItemName_1;
                if (dataItemName != null)
                {
                    dataItemName_1 = dataItemName.Value;
                }
                else if (tableRef != null)
                {
                    var found = context.SymbolIndex.SearchObjectName(tableRef.Value);
                    dataItemName_1 = (found != null) ? found.Value : tableRef.Value.Format;
                }
                else
                {
                    dataItemName_1 = null;
                }
                // The type UI is built only from a table reference; without one TypeUI is null
                // even when a name exists.
                var tableTypeUi = (tableRef != null) ? context.WorkspaceDialogService.GetTypeDefinitionUi(nodePath, tableRef.Value.Type) : null;
                return FSharpOption<NodePathStepViewModel>.Some(new ReportDataItemStepViewModel { SyntaxName = "Data Item", DataItemName = dataItemName_1, TypeUI = tableTypeUi });
            }
            if (declRef.IsQueryDataItemDeclarationReference)
            {
                var queryDataItemDeclarationReference = (DeclarationReference.QueryDataItemDeclarationReference)declRef;
                var tableRef = queryDataItemDeclarationReference.Item2;
                var dataItemName = queryDataItemDeclarationReference.Item1;
                string tableName;
                if (tableRef != null)
                {
                    var found = context.SymbolIndex.SearchObjectName(tableRef.Value);
                    tableName = (found != null) ? found.Value : tableRef.Value.Format;
                }
                else
                {
                    tableName = null;
                }
                // Unlike reports, a query data item without its own name falls back to the
                // resolved table name, which is null when there is no table reference.
                var dataItemName_1 = (dataItemName != null) ? dataItemName.Value : tableName;
                return FSharpOption<NodePathStepViewModel>.Some(new QueryDataItemStepViewModel { SyntaxName = "Data Item", Name = dataItemName_1, TableName = tableName });
            }
            if (declRef.IsQueryColumnDeclarationReference)
            {
                var queryColumnDeclarationReference = (DeclarationReference.QueryColumnDeclarationReference)declRef;
                var columnName = queryColumnDeclarationReference.Item1;
                var queryColumnKind = queryColumnDeclarationReference.Item2;
                // The syntax kind maps onto the view-model enum: filter to Filter, unknown to
                // Unknown, and any other kind to Column.
                var columnKind =
                    queryColumnKind.IsFilter ? QueryColumnKind.Filter
                    : queryColumnKind.IsUnknown ? QueryColumnKind.Unknown
                    : QueryColumnKind.Column;
                return FSharpOption<NodePathStepViewModel>.Some(new QueryColumnStepViewModel { SyntaxName = queryColumnKind.DisplayName, Name = (columnName != null) ? columnName.Value : null, ColumnKind = columnKind });
            }
            if (declRef.IsReportColumnDeclarationReference)
            {
                var reportColumnDeclarationReference = (DeclarationReference.ReportColumnDeclarationReference)declRef;
                var columnName = reportColumnDeclarationReference.Item;
                return FSharpOption<NodePathStepViewModel>.Some(new ReportColumnStepViewModel { SyntaxName = "Column", Name = (columnName != null) ? columnName.Value : null });
            }
            if (declRef.IsDataportDataItemDeclarationReference)
            {
                var dataportDataItemDeclarationReference = (DeclarationReference.DataportDataItemDeclarationReference)declRef;
                var index = context.SymbolIndex;
                var tableRef = dataportDataItemDeclarationReference.Item2;
                var text = dataportDataItemDeclarationReference.Item1;
                return FSharpOption<NodePathStepViewModel>.Some(dataportDataItemStep(index, text, tableRef));
            }
            if (declRef.IsSectionDeclarationReference)
            {
                var sectionDeclarationReference = (DeclarationReference.SectionDeclarationReference)declRef;
                var reportSectionType = sectionDeclarationReference.Item1;
                // The display name is null when the section type is None; mapSectionType receives
                // the option itself and handles both cases.
                var typeName = (reportSectionType != null) ? reportSectionType.Value.DisplayName : null;
                return FSharpOption<NodePathStepViewModel>.Some(new SectionStepViewModel { SyntaxName = "Section", SectionType = NodePathMappings.mapSectionType(reportSectionType), SectionTypeName = typeName });
            }
            if (declRef.IsSectionControlDeclarationReference)
            {
                var sectionControlDeclarationReference = (DeclarationReference.SectionControlDeclarationReference)declRef;
                var name = sectionControlDeclarationReference.Item2;
                var kind = sectionControlDeclarationReference.Item1;
                return FSharpOption<NodePathStepViewModel>.Some(new SectionControlStepViewModel { SyntaxName = kind.DisplayName, Kind = NodePathMappings.mapSectionControlKind(kind), Name = (name != null) ? name.Value : null });
            }
            if (declRef.IsXmlPortElementDeclarationReference)
            {
                var xmlPortElementDeclarationReference = (DeclarationReference.XmlPortElementDeclarationReference)declRef;
                var kind = xmlPortElementDeclarationReference.Item1;
                var sourceKind = xmlPortElementDeclarationReference.Item2;
                var name = xmlPortElementDeclarationReference.Item3;
                // Attribute and unknown kinds map directly, and every other element kind becomes
                // ElementWrapper. Sources map field, text and variable to their own values and
                // anything else to None.
                var viewModelKind =
                    kind.IsAttribute ? XmlPortElementKind.Attribute
                    : kind.IsUnknown ? XmlPortElementKind.Unknown
                    : XmlPortElementKind.ElementWrapper;
                var viewModelSourceKind =
                    sourceKind.IsFieldSource ? XmlPortSourceKind.FieldSource
                    : sourceKind.IsTextSource ? XmlPortSourceKind.TextSource
                    : sourceKind.IsVariableSource ? XmlPortSourceKind.VariableSource
                    : XmlPortSourceKind.None;
                return FSharpOption<NodePathStepViewModel>.Some(new XmlPortElementStepViewModel { SyntaxName = kind.DisplayName, Name = name, ElementKind = viewModelKind, SourceKind = viewModelSourceKind });
            }
            if (declRef.IsPageActionDeclarationReference)
            {
                var pageActionDeclarationReference = (DeclarationReference.PageActionDeclarationReference)declRef;
                var pan = pageActionDeclarationReference.Item;
                string runObjectName;
                var runObjectRef = pan.RunObjectReference;
                ObjectType? runObjectType;
                // A run-object reference sets its type even when the index cannot resolve the
                // name; without a reference both type and name are null.
                if (runObjectRef != null)
                {
                    var proper = runObjectRef.Value;
                    runObjectType = new ObjectType?(proper.ObjectType);
                    var item = context.SymbolIndex.SearchObjectName(proper);
                    runObjectName = (item != null) ? item.Value : null;
                }
                else
                {
                    runObjectType = new ObjectType?();
                    runObjectName = null;
                }
                return FSharpOption<NodePathStepViewModel>.Some(new PageActionStepViewModel { SyntaxName = pan.ActionType.DisplayName, Name = NodePathMappings.stripAccelerator(pan.Name), RunObjectType = runObjectType, RunObjectName = runObjectName });
            }
            if (declRef.IsRequestPageDeclarationReference)
            {
                // The request page step carries the fixed keyword "requestpage"; neither request
                // step carries a name.
                return FSharpOption<NodePathStepViewModel>.Some(new RequestPageStepViewModel { SyntaxName = "Request Page", Keyword = "requestpage" });
            }
            if (declRef.IsRequestFormDeclarationReference)
            {
                return FSharpOption<NodePathStepViewModel>.Some(new RequestFormStepViewModel { SyntaxName = "Request Form" });
            }
            if (declRef.IsActionDeclarationReference)
            {
                return null;
            }
            // References that could not be resolved still produce a step labelled "Unresolved"
            // with the identifier's name, so they stay visible in the path.
            if (declRef.IsUnresolvableReference)
            {
                var unresolvableReference = (DeclarationReference.UnresolvableReference)declRef;
                var identifier = unresolvableReference.Item1;
                return FSharpOption<NodePathStepViewModel>.Some(new UnresolvedStepViewModel { SyntaxName = "Unresolved", Name = identifier.WithoutSpecialCharacters() });
            }
            return null;
        }

        /// <summary>
        /// ListModule.Choose runs the chooser over the references in path order and keeps only the
        /// Some results, so steps stay in path order minus the skipped cases. A path of procedure,
        /// function and parameter references gives two steps.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[] { 1, 1, 1, 1, 1 })]
        public static FSharpList<NodePathStepViewModel> stepsOfDeclPath(IAppWorkspace context, NodePath nodePath, ObjectReference tableOref, WorkspaceSymbolIndex index, FSharpList<DeclarationReference> declarationPath)
        {
            return ListModule.Choose<DeclarationReference, NodePathStepViewModel>(new DeclarationStepChooser(context, nodePath, tableOref, index), declarationPath);
        }

        /// <summary>
        /// Predicate for the ML pair search in propertyValue: true when the pair's label is exactly
        /// "ENU", compared ordinally and case-sensitively.
        /// </summary>
        [Serializable]
        internal sealed class IsEnglishLabel : FSharpFunc<global::System.Tuple<string, string>, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IsEnglishLabel()
            {
            }

            public override bool Invoke(global::System.Tuple<string, string> tupledArg)
            {
                var label = tupledArg.Item1;
                return string.Equals(label, "ENU");
            }

            /// <summary>
            /// One shared instance serves every call, since the predicate holds no state.
            /// </summary>
            internal static readonly IsEnglishLabel Instance = new IsEnglishLabel();
        }

        /// <summary>
        /// Maps each identifier to its WithoutSpecialCharacters form; propertyValue uses it before
        /// joining field-list names.
        /// </summary>
        [Serializable]
        internal sealed class FieldListNameMapper : FSharpFunc<Identifier, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FieldListNameMapper()
            {
            }

            public override string Invoke(Identifier id)
            {
                return id.WithoutSpecialCharacters();
            }

            internal static readonly FieldListNameMapper Instance = new FieldListNameMapper();
        }

        /// <summary>
        /// Same stripping mapper, used by propertyStep to build the field-name array.
        /// </summary>
        [Serializable]
        internal sealed class FieldNameMapper : FSharpFunc<Identifier, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FieldNameMapper()
            {
            }

            public override string Invoke(Identifier id)
            {
                return id.WithoutSpecialCharacters();
            }

            internal static readonly FieldNameMapper Instance = new FieldNameMapper();
        }

        /// <summary>
        /// Chooser for stepsOfDeclPath that captures the workspace, node path, table reference and
        /// symbol index once for the whole path. It builds field steps itself and passes every
        /// other reference to stepOfDeclRef.
        /// </summary>
        [Serializable]
        internal sealed class DeclarationStepChooser : FSharpFunc<DeclarationReference, FSharpOption<NodePathStepViewModel>>
        {
            public IAppWorkspace context;

            public NodePath nodePath;

            /// <summary>
            /// The table whose fields are looked up by name when a field reference is met.
            /// </summary>
            public ObjectReference tableOref;

            public WorkspaceSymbolIndex index;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal DeclarationStepChooser(IAppWorkspace context, NodePath nodePath, ObjectReference tableOref, WorkspaceSymbolIndex index)
            {
                this.context = context;
                this.nodePath = nodePath;
                this.tableOref = tableOref;
                this.index = index;
            }

            public override FSharpOption<NodePathStepViewModel> Invoke(DeclarationReference dr)
            {
                if (dr.IsFieldDeclarationReference)
                {
                    var fieldDeclarationReference = (DeclarationReference.FieldDeclarationReference)dr;
                    var ti = fieldDeclarationReference.Item;
                    // The field is searched by its stripped name within tableOref, so the number
                    // and enabled flag reflect the indexed table rather than the reference alone.
                    var item = index.SearchField(tableOref, ti.Identifier.WithoutSpecialCharacters());
                    int number;
                    bool isDeclarationEnabled;
                    if (item != null)
                    {
                        var field = item.Value;
                        number = field.Index;
                        isDeclarationEnabled = field.Enabled;
                    }
                    else
                    {
                        // An unknown field gets number 0 and is treated as enabled, matching what
                        // stepOfDeclRef produces for fields.
                        number = 0;
                        isDeclarationEnabled = true;
                    }
                    var typeUi = context.WorkspaceDialogService.GetTypeDefinitionUi(nodePath, ti.Type);
                    return FSharpOption<NodePathStepViewModel>.Some(new FieldStepViewModel { SyntaxName = "Field", Number = number, Name = ti.Identifier.WithoutSpecialCharacters(), TypeUI = typeUi, IsDeclarationEnabled = isDeclarationEnabled });
                }
                // All other cases, including a None result, come from stepOfDeclRef unchanged.
                return stepOfDeclRef(context, nodePath, tableOref, dr);
            }
        }

        [Serializable]
        internal sealed partial class CanExecutePredicate : FSharpFunc<object, bool>
        {
            /// <summary>
            /// The unit predicate supplied at construction; the class itself is a function from
            /// object to bool.
            /// </summary>
            public FSharpFunc<Unit, bool> canExec;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CanExecutePredicate(FSharpFunc<Unit, bool> canExec)
            {
                this.canExec = canExec;
            }
        }

        [Serializable]
        internal sealed partial class ExecuteAction : FSharpFunc<object, Unit>
        {
            /// <summary>
            /// The unit action supplied at construction; the class itself is a function from object
            /// to unit.
            /// </summary>
            public FSharpFunc<Unit, Unit> doExec;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ExecuteAction(FSharpFunc<Unit, Unit> doExec)
            {
                this.doExec = doExec;
            }
        }

        /// <summary>
        /// A unit predicate that returns true on every call, shared through its static Instance.
        /// </summary>
        [Serializable]
        internal sealed class AlwaysCanExecute : FSharpFunc<Unit, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal AlwaysCanExecute()
            {
            }

            public override bool Invoke(Unit unitVar0)
            {
                return true;
            }

            internal static readonly AlwaysCanExecute Instance = new AlwaysCanExecute();
        }
    }
