using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Serilog.Events;
using ObjectDependencyKind = Vallavan.Index.ObjectDependencyKind;

namespace af.ae
{
    internal static partial class Container
    {
        /// <summary>
        /// Builds a binding path that starts empty and names one property of ObservableTreeNode;
        /// the property is supplied by a static member rather than a literal name.
        /// </summary>
        internal static Vallavan.Basis.XamlPath.XamlPath ElementPath()
        {
            Vallavan.Basis.XamlPath.XamlPath empty = Vallavan.Basis.XamlPath.XamlPath.Empty;
            Vallavan.Basis.XamlPath.XamlPath newPath =
                empty.Property<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>(h.ae.Container.DataPropertyName.Instance);

            return newPath;
        }

        /// <summary>
        /// Returns every dependency kind with its display title and tooltip text. The array keeps
        /// the order in which entries are added, so UI lists built from it show the kinds in this
        /// order.
        /// </summary>
        internal static Tuple<ObjectDependencyKind, string, string>[] DependencyKinds()
        {
            // ArrayCollector grows an array as items are added; Close hands back the finished
            // array, so the collector should not be used again afterwards.
            Microsoft.FSharp.Core.CompilerServices.ArrayCollector<Tuple<ObjectDependencyKind, string, string>> collector =
                new Microsoft.FSharp.Core.CompilerServices.ArrayCollector<Tuple<ObjectDependencyKind, string, string>>();

            collector.Add(Tuple.Create(ObjectDependencyKind.SourceTable, "Source table", "Named by a SourceTable property."));
            collector.Add(Tuple.Create(ObjectDependencyKind.ReportDataItem, "Report data item", "A report data item."));
            collector.Add(Tuple.Create(ObjectDependencyKind.QueryDataItem, "Query data item", "A query data item."));
            collector.Add(Tuple.Create(ObjectDependencyKind.ObjectProperty, "Object property", "Named by an object property."));
            collector.Add(Tuple.Create(ObjectDependencyKind.XmlPortTableElement, "XmlPort table element", "An XmlPort table element."));
            collector.Add(Tuple.Create(ObjectDependencyKind.Extends, "Extends", "Extends the object."));
            collector.Add(Tuple.Create(ObjectDependencyKind.ExtendsInterface, "Extends interface", "An interface extending another interface."));
            collector.Add(Tuple.Create(ObjectDependencyKind.Customizes, "Customizes", "Customizes the page."));
            collector.Add(Tuple.Create(ObjectDependencyKind.PageCustomization, "Page customization", "Named by a page customization."));
            collector.Add(Tuple.Create(ObjectDependencyKind.Implements, "Implements", "Implements the interface."));
            collector.Add(Tuple.Create(ObjectDependencyKind.InterfaceImplementation, "Interface implementation", "Named by an interface implementation property."));
            collector.Add(Tuple.Create(ObjectDependencyKind.TableRelation, "Table relation", "Named by a TableRelation property."));
            collector.Add(Tuple.Create(ObjectDependencyKind.ObjectPermission, "Permission", "Named by a permission."));
            collector.Add(Tuple.Create(ObjectDependencyKind.ObjectCalcFormula, "Calc. formula", "Named by a CalcFormula property."));
            collector.Add(Tuple.Create(ObjectDependencyKind.FieldType, "Field", "The type of a field."));
            collector.Add(Tuple.Create(ObjectDependencyKind.VariableType, "Variable", "The type of a variable."));
            collector.Add(Tuple.Create(ObjectDependencyKind.ParameterType, "Parameter", "The type of a parameter."));
            collector.Add(Tuple.Create(ObjectDependencyKind.ReturnType, "Return type", "The return type of a procedure."));
            // These two entries are the only ones based on text written in code rather than on a
            // declaration or property.
            collector.Add(Tuple.Create(ObjectDependencyKind.ObjectNameInCode, "Name in code", "The object's name written in code."));
            collector.Add(Tuple.Create(ObjectDependencyKind.ObjectIdInCode, "Id in code", "The object's id written in code."));
            collector.Add(Tuple.Create(ObjectDependencyKind.PagePart, "Page part", "A page part."));
            collector.Add(Tuple.Create(ObjectDependencyKind.ControlAddIn, "Control add-in", "A control add-in."));
            collector.Add(Tuple.Create(ObjectDependencyKind.EventSubscriber, "Event subscriber", "Subscribes to one of the object's events."));
            // The trigger entries come in before/after pairs for Insert, Modify, Delete, Rename
            // and Validate; keep the pairs together when adding a new trigger.
            collector.Add(Tuple.Create(ObjectDependencyKind.OnBeforeInsertTrigger, "OnBeforeInsert", "Subscribes to the OnBeforeInsert trigger."));
            collector.Add(Tuple.Create(ObjectDependencyKind.OnBeforeModifyTrigger, "OnBeforeModify", "Subscribes to the OnBeforeModify trigger."));
            collector.Add(Tuple.Create(ObjectDependencyKind.OnBeforeDeleteTrigger, "OnBeforeDelete", "Subscribes to the OnBeforeDelete trigger."));
            collector.Add(Tuple.Create(ObjectDependencyKind.OnBeforeRenameTrigger, "OnBeforeRename", "Subscribes to the OnBeforeRename trigger."));
            collector.Add(Tuple.Create(ObjectDependencyKind.OnBeforeValidateTrigger, "OnBeforeValidate", "Subscribes to the OnBeforeValidate trigger."));
            collector.Add(Tuple.Create(ObjectDependencyKind.OnAfterInsertTrigger, "OnAfterInsert", "Subscribes to the OnAfterInsert trigger."));
            collector.Add(Tuple.Create(ObjectDependencyKind.OnAfterModifyTrigger, "OnAfterModify", "Subscribes to the OnAfterModify trigger."));
            collector.Add(Tuple.Create(ObjectDependencyKind.OnAfterDeleteTrigger, "OnAfterDelete", "Subscribes to the OnAfterDelete trigger."));
            collector.Add(Tuple.Create(ObjectDependencyKind.OnAfterRenameTrigger, "OnAfterRename", "Subscribes to the OnAfterRename trigger."));
            collector.Add(Tuple.Create(ObjectDependencyKind.OnAfterValidateTrigger, "OnAfterValidate", "Subscribes to the OnAfterValidate trigger."));
            return collector.Close();
        }

        /// <summary>
        /// Returns only the titles (Item2) of the dependency kinds that pass the shared filter, in
        /// the same order as DependencyKinds.
        /// </summary>
        internal static string[] DependencyKindTitles()
        {
            Tuple<ObjectDependencyKind, string, string>[] source =
                ArrayModule.Filter<Tuple<ObjectDependencyKind, string, string>>(h.ae.Container.IsNotExcludedKind.Instance, h.ae.Container.LazyDependencyKinds.Value);
            // Filter is not expected to return null; the check mirrors the usual array-argument
            // guard and raises under the parameter name "array".
            if (source == null)
            {
                throw new ArgumentNullException("array");
            }

            string[] destinationArray;
            int sourceArrayLength = source.Length;

            // Array.Empty is shared across callers, so callers must never write into the result
            // when it has length zero.
            if (sourceArrayLength == 0)
            {
                destinationArray = Array.Empty<string>();
            }
            else
            {
                destinationArray = new string[sourceArrayLength];
            }

            for (int num = 0; num < destinationArray.Length; ++num)
            {
                destinationArray[num] = source[num].Item2;
            }

            return destinationArray;
        }

        /// <summary>
        /// Last stage of the ordering chain: compares moduleExtensionObjectCount, translationDefinitionCount, tableCount and pageCount in that order. The
        /// first field that differs decides the result, so moving a field changes the sort order of
        /// every list built on it.
        /// </summary>
        internal static int CompareWithComparerPart5(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics obj, Unit unitVar)
        {
            int num;
            // The local name says captions but this stage compares moduleExtensionObjectCount; go by the field, not the
            // name.
            int tempNumberOfCaptions = @this.moduleExtensionObjectCount;
            int num2 = obj.moduleExtensionObjectCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            // Both branches return num, so any nonzero result ends the comparison here; only
            // equality falls through to the next field.
            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            // The two locals swap roles from here on; the direction of the result stays the same
            // because the comparison still reads @this first.
            num2 = @this.translationDefinitionCount;
            tempNumberOfCaptions = obj.translationDefinitionCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.tableCount;
            num2 = obj.tableCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            // The final field returns -1, 0 or 1 directly since there is no further stage to chain
            // to.
            tempNumberOfCaptions = @this.pageCount;
            num2 = obj.pageCount;
            if (tempNumberOfCaptions > num2)
            {
                return 1;
            }
            if (tempNumberOfCaptions < num2)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Fourth stage: compares permissionSetCount, permissionSetExtensionCount, permissionSetExtensionObjectAccessCount and permissionSetRequestPageCount, then hands ties to
        /// CompareWithComparerPart5.
        /// </summary>
        internal static int CompareWithComparerPart4(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics obj, Unit unitVar)
        {
            int num;
            int tempNumberOfCaptions = @this.permissionSetCount;
            int num2 = obj.permissionSetCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.permissionSetExtensionCount;
            tempNumberOfCaptions = obj.permissionSetExtensionCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.permissionSetExtensionObjectAccessCount;
            num2 = obj.permissionSetExtensionObjectAccessCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.permissionSetRequestPageCount;
            tempNumberOfCaptions = obj.permissionSetRequestPageCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }

            // Passing null for Unit is how the chain hands on control; the parameter carries no
            // value.
            return Container.CompareWithComparerPart5(@this, obj, null);
        }

        /// <summary>
        /// Third stage: compares entitlementSetInsertPermissionCount, entitlementSetModifyPermissionCount, entitlementSetDeletePermissionCount and entitlementSetExecutePermissionCount, then hands ties to
        /// CompareWithComparerPart4.
        /// </summary>
        internal static int CompareWithComparerPart3(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics obj, Unit unitVar)
        {
            int num;
            int tempNumberOfCaptions = @this.entitlementSetInsertPermissionCount;
            int num2 = obj.entitlementSetInsertPermissionCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.entitlementSetModifyPermissionCount;
            tempNumberOfCaptions = obj.entitlementSetModifyPermissionCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.entitlementSetDeletePermissionCount;
            num2 = obj.entitlementSetDeletePermissionCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.entitlementSetExecutePermissionCount;
            num2 = obj.entitlementSetExecutePermissionCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }

            return Container.CompareWithComparerPart4(@this, obj, null);
        }

        /// <summary>
        /// Second stage: compares entitlementAssignmentCount, entitlementSetRequestPageCount, entitlementSetCount and entitlementSetReadPermissionCount, then hands ties to
        /// CompareWithComparerPart3.
        /// </summary>
        internal static int CompareWithComparerPart2(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics obj, Unit unitVar)
        {
            int num;
            int tempNumberOfCaptions = @this.entitlementAssignmentCount;
            int num2 = obj.entitlementAssignmentCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.entitlementSetRequestPageCount;
            tempNumberOfCaptions = obj.entitlementSetRequestPageCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.entitlementSetCount;
            num2 = obj.entitlementSetCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.entitlementSetReadPermissionCount;
            num2 = obj.entitlementSetReadPermissionCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }

            return Container.CompareWithComparerPart3(@this, obj, null);
        }

        /// <summary>
        /// Entry point of the comparer-based ordering: compares alObjectCount, assemblyReferenceCount, compilationUnitCount and packageModuleReferenceCount, then chains
        /// through Parts 2 to 5. Field unknownCount is never read by this chain, so two metrics differing
        /// only in unknownCount compare as equal.
        /// </summary>
        internal static int CompareWithComparerPart1(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics obj, Unit unitVar)
        {
            int num;
            // Each field is compared with greater/less tests rather than subtraction, so values
            // near int.MinValue or int.MaxValue cannot overflow into the wrong sign.
            int tempNumberOfCaptions = @this.alObjectCount;
            int num2 = obj.alObjectCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.assemblyReferenceCount;
            tempNumberOfCaptions = obj.assemblyReferenceCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.compilationUnitCount;
            num2 = obj.compilationUnitCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.packageModuleReferenceCount;
            num2 = obj.packageModuleReferenceCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }

            return Container.CompareWithComparerPart2(@this, obj, null);
        }

        /// <summary>
        /// Same field order as CompareWithComparerPart5 (moduleExtensionObjectCount, translationDefinitionCount, tableCount, pageCount); the two chains must
        /// stay in step or Compare and CompareWithComparer will disagree.
        /// </summary>
        internal static int ComparePart5(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics objTemp, Unit unitVar)
        {
            int tempNumberOfCaptions = @this.moduleExtensionObjectCount;
            int num2 = objTemp.moduleExtensionObjectCount;
            int num;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.translationDefinitionCount;
            tempNumberOfCaptions = objTemp.translationDefinitionCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.tableCount;
            num2 = objTemp.tableCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            // Last field of the chain; a tie here means every compared field was equal.
            num2 = @this.pageCount;
            tempNumberOfCaptions = objTemp.pageCount;
            if (num2 > tempNumberOfCaptions)
            {
                return 1;
            }
            if (num2 < tempNumberOfCaptions)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Same field order as CompareWithComparerPart4: permissionSetCount, permissionSetExtensionCount, permissionSetExtensionObjectAccessCount, permissionSetRequestPageCount, then ComparePart5.
        /// </summary>
        internal static int ComparePart4(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics objTemp, Unit unitVar)
        {
            int tempNumberOfCaptions = @this.permissionSetCount;
            int num2 = objTemp.permissionSetCount;
            int num;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.permissionSetExtensionCount;
            tempNumberOfCaptions = objTemp.permissionSetExtensionCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.permissionSetExtensionObjectAccessCount;
            num2 = objTemp.permissionSetExtensionObjectAccessCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.permissionSetRequestPageCount;
            tempNumberOfCaptions = objTemp.permissionSetRequestPageCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }

            return Container.ComparePart5(@this, objTemp, null);
        }

        /// <summary>
        /// Same field order as CompareWithComparerPart3: entitlementSetInsertPermissionCount, entitlementSetModifyPermissionCount, entitlementSetDeletePermissionCount, entitlementSetExecutePermissionCount, then ComparePart4.
        /// </summary>
        internal static int ComparePart3(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics objTemp, Unit unitVar)
        {
            int tempNumberOfCaptions = @this.entitlementSetInsertPermissionCount;
            int num2 = objTemp.entitlementSetInsertPermissionCount;
            int num;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.entitlementSetModifyPermissionCount;
            tempNumberOfCaptions = objTemp.entitlementSetModifyPermissionCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.entitlementSetDeletePermissionCount;
            num2 = objTemp.entitlementSetDeletePermissionCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.entitlementSetExecutePermissionCount;
            tempNumberOfCaptions = objTemp.entitlementSetExecutePermissionCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }

            return Container.ComparePart4(@this, objTemp, null);
        }

        /// <summary>
        /// Same field order as CompareWithComparerPart2: entitlementAssignmentCount, entitlementSetRequestPageCount, entitlementSetCount, entitlementSetReadPermissionCount, then ComparePart3.
        /// </summary>
        internal static int ComparePart2(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics objTemp, Unit unitVar)
        {
            int tempNumberOfCaptions = @this.entitlementAssignmentCount;
            int num2 = objTemp.entitlementAssignmentCount;
            int num;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.entitlementSetRequestPageCount;
            tempNumberOfCaptions = objTemp.entitlementSetRequestPageCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.entitlementSetCount;
            num2 = objTemp.entitlementSetCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.entitlementSetReadPermissionCount;
            tempNumberOfCaptions = objTemp.entitlementSetReadPermissionCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }

            return Container.ComparePart3(@this, objTemp, null);
        }

        /// <summary>
        /// Entry point of the plain ordering: alObjectCount, assemblyReferenceCount, compilationUnitCount, packageModuleReferenceCount, then ComparePart2 onward. Like
        /// the comparer chain it never reads unknownCount.
        /// </summary>
        internal static int ComparePart1(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics objTemp, Unit unitVar)
        {
            int tempNumberOfCaptions = @this.alObjectCount;
            int num2 = objTemp.alObjectCount;
            int num;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.assemblyReferenceCount;
            tempNumberOfCaptions = objTemp.assemblyReferenceCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            tempNumberOfCaptions = @this.compilationUnitCount;
            num2 = objTemp.compilationUnitCount;
            if (tempNumberOfCaptions > num2)
            {
                num = 1;
            }
            else if (tempNumberOfCaptions < num2)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            num2 = @this.packageModuleReferenceCount;
            tempNumberOfCaptions = objTemp.packageModuleReferenceCount;
            if (num2 > tempNumberOfCaptions)
            {
                num = 1;
            }
            else if (num2 < tempNumberOfCaptions)
            {
                num = -1;
            }
            else
            {
                num = 0;
            }

            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }

            return Container.ComparePart2(@this, objTemp, null);
        }

        /// <summary>
        /// Folds all metric fields into one hash, starting at 0 and running from pageCount back to unknownCount.
        /// Each step adds the constant, the field and a shifted mix of the running value, so the
        /// field order matters: swapping two fields gives a different hash.
        /// </summary>
        internal static int MetricsHashCode(Vallavan.Prism.ViewModel.ObjectMetrics @this, Unit unitVar)
        {
            // Example of one step from the seed 0 with pageCount = 5: the shifts give 0 + 0, so the new
            // value is -1640531527 + 5 = -1640531522.
            int objectValue = 0;
            // unchecked lets the additions and the left shift wrap silently. The right shift is
            // arithmetic on int, so a negative running value keeps its sign bit in that term.
            objectValue = unchecked(-1640531527 + (@this.pageCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.tableCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.translationDefinitionCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.moduleExtensionObjectCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.permissionSetRequestPageCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.permissionSetExtensionObjectAccessCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.permissionSetExtensionCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.permissionSetCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.entitlementSetExecutePermissionCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.entitlementSetDeletePermissionCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.entitlementSetModifyPermissionCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.entitlementSetInsertPermissionCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.entitlementSetReadPermissionCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.entitlementSetCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.entitlementSetRequestPageCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.entitlementAssignmentCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.packageModuleReferenceCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.compilationUnitCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.assemblyReferenceCount + ((objectValue << 6) + (objectValue >> 2))));
            objectValue = unchecked(-1640531527 + (@this.alObjectCount + ((objectValue << 6) + (objectValue >> 2))));
            // unknownCount is mixed in last. Equal objects must hash alike, so any field added to the
            // equality checks must also be added here.
            objectValue = unchecked(-1640531527 + (@this.unknownCount + ((objectValue << 6) + (objectValue >> 2))));
            return objectValue;
        }

        /// <summary>
        /// Second half of the equality test: entitlementSetExecutePermissionCount through pageCount must all match. Only reached after
        /// MetricsEqualsPart1 has matched compilationUnitCount through entitlementSetDeletePermissionCount.
        /// </summary>
        internal static bool MetricsEqualsPart2(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics obj, Unit unitVar)
        {
            if (@this.entitlementSetExecutePermissionCount == obj.entitlementSetExecutePermissionCount)
            {
                if (@this.permissionSetCount == obj.permissionSetCount)
                {
                    if (@this.permissionSetExtensionCount == obj.permissionSetExtensionCount)
                    {
                        if (@this.permissionSetExtensionObjectAccessCount == obj.permissionSetExtensionObjectAccessCount)
                        {
                            if (@this.permissionSetRequestPageCount == obj.permissionSetRequestPageCount)
                            {
                                if (@this.moduleExtensionObjectCount == obj.moduleExtensionObjectCount)
                                {
                                    if (@this.translationDefinitionCount == obj.translationDefinitionCount)
                                    {
                                        if (@this.tableCount == obj.tableCount)
                                        {
                                            // The last field decides the result directly; every
                                            // earlier mismatch has already returned false.
                                            return @this.pageCount == obj.pageCount;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// First half of the equality test: compilationUnitCount through entitlementSetDeletePermissionCount must match before the rest is checked
        /// in MetricsEqualsPart2. Fields unknownCount, alObjectCount and assemblyReferenceCount are not read here.
        /// </summary>
        internal static bool MetricsEqualsPart1(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics obj, Unit unitVar)
        {
            if (@this.compilationUnitCount == obj.compilationUnitCount)
            {
                if (@this.packageModuleReferenceCount == obj.packageModuleReferenceCount)
                {
                    if (@this.entitlementAssignmentCount == obj.entitlementAssignmentCount)
                    {
                        if (@this.entitlementSetRequestPageCount == obj.entitlementSetRequestPageCount)
                        {
                            if (@this.entitlementSetCount == obj.entitlementSetCount)
                            {
                                if (@this.entitlementSetReadPermissionCount == obj.entitlementSetReadPermissionCount)
                                {
                                    if (@this.entitlementSetInsertPermissionCount == obj.entitlementSetInsertPermissionCount)
                                    {
                                        if (@this.entitlementSetModifyPermissionCount == obj.entitlementSetModifyPermissionCount)
                                        {
                                            if (@this.entitlementSetDeletePermissionCount == obj.entitlementSetDeletePermissionCount)
                                            {
                                                return Container.MetricsEqualsPart2(@this, obj, null);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Hashes a CodeLineAnnotation by its case and its code line. The case number seeds the
        /// mix, so the same line under two different cases hashes differently.
        /// </summary>
        internal static int AnnotationHashCode(System.Collections.IEqualityComparer comp, Vallavan.Prism.ViewModel.CodeLineAnnotation @this, Unit unitVar)
        {
            int objectValue;
            // Tag 0 falls to the default branch and is treated as Unselected; any new case needs
            // its own branch here or it will be cast to Unselected and fail.
            switch (@this.Tag)
            {
                case 1:
                {
                    Vallavan.Prism.ViewModel.CodeLineAnnotation.Single single = (Vallavan.Prism.ViewModel.CodeLineAnnotation.Single)@this;

                    // Seed 1 for Single: with a line hash h, the result is -1640531527 + (h + (1
                    // << 6) + (1 >> 2)) = -1640531527 + h + 64.
                    objectValue = 1;
                    // The line's hash comes from the supplied comparer, so structural and
                    // reference hashing depend on what the caller passes.
                    objectValue = unchecked(-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Vallavan.Prism.ViewModel.CodeLineViewModel>(comp, single.item) + ((objectValue << 6) + (objectValue >> 2))));
                    return objectValue;
                }
                case 2:
                {
                    Vallavan.Prism.ViewModel.CodeLineAnnotation.First first = (Vallavan.Prism.ViewModel.CodeLineAnnotation.First)@this;

                    // Seed 2 for First gives -1640531527 + h + 128 for a line hash h.
                    objectValue = 2;
                    objectValue = unchecked(-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Vallavan.Prism.ViewModel.CodeLineViewModel>(comp, first.item) + ((objectValue << 6) + (objectValue >> 2))));
                    return objectValue;
                }
                case 3:
                {
                    Vallavan.Prism.ViewModel.CodeLineAnnotation.Between between = (Vallavan.Prism.ViewModel.CodeLineAnnotation.Between)@this;

                    // Seed 3 for Between: (3 << 6) + (3 >> 2) = 192 + 0, giving -1640531527 + h +
                    // 192.
                    objectValue = 3;
                    objectValue = unchecked(-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Vallavan.Prism.ViewModel.CodeLineViewModel>(comp, between.item) + ((objectValue << 6) + (objectValue >> 2))));
                    return objectValue;
                }
                case 4:
                {
                    Vallavan.Prism.ViewModel.CodeLineAnnotation.Last last = (Vallavan.Prism.ViewModel.CodeLineAnnotation.Last)@this;

                    // Seed 4 for Last: (4 << 6) + (4 >> 2) = 256 + 1, giving -1640531527 + h +
                    // 257.
                    objectValue = 4;
                    objectValue = unchecked(-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Vallavan.Prism.ViewModel.CodeLineViewModel>(comp, last.item) + ((objectValue << 6) + (objectValue >> 2))));
                    return objectValue;
                }
                default:
                {
                    Vallavan.Prism.ViewModel.CodeLineAnnotation.Unselected unselected = (Vallavan.Prism.ViewModel.CodeLineAnnotation.Unselected)@this;

                    // Seed 0 for Unselected: the shifts add nothing, giving -1640531527 + h.
                    objectValue = 0;
                    objectValue = unchecked(-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Vallavan.Prism.ViewModel.CodeLineViewModel>(comp, unselected.item) + ((objectValue << 6) + (objectValue >> 2))));
                    return objectValue;
                }
            }
        }

        /// <summary>
        /// Maps a level name to a Serilog level. Only the exact, case-sensitive texts
        /// "Information", "Verbose" and "Debug" are recognised.
        /// </summary>
        internal static LogEventLevel ParseLogLevel<T>(T levelName)
        {
            string levelText = Vallavan.Basis.ObjectExtensions.ToStringOrEmpty(levelName);
            // string.Equals is ordinal here, so "debug" or "DEBUG" does not match and falls
            // through to Information.
            if (string.Equals(levelText, "Information"))
            {
                return LogEventLevel.Information;
            }
            if (string.Equals(levelText, "Verbose"))
            {
                return LogEventLevel.Verbose;
            }
            if (string.Equals(levelText, "Debug"))
            {
                return LogEventLevel.Debug;
            }

            // Any other name, including Warning, Error or null text, yields Information rather
            // than failing.
            return LogEventLevel.Information;
        }

        /// <summary>
        /// Command factories: each wraps the view model in a closure object of the matching type;
        /// the generic T is the command parameter type and is not inspected here.
        /// </summary>
        internal static FSharpFunc<T, bool> MainWindowCanExecute1<T>(Vallavan.Prism.ViewModel.MainWindowViewModel viewModel)
        {
            return new h.ae.Container.CanBrowseLatestReleaseNotes<T>(viewModel);
        }

        internal static FSharpFunc<T, Unit> MainWindowExecute1<T>(Vallavan.Prism.ViewModel.MainWindowViewModel viewModel)
        {
            return new h.ae.Container.BrowseLatestReleaseNotes<T>(viewModel);
        }

        internal static FSharpFunc<T, bool> MainWindowCanExecute2<T>(Vallavan.Prism.ViewModel.MainWindowViewModel viewModel)
        {
            return new h.ae.Container.CanOpenRecentItem<T>(viewModel);
        }

        internal static FSharpFunc<T, Unit> MainWindowExecute2<T>(Vallavan.Prism.ViewModel.MainWindowViewModel viewModel)
        {
            return new h.ae.Container.OpenRecentItem<T>(viewModel);
        }

        /// <summary>
        /// Builds the text fields of the module definition and asks the filter to accept or reject
        /// them. Null publisher, name or version become empty strings so Accept never receives null
        /// text.
        /// </summary>
        internal static bool ModuleDefinitionMatches(Vallavan.Prism.ViewModel.DiscoveredModuleViewModel viewModel, Vallavan.Syntax.ModuleSearchFilter filter, Unit unitVar)
        {
            Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel moduleDefinition = viewModel.ModuleDefinition;

            // Version is read twice: once parsed into System.Version for range matching and once
            // as raw text for text matching.
            string tempVersionString = moduleDefinition.Version?.ToString();
            FSharpOption<System.Version> tempTryParse = null;
            if (tempVersionString is object)
            {
                System.Version bindingTempVersion = null;

                // A version that does not parse leaves versionOpt as None, so version-based
                // criteria cannot match it, while the raw text still can.
                if (System.Version.TryParse(tempVersionString, out bindingTempVersion))
                {
                    tempTryParse = FSharpOption<System.Version>.Some(bindingTempVersion);
                }
            }

            FSharpOption<System.Version> versionOpt = tempTryParse;
            Vallavan.Syntax.ModuleSearchFilter pathFilter = filter;

            string tempPublisher = moduleDefinition.Publisher;
            FSharpOption<string> tempOption;

            if (tempPublisher is object)
            {
                tempOption = FSharpOption<string>.Some(tempPublisher);
            }
            else
            {
                tempOption = null;
            }

            string publisher;

            // The Option round trip only turns null into "" for the values passed below.
            if (tempOption is object)
            {
                publisher = tempOption.Value;
            }
            else
            {
                publisher = "";
            }

            string tempName = moduleDefinition.Name;

            if (tempName is object)
            {
                tempOption = FSharpOption<string>.Some(tempName);
            }
            else
            {
                tempOption = null;
            }

            string name;

            if (tempOption is object)
            {
                name = tempOption.Value;
            }
            else
            {
                name = "";
            }

            string tempVer2 = moduleDefinition.Version?.ToString();

            if (tempVer2 is object)
            {
                tempOption = FSharpOption<string>.Some(tempVer2);
            }
            else
            {
                tempOption = null;
            }

            string tempListVersion;

            if (tempOption is object)
            {
                tempListVersion = tempOption.Value;
            }
            else
            {
                tempListVersion = "";
            }

            // The module id is compared as text in the default Guid format, lower-case hex with
            // hyphens.
            System.Guid moduleId = moduleDefinition.Id;

            // The argument order is fixed by Accept: parsed version, publisher, name, version
            // text, id text.
            return pathFilter.Accept(versionOpt, publisher,
                name,
                tempListVersion,
                moduleId.ToString());
        }

        /// <summary>
        /// Text filter for a discovered module. Returns true as soon as any field matches, checking
        /// path, kind, package signature, status message, status and then the module definition.
        /// </summary>
        internal static bool ModuleMatches(Vallavan.Prism.ViewModel.DiscoveredModuleViewModel viewModel, Vallavan.Syntax.ModuleSearchFilter filter, Unit unitVar)
        {
            // The cast assumes the filter is the TextOnly case; any other case throws
            // InvalidCastException here, so callers must route other filters elsewhere.
            Vallavan.Syntax.ModuleSearchFilter.TextOnly textOnly = (Vallavan.Syntax.ModuleSearchFilter.TextOnly)filter;
            Regex regex = textOnly.regex;

            // Path and Kind are passed to IsMatch without a null check, so both must be non-null;
            // Regex.IsMatch throws on null input.
            if (!regex.IsMatch(viewModel.Path) && !regex.IsMatch(viewModel.Kind))
            {
                bool tempBool;

                // ShortPackageSignature and StatusMessage may be null, and a null value counts as
                // no match rather than an error.
                if (viewModel.ShortPackageSignature is object)
                {
                    tempBool = regex.IsMatch(viewModel.ShortPackageSignature);
                }
                else
                {
                    tempBool = false;
                }

                if (!tempBool)
                {
                    bool statusMessageMatches;

                    if (viewModel.StatusMessage is object)
                    {
                        statusMessageMatches = regex.IsMatch(viewModel.StatusMessage);
                    }
                    else
                    {
                        statusMessageMatches = false;
                    }

                    // Status is also passed without a null check and must be non-null when the
                    // earlier fields did not match.
                    if (!statusMessageMatches && !regex.IsMatch(viewModel.Status))
                    {
                        // A module without a definition matches only through the fields checked
                        // above.
                        if (viewModel.ModuleDefinition is object)
                        {
                            // The same filter is passed on, so the text filter also gets the
                            // chance to match publisher, name, version or id.
                            return Container.ModuleDefinitionMatches(viewModel, filter, null);
                        }

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same steps as ModuleDefinitionMatches; ModuleDefinition must be non-null because it is
        /// read without a check.
        /// </summary>
        internal static bool ModuleDefinitionMatchesFilter(Vallavan.Prism.ViewModel.DiscoveredModuleViewModel viewModel, Vallavan.Syntax.ModuleSearchFilter filter, Unit unitVar)
        {
            Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel moduleDefinition = viewModel.ModuleDefinition;

            string tempVersionString = moduleDefinition.Version?.ToString();
            FSharpOption<System.Version> tempTryParse = null;
            if (tempVersionString is object)
            {
                System.Version bindingTempVersion = null;

                if (System.Version.TryParse(tempVersionString, out bindingTempVersion))
                {
                    tempTryParse = FSharpOption<System.Version>.Some(bindingTempVersion);
                }
            }

            FSharpOption<System.Version> versionOpt = tempTryParse;
            Vallavan.Syntax.ModuleSearchFilter pathFilter = filter;

            string tempPublisher = moduleDefinition.Publisher;
            FSharpOption<string> tempOption;

            if (tempPublisher is object)
            {
                tempOption = FSharpOption<string>.Some(tempPublisher);
            }
            else
            {
                tempOption = null;
            }

            string publisher;

            if (tempOption is object)
            {
                publisher = tempOption.Value;
            }
            else
            {
                publisher = "";
            }

            string tempName = moduleDefinition.Name;

            if (tempName is object)
            {
                tempOption = FSharpOption<string>.Some(tempName);
            }
            else
            {
                tempOption = null;
            }

            string name;

            if (tempOption is object)
            {
                name = tempOption.Value;
            }
            else
            {
                name = "";
            }

            string tempVer2 = moduleDefinition.Version?.ToString();

            if (tempVer2 is object)
            {
                tempOption = FSharpOption<string>.Some(tempVer2);
            }
            else
            {
                tempOption = null;
            }

            string tempListVersion;

            if (tempOption is object)
            {
                tempListVersion = tempOption.Value;
            }
            else
            {
                tempListVersion = "";
            }

            System.Guid moduleId = moduleDefinition.Id;

            return pathFilter.Accept(versionOpt, publisher,
                name,
                tempListVersion,
                moduleId.ToString());
        }

        /// <summary>
        /// Creates a repository view model and updates the cache entry keyed by the repository
        /// path. On failure it logs and falls back to the last cached view model, or null when none
        /// was cached.
        /// </summary>
        internal static Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel CreateRepositoryViewModel(Vallavan.Prism.ViewModel.WorkspaceModulesViewModel @this, Dictionary<Vallavan.FileSystem.FilePath, List<string>> foldersByRepository, Vallavan.FileSystem.FilePath repositoryPath)
        {
            Vallavan.Prism.ViewModel.WorkspaceModulesViewModel workspaceModulesViewModel = @this;

            Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel ret;
            try
            {
                List<string> folders = null;

                IEnumerable<string> tempTryGetValue;
                // A repository with no recorded folders gets an empty sequence rather than null,
                // so create always receives a usable collection.
                if (foldersByRepository.TryGetValue(repositoryPath, out folders))
                {
                    tempTryGetValue = folders;
                }
                else
                {
                    tempTryGetValue = SeqModule.Empty<string>();
                }

                IEnumerable<string> representativeModuleFolders = tempTryGetValue;

                Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel vm =
                    Vallavan.Prism.ViewModel.RepositoryViewModelModule.create(repositoryPath, representativeModuleFolders);

                // stateKey gives the head commit id and its modification time; with no state the
                // cache entry is dropped so a stale view model is not served later.
                FSharpValueOption<Tuple<string, DateTime>> stateKeyOption = Vallavan.Prism.ViewModel.RepositoryViewModelModule.stateKey(repositoryPath);

                if (stateKeyOption.Tag != 0)
                {
                    DateTime tempHeadCommitModificationDate = stateKeyOption.Item.Item2;

                    string headCommitId = stateKeyOption.Item.Item1;
                    // The indexer overwrites any earlier entry for the same path, so the cache
                    // holds at most one view model per repository.
                    workspaceModulesViewModel.repositoryCache[repositoryPath] = Tuple.Create(
                        headCommitId,
                        tempHeadCommitModificationDate,
                        vm
                    );
                }
                else
                {
                    workspaceModulesViewModel.repositoryCache.Remove(repositoryPath);
                }

                ret = vm;
            }
            catch (Exception ex)
            {
                Exception ex2;
                // RuntimeWrappedException carries a non-Exception throw; it is unwrapped so the
                // logger receives the inner object. The cast assumes that inner object derives
                // from Exception.
                if (ex is System.Runtime.CompilerServices.RuntimeWrappedException)
                {
                    object obj = ((System.Runtime.CompilerServices.RuntimeWrappedException)ex).WrappedException;
                    ex2 = (Exception)obj;
                }
                else
                {
                    ex2 = ex;
                }

                Exception exception2 = ex2;

                Vallavan.Basis.LoggerErrorExtensions.LogError(workspaceModulesViewModel.logger, exception2,
                    "Error updating repository information.",
                    Array.Empty<object>()
                );

                Tuple<string, DateTime, Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> tempCache = null;

                // The fallback may be a view model built from an older commit state; null is
                // returned only when the path was never cached.
                ret = workspaceModulesViewModel.repositoryCache.TryGetValue(repositoryPath, out tempCache) ? tempCache.Item3 : null;
            }

            return ret;
        }

        /// <summary>
        /// Sets HasSelectedCodeLines on the reference view model for the given object symbol to
        /// whether the set is non-empty. Does nothing when no view model is registered for that
        /// object.
        /// </summary>
        internal static void UpdateHasSelectedCodeLines(Vallavan.Prism.ViewModel.WorkspaceViewModel workspace, int @object, HashSet<int> @set, Unit unitVar0)
        {
            // The lookup key is the object's qualified name reference, so objects that share it
            // share one view model.
            Vallavan.Workspace.QualifiedObjectReference reference =
                workspace.workspaceService.Symbols.Object(@object).QualifiedNameReference;

            IReadOnlyDictionary<Vallavan.Workspace.QualifiedObjectReference, Vallavan.Prism.ViewModel.ObjectReferenceViewModel> tempMap = workspace.objectReferenceMap;
            Vallavan.Prism.ViewModel.ObjectReferenceViewModel tempResult = null;

            FSharpOption<Vallavan.Prism.ViewModel.ObjectReferenceViewModel> objrefVM;
            if (tempMap.TryGetValue(reference, out tempResult))
            {
                objrefVM = FSharpOption<Vallavan.Prism.ViewModel.ObjectReferenceViewModel>.Some(tempResult);
            }
            else
            {
                objrefVM = null;
            }

            if (objrefVM is null)
            {
                return;
            }

            Vallavan.Prism.ViewModel.ObjectReferenceViewModel activated = objrefVM.Value;
            // Only the count is used, so the flag turns false as soon as the set becomes empty.
            activated.HasSelectedCodeLines = @set.Count > 0;
        }

        /// <summary>
        /// Returns true when any advisory in the list has Error severity. An empty list returns
        /// false.
        /// </summary>
        internal static bool AnyErrorAdvisory(FSharpList<Vallavan.Workspace.NestedProjectAdvisory> list)
        {
            while (true)
            {
                // FSharpList marks the empty list by a null TailOrNull, so this test means "list
                // is empty".
                if (list.TailOrNull is null)
                {
                    return false;
                }

                FSharpList<Vallavan.Workspace.NestedProjectAdvisory> tail = list.TailOrNull;
                Vallavan.Workspace.NestedProjectAdvisory advisory = list.HeadOrDefault;
                Vallavan.Workspace.NestedProjectSeverity severity = advisory.Severity;

                // Equality uses F# generic equality, so structurally equal severities match even
                // if they are distinct instances.
                if (severity.Equals(Vallavan.Workspace.NestedProjectSeverity.Error))
                {
                    return true;
                }

                // Loop instead of recursion so long lists do not grow the stack.
                list = tail;
            }
        }

        /// <summary>
        /// Same test as AnyErrorAdvisory: true when any advisory has Error severity, false for an
        /// empty list.
        /// </summary>
        internal static bool HasErrorAdvisory(FSharpList<Vallavan.Workspace.NestedProjectAdvisory> list)
        {
            while (true)
            {
                if (list.TailOrNull is null)
                {
                    return false;
                }

                FSharpList<Vallavan.Workspace.NestedProjectAdvisory> tail = list.TailOrNull;
                Vallavan.Workspace.NestedProjectAdvisory advisory = list.HeadOrDefault;
                Vallavan.Workspace.NestedProjectSeverity severity = advisory.Severity;

                if (severity.Equals(Vallavan.Workspace.NestedProjectSeverity.Error))
                {
                    return true;
                }

                list = tail;
            }
        }

        internal static FSharpFunc<T, bool> WorkspaceCanExecute1<T>(Vallavan.Prism.ViewModel.WorkspaceViewModel @this)
        {
            return new h.ae.Container.IsViewChoiceChange<T> { @this = @this };
        }

        internal static FSharpFunc<T, Microsoft.FSharp.Control.FSharpAsync<Unit>> WorkspaceExecuteAsync1<T>(Vallavan.Prism.ViewModel.WorkspaceViewModel @this)
        {
            return new h.ae.Container.ChangeViewChoiceHandler<T> { @this = @this };
        }

#if OTHER_VERSION // nothing calls these command wrappers and their closures stand nowhere: the view models build these commands themselves
        internal static FSharpFunc<T, Unit> WorkspaceExecute1<T>(Vallavan.Prism.ViewModel.WorkspaceViewModel workspace)
        {
            return new h.ae.Container.dnn<T>(workspace);
        }

        internal static FSharpFunc<T, bool> WorkspaceCanExecute2<T>(Vallavan.Prism.ViewModel.WorkspaceViewModel @this)
        {
            return new h.ae.Container.dnw<T>(@this);
        }

        internal static FSharpFunc<T, Unit> WorkspaceExecute2<T>(Vallavan.Prism.ViewModel.WorkspaceViewModel @this)
        {
            return new h.ae.Container.dnx<T>(@this);
        }

        /// <summary>
        /// The static variants return one shared function instance per T instead of allocating a
        /// new closure.
        /// </summary>
        internal static FSharpFunc<T, bool> WorkspaceCanExecuteStatic1<T>()
        {
            return h.ae.Container.dol<T>.lns;
        }

        internal static FSharpFunc<T, Unit> WorkspaceExecute3<T>(Vallavan.Prism.ViewModel.WorkspaceViewModel @this)
        {
            return new h.ae.Container.dom<T>(@this);
        }

        internal static FSharpFunc<T, Microsoft.FSharp.Control.FSharpAsync<Unit>> WorkspaceExecuteAsync2<T>(Vallavan.Prism.ViewModel.WorkspaceViewModel @this)
        {
            return new h.ae.Container.don<T>(@this);
        }
#endif

        internal static FSharpFunc<T, bool> WorkspaceCanExecuteStatic2<T>()
        {
            return h.ae.Container.CanDumpSymbolIndex<T>.Instance;
        }

        internal static FSharpFunc<T, Unit> WorkspaceExecute4<T>(Vallavan.Prism.ViewModel.WorkspaceViewModel @this)
        {
            return new h.ae.Container.DumpSymbolIndex<T> { @this = @this };
        }

        internal static FSharpFunc<T, bool> WorkspaceCanExecuteStatic3<T>()
        {
            return h.ae.Container.CanDumpProceduralInsights<T>.Instance;
        }

        internal static FSharpFunc<T, Unit> WorkspaceExecute5<T>(Vallavan.Prism.ViewModel.WorkspaceViewModel @this)
        {
            return new h.ae.Container.DumpProceduralInsights<T> { @this = @this };
        }

        /// <summary>
        /// Item count shown for a module page, or None when no count applies.
        /// </summary>
        internal static FSharpOption<int> PageItemCount(Vallavan.Prism.ViewModel.WorkspaceModuleViewModel agent, Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind tupledArg1)
        {
            switch (tupledArg1)
            {
                case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.UsingModules:
                    return FSharpOption<int>.Some(agent.UsingModules.Count);
                case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.UsedByModules:
                    return FSharpOption<int>.Some(agent.UsedByModules.Count);
                // Namespaces reports the unfiltered count, so the number does not change when a
                // namespace filter is applied.
                case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.Namespaces:
                    int namespacesUnfilteredCount = agent.Namespaces.UnfilteredCount;
                    return FSharpOption<int>.Some(namespacesUnfilteredCount);
                case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.TranslationFiles:
                    return FSharpOption<int>.Some(agent.ApplicableTranslationFiles.Count);
                // Source files report 0 for modules that are not workspace sources; workspace
                // sources fall through to None.
                case Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.SourceFiles:
                    if (!agent.IsWorkspaceSource)
                    {
                        return FSharpOption<int>.Some(0);
                    }
                    break;
            }

            // Page kinds without a case here also give None.
            return null;
        }

        /// <summary>
        /// Requires the writer and the outline data to share the same view settings instance. A
        /// mismatch is logged and then thrown, so the caller sees the same exception that was
        /// logged.
        /// </summary>
        internal static void EnsureConsistentViewSettings(Vallavan.Prism.ViewModel.OutlineWriter writer, Vallavan.Prism.ViewModel.OutlineDataViewModel data)
        {
            // Reference equality is deliberate: two distinct instances with equal contents still
            // count as inconsistent.
            if (object.ReferenceEquals(writer.objectViewSettings, data.ViewSettings))
            {
            }
            else
            {
                Exception exn2 = new Exception("Inconsistent object view settings - outline has wrong object view settings instance");

                Vallavan.Basis.LoggerErrorExtensions.LogError(writer.logger, exn2, "Inconsistent object view settings", Array.Empty<object>());

                throw exn2;
            }
        }

        /// <summary>
        /// Builds one filter item from the type info; the getter and setter closures capture both
        /// the filter view model and the info so each item reads and writes its own filter state.
        /// </summary>
        internal static Vallavan.Prism.Mvvm.ViewModels.Al.Outline.OutlineFilterItemViewModel CreateFilterItem(Vallavan.Prism.ViewModel.OutlineFilterViewModel @this, Vallavan.Prism.ViewModel.OutlineFilterTypeInfo info)
        {
            return new Vallavan.Prism.Mvvm.ViewModels.Al.Outline.OutlineFilterItemViewModel(
                info.Type,
                info.Name,
                info.IconKey,
                info.AutomationId,
                @this.typeCounts[info.Type],
                new Func<bool>(new h.ae.Container.TypeToggleGetter { @this = @this, info = info }.Invoke),
                new Action<bool>(new h.ae.Container.TypeToggleSetter { @this = @this, info = info }.Invoke)
            );
        }

        /// <summary>
        /// Returns the first option, from index i onward, whose value equals the current
        /// obsolete-state mode. Throws KeyNotFoundException when none matches, so the array must
        /// contain every mode.
        /// </summary>
        internal static Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode> FindObsoleteStateOption(Vallavan.Prism.ViewModel.OutlineFilterViewModel @this, Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode>[] array, int i)
        {
            while (true)
            {
                if (i >= array.Length)
                {
                    throw new KeyNotFoundException();
                }

                Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObsoleteStateFilterMode> filterOption = array[i];

                if (filterOption.Value == @this.state.ObsoleteState)
                {
                    return array[i];
                }

                i = i + 1;
            }
        }

        /// <summary>
        /// Returns the first option, from index i onward, whose kind equals the text search kind
        /// saved in settings. Throws KeyNotFoundException when none matches.
        /// </summary>
        internal static Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<Vallavan.Basis.TextSearchKind> FindTextSearchKindOption(Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<Vallavan.Basis.TextSearchKind>[] array, int i)
        {
            while (true)
            {
                if (i >= array.Length)
                {
                    throw new KeyNotFoundException();
                }

                Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<Vallavan.Basis.TextSearchKind> filterOption = array[i];

                Vallavan.Basis.TextSearchKind textSearchKind = filterOption.Value;

                Vallavan.Prism.PrismSettings settings = Vallavan.Prism.PrismSettings.Instance;
                // The setting is re-read and parsed on every step, so a settings change during the
                // search is picked up; parseOrDefault keeps an invalid setting from failing here.
                Vallavan.Basis.TextSearchKind kindValue = Vallavan.Prism.ViewModel.TextSearchKindSetting.parseOrDefault(settings.OutlineTextSearchKindString);

                if (textSearchKind.Equals(kindValue))
                {
                    return array[i];
                }

                i = i + 1;
            }
        }

        /// <summary>
        /// True when some preset has the option's name, the given shown types and the current
        /// procedure access set. An empty preset list returns false.
        /// </summary>
        internal static bool HasMatchingPreset(Vallavan.Prism.ViewModel.OutlineFilterViewModel @this, FSharpSet<Vallavan.Prism.ViewModel.OutlineFilterType> shown, Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<string> option, FSharpList<Tuple<string, string, FSharpSet<Vallavan.Prism.ViewModel.OutlineFilterType>, FSharpSet<Vallavan.Prism.ViewModel.ProcedureAccess>>> list)
        {
            while (true)
            {
                if (list.TailOrNull is null)
                {
                    return false;
                }

                FSharpList<Tuple<string, string, FSharpSet<Vallavan.Prism.ViewModel.OutlineFilterType>, FSharpSet<Vallavan.Prism.ViewModel.ProcedureAccess>>> tail = list.TailOrNull;

                Tuple<string, string, FSharpSet<Vallavan.Prism.ViewModel.OutlineFilterType>, FSharpSet<Vallavan.Prism.ViewModel.ProcedureAccess>> obj = list.HeadOrDefault;
                string presetName = obj.Item1;
                FSharpSet<Vallavan.Prism.ViewModel.OutlineFilterType> shownTypes = obj.Item3;
                FSharpSet<Vallavan.Prism.ViewModel.ProcedureAccess> shownInProcedureViewMode = obj.Item4;

                bool matches;

                // All three parts must match; the name test is ordinal and case-sensitive, and the
                // sets are compared structurally.
                if (string.Equals(presetName, option.Value)
                    && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpSet<Vallavan.Prism.ViewModel.OutlineFilterType>>(shownTypes, shown))
                {
                    matches = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpSet<Vallavan.Prism.ViewModel.ProcedureAccess>>(shownInProcedureViewMode, @this.state.AccessToHide);
                }
                else
                {
                    matches = false;
                }
                if (matches)
                {
                    return true;
                }

                list = tail;
            }
        }

        /// <summary>
        /// Joins the display names of the filter types with ", "; an empty sequence gives an empty
        /// string.
        /// </summary>
        internal static string JoinFilterTypeNames(IEnumerable<Vallavan.Prism.ViewModel.OutlineFilterType> types)
        {
            return StringModule.Concat(", ", SeqModule.Map<Vallavan.Prism.ViewModel.OutlineFilterType, string>(h.ae.Container.OutlineFilterScopeLabel.Instance, types));
        }

        /// <summary>
        /// Returns a new map with the key's count one higher; the input map is immutable and stays
        /// as it was.
        /// </summary>
        internal static FSharpMap<T, int> IncrementCount<T>(T key, FSharpMap<T, int> counts)
        {
            // A key not counted yet starts at 1.
            return counts.Change(key, FuncConvert.FromFunc((FSharpOption<int> count) => FSharpOption<int>.Some(count == null ? 1 : count.Value + 1)));
        }

        internal static FSharpFunc<T, Vallavan.Prism.CommandArgumentStatus> ElementArgumentStatus1<T>(Vallavan.Prism.ViewModel.ObjectElementViewModel @this)
        {
            return new h.ae.Container.ObjectElementPositionStatus<T>(@this);
        }

        internal static FSharpFunc<T, Unit> ElementExecute1<T>(Vallavan.Prism.ViewModel.ObjectElementViewModel @this)
        {
            return new h.ae.Container.ObjectElementCopySource<T>(@this);
        }

        internal static FSharpFunc<T, bool> ElementCanExecute1<T>(Vallavan.Prism.ViewModel.ObjectElementViewModel @this)
        {
            return new h.ae.Container.ObjectElementHasPosition<T>(@this);
        }

        internal static FSharpFunc<T, Microsoft.FSharp.Control.FSharpAsync<Unit>> ElementExecuteAsync1<T>(Vallavan.Prism.ViewModel.ObjectElementViewModel @this)
        {
            return new h.ae.Container.ObjectElementGoToCodeLine<T>(@this);
        }

        internal static FSharpFunc<T, Unit> ElementExecute2<T>(Vallavan.Prism.ViewModel.ObjectElementViewModel @this)
        {
            return new h.ae.Container.ObjectElementCopyPrismPath<T>(@this);
        }

        internal static FSharpFunc<T, bool> ElementCanExecute2<T>(Vallavan.Prism.ViewModel.ObjectElementViewModel @this)
        {
            return new h.ae.Container.ObjectElementHasTranslationId<T>(@this);
        }

        internal static FSharpFunc<T, Unit> ElementExecute3<T>(Vallavan.Prism.ViewModel.ObjectElementViewModel @this)
        {
            return new h.ae.Container.ObjectElementCopyTranslationKey<T>(@this);
        }

        internal static FSharpFunc<T, bool> ElementCanExecute3<T>(Vallavan.Prism.ViewModel.ObjectElementViewModel @this)
        {
            return new h.ae.Container.ObjectElementCanCopyTranslationKey<T>(@this);
        }

        internal static FSharpFunc<T, Unit> ElementExecute4<T>(Vallavan.Prism.ViewModel.ObjectElementViewModel @this)
        {
            return new h.ae.Container.ObjectElementCopyPathTranslationKey<T>(@this);
        }

        internal static FSharpFunc<T, bool> ElementCanExecute4<T>(Vallavan.Prism.ViewModel.ObjectElementViewModel @this)
        {
            return new h.ae.Container.ObjectElementCanCopyPathTranslationKey<T>(@this);
        }

        /// <summary>
        /// Writes the translation unit inside a scope named after its type, so nested lines are
        /// grouped under that heading.
        /// </summary>
        internal static void WriteTranslationUnit(Vallavan.Basis.PrettyTextBuilder sb, Vallavan.Index.Xliff.ContextualizedXliffTranslationUnit ctu)
        {
            sb.Scope("ContextualizedXliffTranslationUnit", new h.ae.Container.WriteContextualizedTranslationUnit(sb, ctu));
        }

        internal static FSharpFunc<T, Unit> ElementExecute5<T>(Vallavan.Prism.ViewModel.ObjectElementViewModel @this)
        {
            return new h.ae.Container.CopyHashedTranslationKey<T>(@this);
        }

        internal static FSharpFunc<T, bool> DeclarationCanExecute<T>(Vallavan.Prism.ViewModel.DeclarationViewModel @this)
        {
            return new Prism.Core.Closures.Container.IsCodeGraphReady<T>(@this);
        }

        internal static FSharpFunc<T, Unit> DeclarationExecute<T>(Vallavan.Prism.ViewModel.DeclarationViewModel @this, Vallavan.Semantics.DeclarationReference globalDeclRef)
        {
            return new Prism.Core.Closures.Container.FindGlobalDeclaration<T>(@this, globalDeclRef);
        }

        /// <summary>
        /// Adds a menu item with a title, command and icon, and returns it so callers can set more
        /// properties.
        /// </summary>
        internal static MenuItem AddMenuItem(ContextMenu contextMenu, ICommand command, string title, TextBlock fontIcon)
        {
            MenuItem menuItem = new MenuItem();
            menuItem.Header = title;

            // Icon
            Viewbox viewbox = new Viewbox();
            viewbox.VerticalAlignment = VerticalAlignment.Center;
            viewbox.HorizontalAlignment = HorizontalAlignment.Center;
            viewbox.Child = fontIcon;
            menuItem.Icon = viewbox;

            menuItem.Command = command;

            contextMenu.Items.Add(menuItem);

            return menuItem;
        }

        /// <summary>
        /// Adds a menu item only when the feature command exists; a None command adds nothing.
        /// </summary>
        internal static void AddFeatureCommandMenuItem(ContextMenu contextMenu, FSharpOption<Vallavan.Prism.FeatureCommand> command, TextBlock fontIcon, string inputGestureText)
        {
            if (command is null)
            {
                return;
            }

            Vallavan.Prism.FeatureCommand commandObj = command.Value;

            string title = commandObj.Title;

            // The feature command is passed as the ICommand, and its own Title becomes the header.
            MenuItem item = Container.AddMenuItem(contextMenu,
                commandObj,
                title, fontIcon);

            // A null gesture text leaves the menu item's default shortcut text in place.
            if (inputGestureText is object)
            {
                item.InputGestureText = inputGestureText;
            }
        }

        /// <summary>
        /// Builds the copy menu item for either the hashed translation id or the unhashed key
        /// source; the flag picks both the command and the header text, so the two always agree.
        /// </summary>
        internal static MenuItem CreateCopyTranslationKeyMenuItem(Vallavan.Prism.ViewModel.DeclarationViewModel @this, bool hashed)
        {
            ICommand command;
            if (hashed)
            {
                command = @this.CopyTranslationIdToClipboardCommand;
            }
            else
            {
                command = @this.CopyTranslationKeySourceToClipboardCommand;
            }

            MenuItem copyTranslationKeyToClipboardMenuItem = new MenuItem();

            string value;

            if (hashed)
            {
                value = "Copy Translation Key to Clipboard";
            }
            else
            {
                value = "Copy Translation Key Source to Clipboard";
            }

            copyTranslationKeyToClipboardMenuItem.Header = value;

            copyTranslationKeyToClipboardMenuItem.Command = command;

            // The item gets the developer menu style.
            Vallavan.Prism.SkinExtensions.ApplySkin(copyTranslationKeyToClipboardMenuItem, Vallavan.Prism.Skin.Misc.MenuItem.Developer);

            return copyTranslationKeyToClipboardMenuItem;
        }

        internal static FSharpFunc<T, Unit> FeatureCommandExecute<T>(Vallavan.Prism.FeatureCommand cmd)
        {
            return new Prism.Core.Closures.Container.ExecuteCommand<T>(cmd);
        }

        /// <summary>
        /// Appends an expression to the text container as interactive UI when the workspace can
        /// build it, or as one plain centred run of its source text otherwise.
        /// </summary>
        internal static void AppendExpression(Vallavan.Prism.ViewModel.DeclarationViewModel declaration, Vallavan.Prism.ViewModel.TextContentContainer container, Vallavan.Syntax.Expression expr)
        {
            FSharpOption<Vallavan.Syntax.Position> innermostExpr = Vallavan.Syntax.ExpressionText.TryPosition(expr);

            // Without a known position the expression gets the all-zero position.
            Vallavan.Syntax.Position defaultPosition = new Vallavan.Syntax.Position(0, 0, 0, 0);
            Vallavan.Syntax.Position value;
            if (innermostExpr is object)
            {
                value = innermostExpr.Value;
            }
            else
            {
                value = defaultPosition;
            }
            Vallavan.Syntax.Position position = value;

            Vallavan.Prism.ViewModel.ObjectContextViewModel objectContext = declaration.context;
            FSharpList<UIElement> list = SeqModule.ToList<UIElement>(
                Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(objectContext.weakWorkspace).Context.GetExpressionUi(declaration.context.contextNodePath, expr, position));

            // An empty UI list means nothing could be built for the expression, so its text is
            // shown instead and nothing is lost from view.
            if (list.TailOrNull is null)
            {
                Run run = new Run(Vallavan.Syntax.ExpressionText.Of(expr));

                Inline expressionInline = run;
                expressionInline.BaselineAlignment = BaselineAlignment.Center;
                container.textBlock.Inlines.Add(expressionInline);
                return;
            }

            foreach (UIElement ui in list)
            {
                container.Append(ui);
            }
        }

        /// <summary>
        /// Renders a filter expression as styled runs: operators and ".." as symbols, parentheses
        /// as structure, operands through AppendExpression. Spacing comes from empty single-space runs
        /// placed around operators.
        /// </summary>
        internal static void AppendFilterExpression(Vallavan.Prism.ViewModel.DeclarationViewModel declaration, Vallavan.Prism.ViewModel.TextContentContainer container, Vallavan.Syntax.FilterExpression expr)
        {
            while (true)
            {
                // The unary filter has no case and is handled by the default branch; any new case
                // needs its own branch or the cast there will throw.
                switch (expr.Tag)
                {
                    case Vallavan.Syntax.FilterExpression.Tags.AtomicFilterExpression:
                    {
                        Vallavan.Syntax.FilterExpression.AtomicFilterExpression atomic = (Vallavan.Syntax.FilterExpression.AtomicFilterExpression)expr;

                        Container.AppendExpression(declaration, container, atomic.Item);
                        return;
                    }
                    case Vallavan.Syntax.FilterExpression.Tags.RangeFromFilterExpression:
                    {
                        Vallavan.Syntax.FilterExpression.RangeFromFilterExpression rangeFrom = (Vallavan.Syntax.FilterExpression.RangeFromFilterExpression)expr;

                        Vallavan.Syntax.Expression expression = rangeFrom.Item;

                        Container.AppendExpression(declaration, container, expression);
                        Run run10 = new Run("..");

                        // A range-from filter is shown as the operand followed by "..".
                        Vallavan.Prism.SkinExtensions.ApplySkin(run10, Vallavan.Services.WorkspaceQuery.CodeKind.Symbol);

                        Inline rangeInline = run10;
                        rangeInline.BaselineAlignment = BaselineAlignment.Center;
                        container.textBlock.Inlines.Add(rangeInline);
                        return;
                    }
                    case Vallavan.Syntax.FilterExpression.Tags.SimpleBinaryFilterExpression:
                    {
                        Vallavan.Syntax.FilterExpression.SimpleBinaryFilterExpression simpleBinary = (Vallavan.Syntax.FilterExpression.SimpleBinaryFilterExpression)expr;

                        Vallavan.Syntax.Expression right = simpleBinary.Item3;
                        string op = simpleBinary.Item2;
                        Vallavan.Syntax.Expression left = simpleBinary.Item1;

                        Container.AppendExpression(declaration, container, left);

                        Run run6 = new Run();
                        Vallavan.Prism.SkinExtensions.ApplySkin(run6, Vallavan.Prism.Skin.Code.Run.SingleSpace);
                        // Empty single-space runs go through container.Append while symbol runs go
                        // straight into the Inlines, so the two paths must both end in the same
                        // text block for the order to hold.
                        container.Append(Vallavan.Prism.ViewModel.TextContent.NewInline(run6));

                        Run run7 = new Run(op);
                        Vallavan.Prism.SkinExtensions.ApplySkin(run7, Vallavan.Services.WorkspaceQuery.CodeKind.Symbol);

                        Inline opInline = run7;
                        opInline.BaselineAlignment = BaselineAlignment.Center;
                        container.textBlock.Inlines.Add(opInline);

                        Run run8 = new Run();
                        Vallavan.Prism.SkinExtensions.ApplySkin(run8, Vallavan.Prism.Skin.Code.Run.SingleSpace);
                        container.Append(Vallavan.Prism.ViewModel.TextContent.NewInline(run8));

                        Container.AppendExpression(declaration, container, right);
                        return;
                    }
                    case Vallavan.Syntax.FilterExpression.Tags.CompositeBinaryFilterExpression:
                    {
                        Vallavan.Syntax.FilterExpression.CompositeBinaryFilterExpression compositeBinary = (Vallavan.Syntax.FilterExpression.CompositeBinaryFilterExpression)expr;

                        Vallavan.Syntax.FilterExpression right = compositeBinary.Item3;
                        string op = compositeBinary.Item2;
                        Vallavan.Syntax.FilterExpression left = compositeBinary.Item1;

                        // The left side of a composite filter is rendered by recursion; the right
                        // side continues the loop, so long right-leaning chains do not nest calls.
                        Container.AppendFilterExpression(declaration, container, left);

                        Run run2 = new Run();
                        Vallavan.Prism.SkinExtensions.ApplySkin(run2, Vallavan.Prism.Skin.Code.Run.SingleSpace);
                        container.Append(Vallavan.Prism.ViewModel.TextContent.NewInline(run2));

                        Run run3 = new Run(op);
                        Vallavan.Prism.SkinExtensions.ApplySkin(run3, Vallavan.Services.WorkspaceQuery.CodeKind.Symbol);

                        Inline opInline = run3;
                        opInline.BaselineAlignment = BaselineAlignment.Center;
                        container.textBlock.Inlines.Add(opInline);

                        Run run5 = new Run();
                        Vallavan.Prism.SkinExtensions.ApplySkin(run5, Vallavan.Prism.Skin.Code.Run.SingleSpace);
                        container.Append(Vallavan.Prism.ViewModel.TextContent.NewInline(run5));

                        // Reassigning expr and continuing renders the right operand without a new
                        // call frame.
                        expr = right;
                        continue;
                    }
                    case Vallavan.Syntax.FilterExpression.Tags.ParenthesizedFilterExpression:
                    {
                        Vallavan.Syntax.FilterExpression.ParenthesizedFilterExpression parenthesized = (Vallavan.Syntax.FilterExpression.ParenthesizedFilterExpression)expr;

                        Vallavan.Syntax.FilterExpression item = parenthesized.Item;
                        Run run11 = new Run("(");

                        // Parentheses use the structure style, not the symbol style used for
                        // operators.
                        Vallavan.Prism.SkinExtensions.ApplySkin(run11, Vallavan.Services.WorkspaceQuery.CodeKind.IndentStructure);

                        Inline openInline = run11;
                        openInline.BaselineAlignment = BaselineAlignment.Center;
                        container.textBlock.Inlines.Add(openInline);
                        Container.AppendFilterExpression(declaration, container, item);
                        Run run12 = new Run(")");

                        Vallavan.Prism.SkinExtensions.ApplySkin(run12, Vallavan.Services.WorkspaceQuery.CodeKind.IndentStructure);

                        Inline closeInline = run12;
                        closeInline.BaselineAlignment = BaselineAlignment.Center;
                        container.textBlock.Inlines.Add(closeInline);
                        return;
                    }
                    default:
                    {
                        // Unary filters place the operator first, then a spacer, then the operand.
                        Vallavan.Syntax.FilterExpression.UnaryFilterExpression unary = (Vallavan.Syntax.FilterExpression.UnaryFilterExpression)expr;

                        string op = unary.Item1;
                        Vallavan.Syntax.Expression expression = unary.Item2;

                        Run run = new Run(op);
                        Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Services.WorkspaceQuery.CodeKind.Symbol);

                        Inline opInline = run;
                        opInline.BaselineAlignment = BaselineAlignment.Center;
                        container.textBlock.Inlines.Add(opInline);

                        Run run4 = new Run();
                        Vallavan.Prism.SkinExtensions.ApplySkin(run4, Vallavan.Prism.Skin.Code.Run.SingleSpace);
                        container.Append(Vallavan.Prism.ViewModel.TextContent.NewInline(run4));

                        Container.AppendExpression(declaration, container, expression);
                        return;
                    }
                }
            }
        }

        internal static void AppendFilter(Vallavan.Prism.ViewModel.DeclarationViewModel declaration, Vallavan.Prism.ViewModel.TextContentContainer container, Vallavan.Syntax.FilterExpression expr)
        {
            Container.AppendFilterExpression(declaration, container, expr);
        }

        internal static FSharpFunc<T, bool> StaticCanExecute<T>()
        {
            return Prism.Core.Closures.Container.AlwaysFalse<T>.Instance;
        }

        internal static FSharpFunc<T, Unit> StaticExecute<T>()
        {
            return Prism.Core.Closures.Container.Ignore<T>.Instance;
        }

        internal static FSharpFunc<T, bool> EventPublisherCanExecute<T>(Vallavan.Prism.ViewModel.ObjectContextViewModel context, Vallavan.Prism.ViewModel.EventPublisherScenario scenario)
        {
            return new Prism.Core.Closures.Container.IsScenarioApplicable<T>(context, scenario);
        }

        internal static void ExecuteEventPublisherCommand(Vallavan.Prism.ViewModel.ObjectContextViewModel context, Vallavan.Prism.ViewModel.EventPublisherScenario scenario, object arg)
        {
            Vallavan.Prism.ViewModel.EventSubscriberSourceGeneratorViewModel generator = new Vallavan.Prism.ViewModel.EventSubscriberSourceGeneratorViewModel(Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context,
                scenario, context.DefinedInObject,
                FSharpList<Vallavan.Syntax.Extensions.ParameterDeclarationMeta>.Empty,
                FSharpOption<string>.Some("Event subscriber source generator")
            );

            generator.UpdateEventSubscriberSource();

            Vallavan.Prism.ViewModel.EventPublisherCommandAction eventPublisherCommandAction;

            Vallavan.Prism.ViewModel.EventPublisherCommandAction action = arg as Vallavan.Prism.ViewModel.EventPublisherCommandAction;
            if (action is object)
            {
                eventPublisherCommandAction = action;
            }
            else
            {
                eventPublisherCommandAction = Vallavan.Prism.ViewModel.EventPublisherCommandAction.OpenWindow;
            }

            if (eventPublisherCommandAction.Tag != 1)
            {
                Vallavan.Prism.ViewModel.EventPublisherCommands.Show(Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.Application.WindowService, generator);
            }
            else
            {
                generator.CopyEventSubscriberSourceToClipboard();
            }
        }

        /// <summary>
        /// Matches an object usage by id and name. Items that are not object usages always pass, so
        /// mixed lists keep their other rows visible.
        /// </summary>
        internal static bool ObjectUsageMatches(Vallavan.Syntax.IdNameFilter filter, object cand)
        {
            Vallavan.Prism.ViewModel.ObjectUsageViewModel objectViewModel = cand as Vallavan.Prism.ViewModel.ObjectUsageViewModel;
            if (objectViewModel is null)
            {
                return true;
            }
            return filter.Accept(objectViewModel.Object.Id, objectViewModel.Object.Name);
        }

        internal static FSharpFunc<string, FSharpFunc<T, bool>> StaticFilterPredicate<T>()
        {
            return Prism.Core.Closures.Container.ParseNameFilter<T>.Instance;
        }

        /// <summary>
        /// A single name is shown as it stands; with several, the first in set order is
        /// title-cased, so the result does not depend on which variant came first.
        /// </summary>
        internal static string DisplayName(System.Globalization.TextInfo invariantTextInfo, FSharpSet<string> nameSet)
        {
            if (nameSet.Count == 1)
            {
                return SeqModule.Head<string>(nameSet);
            }
            else
            {
                // ToTitleCase leaves words that are entirely upper-case unchanged.
                return invariantTextInfo.ToTitleCase(SeqModule.Head<string>(nameSet));
            }
        }

        /// <summary>
        /// Adds a spacer before every group except the first; the shared flag starts false and is
        /// set true after the first call.
        /// </summary>
        internal static void AddSpacerIfNeeded(Vallavan.Prism.ViewModel.ObjectViewModel @this, FSharpRef<bool> topSpaceBefore, Unit unitVar0)
        {
            if (topSpaceBefore.contents)
            {
                @this.AddChild(new Vallavan.Prism.Mvvm.ViewModels.Al.Object.Spacer());
            }

            topSpaceBefore.contents = true;
        }

        /// <summary>
        /// Adds a shortcut only for non-empty groups; the shortcut records the item count at the
        /// time of the call.
        /// </summary>
        internal static void AddShortcut(Vallavan.Prism.ViewModel.ObjectViewModel @this, Vallavan.Prism.ViewModel.OutlineNodeKind nodeKind, IEnumerable<Vallavan.Prism.ViewModel.DeclarationLinkableViewModel> items)
        {
            // SeqModule.Length walks the whole sequence, so a lazy sequence is run once here.
            int num = SeqModule.Length<Vallavan.Prism.ViewModel.DeclarationLinkableViewModel>(items);
            if (num > 0)
            {
                @this.shortcuts.Add(new Vallavan.Prism.ViewModel.DeclarationGroupShortcutViewModel(@this.context, nodeKind,
                    num
                    ));
            }
        }

        /// <summary>
        /// Adds the declaration's static analysis, then its annotations, then the declaration
        /// itself, so these rows appear above the declaration in that order.
        /// </summary>
        internal static void AddDeclaration<TDeclaration>(Vallavan.Prism.ViewModel.TopViewModel top, TDeclaration decl) where TDeclaration : Vallavan.Prism.ViewModel.DeclarationViewModel
        {
            Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel staticAnalysis = decl.staticAnalysis;

            if (staticAnalysis is object)
            {
                top.AddChild(decl.staticAnalysis);
            }

            // With structured annotations the annotations are shown by the declaration itself and
            // are not added as separate children.
            if (!decl.UseStructuredAnnotations)
            {
                top.AddChildren<Vallavan.Prism.ViewModel.AnnotationViewModel>(decl.Annotations);
            }

            top.AddChild(decl);
        }

        internal static FSharpFunc<IEnumerable<T>, Unit> AddDeclarationGroup<T>(Vallavan.Prism.ViewModel.ObjectViewModel @this, FSharpRef<bool> topSpaceBefore) where T : Vallavan.Prism.ViewModel.DeclarationViewModel
        {
            return new h.ae.Container.AddDeclarationItemsFunc<T>(@this, topSpaceBefore);
        }

        /// <summary>
        /// Returns a path setting view model with the physical path resolved beside the module
        /// file, or the bare relative path when there is no physical file or the discovery is of
        /// case 1.
        /// </summary>
        internal static object PathSettingValue(Vallavan.Prism.ViewModel.DiscoveredModuleViewModel @this, string relativePath, Vallavan.Workspace.PackagePathSettingResolutionKind kind)
        {
            FSharpOption<Vallavan.FileSystem.FileName> settingPathOption = @this.physicalPathOpt;

            object obj;

            if (settingPathOption is object && @this.discovery.Tag != 1)
            {
                Vallavan.FileSystem.FileName settingPath = settingPathOption.Value;

                Vallavan.FileSystem.FilePath tempParent = settingPath.Path.Parent;

                // The relative path is combined with the folder holding the module file, not with
                // the file itself.
                Vallavan.FileSystem.FilePath physicalPath =
                    tempParent.Combine(new string[] { relativePath });

                var result = new Vallavan.Prism.ViewModel.PackageCachePathSettingViewModel();

                result.relativePath = relativePath;
                result.physicalPath = physicalPath.Name;
                result.kind = kind;

                obj = result;
            }
            else
            {
                obj = relativePath;
            }

            return obj;
        }

        internal static FSharpFunc<T, bool> DiscoveredModuleCanExecute<T>(Vallavan.Prism.ViewModel.DiscoveredModuleViewModel viewModel)
        {
            return new h.ae.Container.RevealModuleCanExecute<T>(viewModel);
        }

        internal static FSharpFunc<T, Unit> DiscoveredModuleExecute<T>(Vallavan.Prism.ViewModel.DiscoveredModuleViewModel viewModel)
        {
            return new h.ae.Container.RevealModuleInExplorer<T>(viewModel);
        }

        /// <summary>
        /// Rewrites a path with common aliases, comparing case-sensitively unless the platform's
        /// path comparison is the case-insensitive one (tag 1).
        /// </summary>
        internal static string AliasPath(string path)
        {
            StringComparison result;
            bool caseSensitive;
            if (Vallavan.FileSystem.PathComparison.Platform.Tag != 1)
            {
                caseSensitive = true;
            }
            else
            {
                caseSensitive = false;
            }

            if (caseSensitive)
            {
                result = StringComparison.InvariantCulture;
            }
            else
            {
                result = StringComparison.InvariantCultureIgnoreCase;
            }

            FSharpResult<Vallavan.Basis.PathAliasAnalysis, string> matchValue =
                Vallavan.Basis.PathAliasing.rewritePathWithCommonAliasing(
                    path,
                    result
                );

            string value;
            // On failure the error text is returned in place of the path, so callers always get a
            // string to show.
            if (matchValue.Tag != 1)
            {
                value = matchValue.ResultValue.AliasedPath;
            }
            else
            {
                value = matchValue.ErrorValue;
            }

            return value;
        }

        /// <summary>
        /// Splits an aliased path into folder and file name for the recent-items list; the third
        /// part is always empty.
        /// </summary>
        internal static Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemPathParts SplitRecentPath(string file)
        {
            string aliasedPath = Container.AliasPath(file);
            string folder = System.IO.Path.GetDirectoryName(aliasedPath);

            bool flag;
            // A path with no folder part puts the whole aliased path in the name slot and leaves
            // the folder empty.
            if (folder is null)
            {
                flag = true;
            }
            else if (folder.Length == 0)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }

            Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemPathParts result;
            if (flag)
            {
                result = new Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemPathParts("", aliasedPath, "");
            }
            else
            {
                // A backslash is added after the folder so folder and name can be shown next to
                // each other and still read as one path.
                result = new Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemPathParts(folder + "\\", System.IO.Path.GetFileName(aliasedPath), "");
            }

            return result;
        }

        internal static FSharpFunc<T, Unit> UnresolvedDependencyExecute<T>(Vallavan.Prism.ViewModel.UnresolvedModuleDependencyViewModel viewModel)
        {
            return new h.ae.Container.UnresolvedDependencyShowDependencyGraph<T>(viewModel);
        }

        /// <summary>
        /// Finds the SourceTable reference of an object, looking one level into its base object
        /// when the object itself has none. Returns None when neither has it.
        /// </summary>
        internal static FSharpOption<Vallavan.Syntax.ObjectReference> TryGetSourceTable(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, int symbol)
        {
            Vallavan.Prism.ViewModel.ObjectReferenceViewModel objVM = @this;

            FSharpOption<Vallavan.Syntax.ObjectReference> objRef = objVM.context.Symbols.Object(symbol).TryGetObjectReferenceProperty("SourceTable");
            if (objRef is object)
            {
                return FSharpOption<Vallavan.Syntax.ObjectReference>.Some(objRef.Value);
            }

            FSharpValueOption<int> tryBaseObjectSymbol = objVM.context.Symbols.TryBaseObjectSymbol(symbol);

            // Only the direct base object is checked; no further levels are searched.
            if (tryBaseObjectSymbol.Tag != 0)
            {
                int baseObject = tryBaseObjectSymbol.Item;
                return objVM.context.Symbols.Object(baseObject).TryGetObjectReferenceProperty("SourceTable");
            }

            return null;
        }

        /// <summary>
        /// Adds a pill only when the text is non-empty; a null or empty text adds nothing, whatever
        /// the tooltip.
        /// </summary>
        internal static void AddPill(List<Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectPillViewModel> pills, string text, string toolTip, Vallavan.Prism.Mvvm.ViewModels.Al.Object.PillAccent accent)
        {
            if (string.IsNullOrEmpty(text))
            {
            }
            else
            {
                pills.Add(new Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectPillViewModel(text, toolTip, accent));
            }
        }

        /// <summary>
        /// Navigates to the declaration, passing the source link so navigation can relate the jump
        /// to where it came from.
        /// </summary>
        internal static void NavigateToDeclaration(Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectReference, FSharpOption<Vallavan.Semantics.Link> sourceLink, Vallavan.Semantics.DeclarationReference declRef, RoutedEventArgs args)
        {
            objectReference.context.Navigator.GoTo(new Vallavan.Prism.LinkNavigationOptions(Vallavan.Semantics.DeclarationReferenceLinkExtensions.ToLink(declRef, objectReference.context.Symbols), sourceLink, null));
        }

#if OTHER_VERSION // nothing calls these command wrappers and their closures stand nowhere: the view models build these commands themselves
        internal static FSharpFunc<T, Vallavan.Prism.CommandArgumentStatus> ObjectReferenceArgumentStatus1<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this)
        {
            return new h.ae.Container.dxk<T>(@this);
        }

        internal static FSharpFunc<T, Unit> ObjectReferenceExecute1<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this)
        {
            return new h.ae.Container.dxl<T>(@this);
        }

        internal static FSharpFunc<T, Vallavan.Prism.CommandArgumentStatus> ObjectReferenceArgumentStatus2<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this)
        {
            return new h.ae.Container.dxm<T>(@this);
        }

        internal static FSharpFunc<T, Microsoft.FSharp.Control.FSharpAsync<Unit>> ObjectReferenceExecuteAsync1<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this)
        {
            return new h.ae.Container.dxn<T>(@this);
        }

        internal static FSharpFunc<T, Vallavan.Prism.CommandArgumentStatus> ObjectReferenceArgumentStatus3<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this)
        {
            return new h.ae.Container.dxw<T>(@this);
        }

        internal static FSharpFunc<T, Microsoft.FSharp.Control.FSharpAsync<Unit>> ObjectReferenceExecuteAsync2<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this)
        {
            return new h.ae.Container.dxx<T>(@this);
        }
#endif

        internal static FSharpFunc<T, Vallavan.Prism.CommandArgumentStatus> ObjectReferenceArgumentStatus4<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this)
        {
            return new h.ae.Container.RenderLayoutStatus<T> { @this = @this };
        }

        internal static FSharpFunc<T, Microsoft.FSharp.Control.FSharpAsync<Unit>> ObjectReferenceExecuteAsync3<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this)
        {
            return new h.ae.Container.RenderLayoutExecute<T> { @this = @this };
        }

        internal static FSharpFunc<T, Vallavan.Prism.CommandArgumentStatus> ObjectReferenceArgumentStatus5<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this)
        {
            return new h.ae.Container.PageLayoutVisualizerStatus<T> { @this = @this };
        }

        /// <summary>
        /// Formats a calc formula as Function("Table"."Field") with the method name's first letter
        /// upper-cased. The option must be Some; Value on None throws.
        /// </summary>
        internal static FSharpOption<string> CalcFormulaText(FSharpOption<Vallavan.Syntax.CalcFormula> matchValue, Unit unitVar)
        {
            Vallavan.Syntax.CalcFormula calcFormula = matchValue.Value;

            Vallavan.Syntax.QualifiedName destination = calcFormula.Destination;

            // Names are quoted with double quotes so names containing spaces stay readable.
            string destinationText = destination.ToAlString(FSharpOption<char>.Some('"'));

            Vallavan.Syntax.CalcMethod calcMethod = calcFormula.Function;

            string name = calcMethod.Name;

            // The empty and one-letter cases are split out because Substring would throw on a name
            // shorter than the requested range.
            string firstLetter;
            if (name.Length == 0)
            {
                firstLetter = string.Empty;
            }
            else
            {
                firstLetter = name.Substring(0, 1);
            }

            string rest;
            if (name.Length <= 1)
            {
                rest = string.Empty;
            }
            else
            {
                rest = name.Substring(1, name.Length - 1);
            }

            // Example: method "sum" and destination "Customer"."Balance" with filters give
            // Sum("Customer"."Balance" WHERE (...)).
            string functionName = firstLetter.ToUpperInvariant() + rest;

            // Filters are shown only as a placeholder, never in full.
            string filterText = calcFormula.Filters.IsEmpty ? "" : " WHERE (...)";

            return FSharpOption<string>.Some(functionName + "(" + destinationText + filterText + ")");
        }

        /// <summary>
        /// Builds a copy of the layout field with extension, move, field class, type, trigger and
        /// calc formula details added. Fields without a source are treated as coming from the base
        /// object.
        /// </summary>
        internal static Vallavan.Services.WorkspaceQuery.LayoutField EnrichLayoutField(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, int baseSym, System.Guid pageModuleId, FSharpOption<int> tableSymOpt, Vallavan.Services.WorkspaceQuery.LayoutField f)
        {
            bool fromExtension;
            FSharpOption<int> objectFieldSource = f.Source;

            if (objectFieldSource is null)
            {
                fromExtension = false;
            }
            else
            {
                int symRef = objectFieldSource.Value;
                // A field counts as coming from an extension only when its source object is a page
                // extension.
                fromExtension = @this.context.Symbols.Object(symRef).ObjectType == Vallavan.Syntax.ObjectType.PageExtension;
            }

            FSharpList<Tuple<int, Vallavan.Services.WorkspaceQuery.ChangeVerb, string>> moveSources = f.ExtensionMoveSources;

            // The count is taken before the list is reversed; the mapper receives it along with
            // each index.
            int moveSourceCount = moveSources.Length;

            FSharpList<Tuple<string, FSharpOption<int>>> moves =
                ListModule.MapIndexed<Tuple<int, Vallavan.Services.WorkspaceQuery.ChangeVerb, string>, Tuple<string, FSharpOption<int>>>(
                    new h.ae.Container.FormatMoveSourceEntry(@this, moveSourceCount), ListModule.Reverse(moveSources));

            string objectFieldName = f.Name;

            FSharpOption<int> fieldSource = f.Source;
            int fieldSym;
            if (fieldSource is null)
            {
                fieldSym = baseSym;
            }
            else
            {
                fieldSym = fieldSource.Value;
            }

            bool pageTrigger = SeqModule.Exists<ObjectDependencyKind>(
                h.ae.Container.IsExtFieldKindForPage.Instance,
                @this.context.Symbols.PageFieldTriggerEvents(fieldSym, objectFieldName));

            FSharpOption<Vallavan.Syntax.FieldClass> fieldClass = null;
            FSharpOption<string> fieldType = null;
            bool tableTrigger = false;
            FSharpOption<string> calcFormulaText = null;

            // Table details stay empty unless a table is known and the field is found on it.
            if (tableSymOpt is object)
            {
                int tableSym = tableSymOpt.Value;

                FSharpOption<Vallavan.Index.Symbol.FieldSymbolNode<Vallavan.Index.Symbol.SymbolContext>> tempSearchField =
                    @this.context.Symbols.SearchField(pageModuleId, tableSym, objectFieldName);

                if (tempSearchField is object)
                {
                    Vallavan.Index.Symbol.FieldSymbolNode<Vallavan.Index.Symbol.SymbolContext> field = tempSearchField.Value;
                    FSharpOption<Vallavan.Syntax.FieldClass> tempFieldClass = FSharpOption<Vallavan.Syntax.FieldClass>.Some(field.FieldClass);

                    FSharpOption<string> typeName;
                    // Type name lookup may throw for types the index cannot resolve; the field is
                    // still shown, just without a type.
                    try
                    {
                        typeName = FSharpOption<string>.Some(
                            Vallavan.Index.TypeDefinitionFormatExtensions.FormatTypeName(field.TypeNode.TypeDefinition, @this.context.Symbols));
                    }
                    catch (Exception)
                    {
                        typeName = null;
                    }

                    bool databaseTrigger = SeqModule.Exists<ObjectDependencyKind>(
                        h.ae.Container.IsExtFieldKindForTable.Instance,
                        @this.context.Symbols.DatabaseFieldTriggerEvents(tableSym, objectFieldName));

                    FSharpOption<Vallavan.Syntax.CalcFormula> calcFormulaVal = Vallavan.Index.Symbol.SymbolNodesExtensions.TryCalcFormula<Vallavan.Index.Symbol.SymbolContext>(field);

                    FSharpOption<string> formulaText;
                    if (calcFormulaVal is null)
                    {
                        formulaText = null;
                    }
                    else
                    {
                        formulaText = Container.CalcFormulaText(calcFormulaVal, null);
                    }

                    fieldClass = tempFieldClass;
                    fieldType = typeName;
                    tableTrigger = databaseTrigger;
                    calcFormulaText = formulaText;
                }
            }

            FSharpOption<int> sourceOption = f.Source;
            // The base symbol stands in for a missing source, so the result always carries a
            // source.
            FSharpOption<int> baseSource = FSharpOption<int>.Some(baseSym);
            FSharpOption<int> source;
            if (sourceOption is null)
            {
                source = baseSource;
            }
            else
            {
                source = sourceOption;
            }

            FSharpOption<string> extensionName;
            if (fromExtension)
            {
                FSharpOption<int> extensionSource = f.Source;
                // Only extension fields get an extension name; base fields leave it empty.
                FSharpFunc<int, string> fullExtensionName = new h.ae.Container.ResolveSymbolName(@this.context.Symbols);

                if (extensionSource is null)
                {
                    extensionName = null;
                }
                else
                {
                    extensionName = FSharpOption<string>.Some(fullExtensionName.Invoke(extensionSource.Value));
                }
            }
            else
            {
                extensionName = null;
            }

            bool hasTrigger;
            // The field is marked as having a trigger when either a page trigger or a table
            // trigger subscribes to it.
            if (pageTrigger)
            {
                hasTrigger = true;
            }
            else
            {
                hasTrigger = tableTrigger;
            }

            // Move sources are passed both raw and as the mapped list; both must stay in this
            // argument order.
            return new Vallavan.Services.WorkspaceQuery.LayoutField(f.Name, f.Caption, f.SourceExpr,
                f.Visibility, f.Column, f.Visible, fromExtension, extensionName, f.ShowMandatory,
                source, f.ExtensionMoveSources, moves, fieldClass, fieldType, hasTrigger, calcFormulaText)
                with { Id = f.Id, FieldName = f.FieldName, NameAndCaption = f.NameAndCaption, Width = f.Width };
        }

        /// <summary>
        /// True when any fast tab has the kind "CueGroup" exactly; an empty list returns false, and
        /// tabs without a kind never match.
        /// </summary>
        internal static bool HasCueGroup(FSharpList<Vallavan.Services.WorkspaceQuery.FastTab> list)
        {
            while (true)
            {
                if (list.TailOrNull is null)
                {
                    return false;
                }

                FSharpList<Vallavan.Services.WorkspaceQuery.FastTab> tail = list.TailOrNull;
                Vallavan.Services.WorkspaceQuery.FastTab tab = list.HeadOrDefault;

                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<string>>(tab.Kind, FSharpOption<string>.Some("CueGroup")))
                {
                    return true;
                }

                list = tail;
            }
        }

        internal static FSharpFunc<T, Microsoft.FSharp.Control.FSharpAsync<Unit>> ObjectReferenceExecuteAsync4<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this)
        {
            return new h.ae.Container.PageLayoutVisualizerExecute<T> { @this = @this };
        }

#if OTHER_VERSION // nothing calls these command wrappers and their closures stand nowhere: the view models build these commands themselves
        internal static FSharpFunc<T, Microsoft.FSharp.Control.FSharpAsync<Unit>> ObjectReferenceExecuteAsync5<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectReference)
        {
            return new h.ae.Container.eas<T>(objectReference);
        }

        internal static FSharpFunc<T, Vallavan.Prism.CommandArgumentStatus> ObjectReferenceArgumentStatus6<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectReference)
        {
            return new h.ae.Container.eax<T>(objectReference);
        }

        internal static FSharpFunc<T, Unit> ObjectReferenceExecute2<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectReference)
        {
            return new h.ae.Container.eay<T>(objectReference);
        }

        internal static FSharpFunc<T, Vallavan.Prism.CommandArgumentStatus> ObjectReferenceArgumentStatus7<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectReference)
        {
            return new h.ae.Container.eaz<T>(objectReference);
        }

        internal static FSharpFunc<T, Unit> ObjectReferenceExecute3<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectReference)
        {
            return new h.ae.Container.eba<T>(objectReference);
        }
#endif

        /// <summary>
        /// Always loads with ReloadPolicy.Load and records the link it came from.
        /// </summary>
        internal static void DereferenceFrom(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, Vallavan.Semantics.Link source)
        {
            @this.Dereference(Vallavan.Prism.ReloadPolicy.Load, FSharpOption<Vallavan.Semantics.Link>.Some(source));
        }

#if OTHER_VERSION // nothing calls these command wrappers and their closures stand nowhere: the view models build these commands themselves
        internal static FSharpFunc<T, Unit> ObjectReferenceExecute4<T>(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this)
        {
            return new h.ae.Container.ebe<T>(@this);
        }
#endif

        internal static FSharpFunc<T, bool> ProcedureCanExecute<T>(Vallavan.Prism.ViewModel.ProcedureViewModel @this)
        {
            return new h.ae.Container.ProcedureHasEventAnnotation<T>(@this);
        }

        internal static FSharpFunc<T, Unit> DatabaseTriggerExecute<T>(Vallavan.Prism.ViewModel.DatabaseTriggerEventViewModel @this)
        {
            return new h.ae.Container.DatabaseTriggerEventCopyPrismPath<T>(@this);
        }

        internal static FSharpFunc<T, Unit> PageTriggerExecute<T>(Vallavan.Prism.ViewModel.PageTriggerEventViewModel @this)
        {
            return new h.ae.Container.PageTriggerEventCopyPrismPath<T>(@this);
        }

        /// <summary>
        /// Makes an annotation run navigable when it refers to a declaration, otherwise gives it
        /// the default code style. Returns the same run it was given.
        /// </summary>
        internal static Run StyleAnnotationRun(Vallavan.Prism.ViewModel.AnnotationViewModel @this, Vallavan.Semantics.Link sourceLink, Run run, FSharpOption<Vallavan.Semantics.DeclarationReference> declRefOpt)
        {
            Vallavan.Prism.ViewModel.AnnotationViewModel annoVM = @this;
            if (declRefOpt is object)
            {
                Vallavan.Semantics.DeclarationReference declRef = declRefOpt.Value;

                Vallavan.Prism.ViewModel.ObjectContextViewModel context = annoVM.context;

                Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(declRef, Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context,
                    run, FSharpOption<Vallavan.Semantics.Link>.Some(sourceLink), null,
                    FSharpOption<bool>.Some(annoVM.context.objectViewSettings.leftClickToNavigate));
            }
            else
            {
                Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Services.WorkspaceQuery.CodeKind.Default);
            }

            return run;
        }

        /// <summary>
        /// The run creators only style the text; callers must add the run to a text block
        /// themselves.
        /// </summary>
        internal static Run CreateCodeRun(string str, Vallavan.Services.WorkspaceQuery.CodeKind key)
        {
            Run run = new Run(str);
            Vallavan.Prism.SkinExtensions.ApplySkin(run, key);
            return run;
        }

        internal static Run CreateHeaderRun(string str, Vallavan.Prism.Skin.Header.TextElement key)
        {
            Run run = new Run(str);
            Vallavan.Prism.SkinExtensions.ApplySkin(run, key);
            return run;
        }

        /// <summary>
        /// Appends a centred code run so it lines up with UI elements in the same line.
        /// </summary>
        internal static void AppendCode(Vallavan.Prism.ViewModel.TextContentContainer container, string str, Vallavan.Services.WorkspaceQuery.CodeKind key)
        {
            Run run = Container.CreateCodeRun(str, key);

            Inline inline = run;

            inline.BaselineAlignment = BaselineAlignment.Center;

            container.textBlock.Inlines.Add(inline);
        }

        internal static void AppendHeader(Vallavan.Prism.ViewModel.TextContentContainer container, string str, Vallavan.Prism.Skin.Header.TextElement key)
        {
            Run run = Container.CreateHeaderRun(str, key);

            Inline inline = run;

            inline.BaselineAlignment = BaselineAlignment.Center;

            container.textBlock.Inlines.Add(inline);
        }

        /// <summary>
        /// Picks a code style from the expression's case number and appends it. Cases without an
        /// entry, tags 0, 1 and 19 and above, are styled as identifiers.
        /// </summary>
        internal static void AppendExpressionValue(Vallavan.Prism.ViewModel.AnnotationViewModel @this, Vallavan.Prism.ViewModel.TextContentContainer container, Vallavan.Syntax.Expression arg)
        {
            Vallavan.Services.WorkspaceQuery.CodeKind kind;
            switch (arg.Tag)
            {
                case 2:
                case 17:
                case 18:
                    kind = Vallavan.Services.WorkspaceQuery.CodeKind.Default;
                    break;
                case 3:
                case 4:
                    kind = Vallavan.Services.WorkspaceQuery.CodeKind.StringLiteral;
                    break;
                case 5:
                case 6:
                case 7:
                    kind = Vallavan.Services.WorkspaceQuery.CodeKind.NumberLiteral;
                    break;
                case 8:
                case 9:
                case 10:
                    kind = Vallavan.Services.WorkspaceQuery.CodeKind.DateTimeLiteral;
                    break;
                case 11:
                    kind = Vallavan.Services.WorkspaceQuery.CodeKind.BooleanLiteral;
                    break;
                case 12:
                    kind = Vallavan.Services.WorkspaceQuery.CodeKind.IndentStructure;
                    break;
                case 13:
                case 14:
                case 15:
                case 16:
                    kind = Vallavan.Services.WorkspaceQuery.CodeKind.Symbol;
                    break;
                default:
                    kind = Vallavan.Services.WorkspaceQuery.CodeKind.Identifier;
                    break;
            }

            Container.AppendExpressionCode(@this, container, arg, kind);
        }

        /// <summary>
        /// Calls the handler for each argument and puts ", " before an argument only when the
        /// previous one reported that it wrote something. The first argument (index 0) never gets a
        /// comma.
        /// </summary>
        internal static void AppendArguments(Vallavan.Prism.ViewModel.TextContentContainer container, System.Collections.Immutable.ImmutableArray<Tuple<int, Vallavan.Syntax.Expression>> args, FSharpFunc<int, FSharpFunc<Vallavan.Syntax.Expression, bool>> handler)
        {
            bool newComma = false;

            foreach (Tuple<int, Vallavan.Syntax.Expression> value in args)
            {
                int i = value.Item1;

                Vallavan.Syntax.Expression arg = value.Item2;

                // The comma depends on what the previous handler returned, so skipped arguments
                // leave no doubled separators.
                if (i > 0 && newComma)
                {
                    // The separator uses the comment style, not the symbol style.
                    Container.AppendCode(container, ", ", Vallavan.Services.WorkspaceQuery.CodeKind.Comment);
                }

                newComma = FSharpFunc<int, Vallavan.Syntax.Expression>.InvokeFast<bool>(handler, i, arg);
            }
        }

        internal static void AppendArgumentList(Vallavan.Prism.ViewModel.AnnotationViewModel @this, Vallavan.Prism.ViewModel.TextContentContainer container, System.Collections.Immutable.ImmutableArray<Tuple<int, Vallavan.Syntax.Expression>> args, Unit unitVar0)
        {
            Container.AppendArguments(container, args, new h.ae.Container.AppendUnnamedArgument(@this, container));
        }

        internal static void AppendNamedArguments(Vallavan.Prism.ViewModel.AnnotationViewModel @this, Vallavan.Prism.ViewModel.TextContentContainer container, System.Collections.Immutable.ImmutableArray<Tuple<int, Vallavan.Syntax.Expression>> args, string[] names)
        {
            Container.AppendArguments(container, args, new h.ae.Container.AppendNamedArgument(@this, container, names));
        }

        /// <summary>
        /// True when the filter accepts the name of any identifier; an empty list returns false.
        /// </summary>
        internal static bool AnyNameMatches(Vallavan.Syntax.IdNameFilter searchExpression, FSharpList<Vallavan.Syntax.Identifier> list)
        {
            while (true)
            {
                if (list.TailOrNull is null)
                {
                    return false;
                }

                FSharpList<Vallavan.Syntax.Identifier> tail = list.TailOrNull;
                Vallavan.Syntax.Identifier identifier = list.HeadOrDefault;

                if (searchExpression.Accept(identifier.Name))
                {
                    return true;
                }

                list = tail;
            }
        }

        /// <summary>
        /// Same test as AnyNameMatches: true when any identifier name is accepted, false for an
        /// empty list.
        /// </summary>
        internal static bool AnyIdentifierMatches(Vallavan.Syntax.IdNameFilter searchExpression, FSharpList<Vallavan.Syntax.Identifier> list)
        {
            while (true)
            {
                if (list.TailOrNull is null)
                {
                    return false;
                }

                FSharpList<Vallavan.Syntax.Identifier> tail = list.TailOrNull;
                Vallavan.Syntax.Identifier identifier = list.HeadOrDefault;

                if (searchExpression.Accept(identifier.Name))
                {
                    return true;
                }

                list = tail;
            }
        }

        /// <summary>
        /// Text for the node's outline kind, or None when the node has no kind.
        /// </summary>
        internal static FSharpOption<string> OutlineNodeKindText(Vallavan.Prism.ViewModel.TopViewModel @this, Unit unitVar0)
        {
            Vallavan.Prism.ViewModel.TopViewModel top = @this;
            FSharpOption<Vallavan.Prism.ViewModel.OutlineNodeKind> matchValue = top.outlineNodeType;

            if (matchValue is null)
            {
                return null;
            }

            Vallavan.Prism.ViewModel.OutlineNodeKind kind = matchValue.Value;
            return FSharpOption<string>.Some(Vallavan.Prism.ViewModel.OutlineNodeKind.ToPrettyStringWithAttrs(kind, Vallavan.Prism.ViewModel.OutlineNodeAttrs.None,
                Operators.DefaultArg<bool>(FSharpOption<bool>.Some(true), false),
                Operators.DefaultArg<bool>(FSharpOption<bool>.Some(true), false)));
        }

        internal static FSharpFunc<T, Unit> CodeBlockExecute1<T>(Vallavan.Prism.ViewModel.CodeBlockViewModel codeBlock)
        {
            return new h.ae.Container.CopyCodeBlockText<T>(codeBlock);
        }

        /// <summary>
        /// Counts the leading characters accepted by the shared predicate; stops at the first one
        /// it rejects.
        /// </summary>
        internal static int LeadingWhitespaceLength(string s)
        {
            return SeqModule.Length<char>(SeqModule.TakeWhile<char>(h.ae.Container.IsSpace.Instance, s));
        }

        /// <summary>
        /// Drops the first n characters. When n is at least the length, the string is returned
        /// unchanged, not emptied, so a line shorter than the indent keeps its text.
        /// </summary>
        internal static string SkipChars(string s, int n)
        {
            if (n < s.Length)
            {
                return s.Substring(n);
            }
            else
            {
                return s;
            }
        }

        internal static FSharpFunc<T, Unit> CodeBlockExecute2<T>(Vallavan.Prism.ViewModel.CodeBlockViewModel codeBlock)
        {
            return new h.ae.Container.CodeBlockAction<T>(codeBlock);
        }

        /// <summary>
        /// Shows a qualified name as its text without quoting, or "{}" when there is none.
        /// </summary>
        internal static string QualifiedNameText(FSharpValueOption<Vallavan.Syntax.QualifiedName> qname)
        {
            string tempValueStr;

            if (qname.Tag != 1)
            {
                tempValueStr = "{}";
            }
            else
            {
                Vallavan.Syntax.QualifiedName content = qname.Item;

                tempValueStr = content.ToAlString((FSharpOption<char>)null);
            }

            return tempValueStr;
        }

        /// <summary>
        /// Returns the nearest DeclarationLinkableViewModel found from the node upward, or None
        /// when none is found.
        /// </summary>
        internal static FSharpOption<Vallavan.Prism.ViewModel.DeclarationLinkableViewModel> FindDeclaration(Vallavan.Prism.Mvvm.Interfaces.ITreeNode node)
        {
            while (true)
            {
                if (node is null)
                {
                    return null;
                }

                Vallavan.Prism.ViewModel.DeclarationLinkableViewModel declModel = node as Vallavan.Prism.ViewModel.DeclarationLinkableViewModel;

                if (declModel is object)
                {
                    return FSharpOption<Vallavan.Prism.ViewModel.DeclarationLinkableViewModel>.Some(declModel);
                }

                FSharpOption<Vallavan.Prism.ViewModel.DeclarationLinkableViewModel> parentDeclModel = Container.FindDeclaration(node.Parent);

                if (parentDeclModel is null)
                {
                    return null;
                }

                // The loop goes on from the declaration found higher up; it then matches at once
                // and returns it.
                node = parentDeclModel.Value;
            }
        }

        /// <summary>
        /// Maps each code line to its number with a shared function; the result is lazy and runs
        /// again each time it is enumerated.
        /// </summary>
        internal static IEnumerable<int> LineNumbers(IEnumerable<Vallavan.Prism.ViewModel.CodeLineViewModel> codelines)
        {
            return SeqModule.Map<Vallavan.Prism.ViewModel.CodeLineViewModel, int>(h.ae.Container.CodeLineStartIndex.Instance, codelines);
        }

        /// <summary>
        /// Copies the selected lines to the clipboard after recording telemetry. Any failure,
        /// including a busy clipboard, is shown to the user and logged, not thrown.
        /// </summary>
        internal static void CopySelectedCodeLines(Vallavan.Prism.ViewModel.CodeLineViewModel @this, Unit unitVar0)
        {
            try
            {
                Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(Vallavan.Services.FeatureTelemetry.TelemetryEventKind.CodelineCopyToClipboard,
                    FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(
                        Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).Context.Id),
                    null,
                    null
                    );

                // The two flags differ between the copy variants; this one passes false for both.
                System.Windows.Clipboard.SetText(@this.PrettySelectedCodeLinesText(false, false));
            }
            catch (Exception ex)
            {
                Exception ex2;

                // Non-Exception throws arrive wrapped; unwrap them so the logged object is the
                // real one.
                if (ex is System.Runtime.CompilerServices.RuntimeWrappedException)
                {
                    object wrappedException = (ex as System.Runtime.CompilerServices.RuntimeWrappedException).WrappedException;

                    ex2 = (Exception)wrappedException;
                }
                else
                {
                    ex2 = ex;
                }

                Exception exn = ex2;

                Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel notifications = Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).Context.Notifications;

                Vallavan.Prism.ViewModel.NotificationRequestBuilder messageBuilder = Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification;
                Vallavan.Prism.ViewModel.NotificationRequestBuilder titleBuilder = Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification;
                Vallavan.Prism.ViewModel.NotificationRequestBuilder errorBuilder = Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification;
                // Builder calls run from the inside out: error, then title "Error", then the
                // message text.
                Vallavan.Prism.ViewModel.NotificationRequest notifRequest = messageBuilder.message(
                    titleBuilder.title(errorBuilder.error(null),
                    "Error"), "Error trying to copy source code lines to clipboard.");

                Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.Notify(notifications, notifRequest);

                // The template has an {Error} placeholder but no values are passed, so the
                // exception itself carries the detail.
                Vallavan.Basis.LoggerErrorExtensions.LogError(@this.Logger, exn, "Error trying to copy source code lines to clipboard: {Error}",
                    Array.Empty<object>()
                    );
            }
        }

        /// <summary>
        /// Same as CopySelectedCodeLines except the second flag to PrettySelectedCodeLinesText is
        /// true.
        /// </summary>
        internal static void CopySelectedCodeLinesVariant(Vallavan.Prism.ViewModel.CodeLineViewModel @this, Unit unitVar0)
        {
            try
            {
                Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(Vallavan.Services.FeatureTelemetry.TelemetryEventKind.CodelineCopyToClipboard,
                    FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(
                        Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).Context.Id),
                    null,
                    null
                    );

                System.Windows.Clipboard.SetText(@this.PrettySelectedCodeLinesText(false, true));
            }
            catch (Exception ex)
            {
                Exception ex2;

                if (ex is System.Runtime.CompilerServices.RuntimeWrappedException)
                {
                    object wrappedException = (ex as System.Runtime.CompilerServices.RuntimeWrappedException).WrappedException;

                    ex2 = (Exception)wrappedException;
                }
                else
                {
                    ex2 = ex;
                }

                Exception exn = ex2;

                Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel notifications = Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).Context.Notifications;

                Vallavan.Prism.ViewModel.NotificationRequestBuilder messageBuilder = Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification;
                Vallavan.Prism.ViewModel.NotificationRequestBuilder titleBuilder = Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification;
                Vallavan.Prism.ViewModel.NotificationRequestBuilder errorBuilder = Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification;
                Vallavan.Prism.ViewModel.NotificationRequest notifRequest = messageBuilder.message(
                    titleBuilder.title(errorBuilder.error(null),
                    "Error"), "Error trying to copy source code lines to clipboard.");

                Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.Notify(notifications, notifRequest);

                Vallavan.Basis.LoggerErrorExtensions.LogError(@this.Logger, exn, "Error trying to copy source code lines to clipboard: {Error}",
                    Array.Empty<object>()
                    );
            }
        }

        /// <summary>
        /// Writes the selected lines, built the same way as the variant copy, to a temporary file
        /// and opens it. The same telemetry event as the clipboard copy is recorded.
        /// </summary>
        internal static void OpenSelectedCodeLinesAsTextFile(Vallavan.Prism.ViewModel.CodeLineViewModel @this, Unit unitVar0)
        {
            try
            {
                Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(Vallavan.Services.FeatureTelemetry.TelemetryEventKind.CodelineCopyToClipboard,
                    FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(
                        Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).Context.Id),
                    null,
                    null
                    );

                string newTxt = @this.PrettySelectedCodeLinesText(false, true);

                Microsoft.FSharp.Control.FSharpAsync<Unit> openFile = Vallavan.Basis.Shell.openTemporaryTextFileAsync(newTxt);

                // StartImmediate runs the async on the current thread until its first wait;
                // failures after that point are not caught by the catch below.
                Microsoft.FSharp.Control.FSharpAsync.StartImmediate(openFile, null);
            }
            catch (Exception ex)
            {
                Exception ex2;

                if (ex is System.Runtime.CompilerServices.RuntimeWrappedException)
                {
                    object wrappedException = (ex as System.Runtime.CompilerServices.RuntimeWrappedException).WrappedException;

                    ex2 = (Exception)wrappedException;
                }
                else
                {
                    ex2 = ex;
                }

                Exception exn = ex2;

                Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel notifications = Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.context.weakWorkspace).Context.Notifications;

                Vallavan.Prism.ViewModel.NotificationRequestBuilder messageBuilder = Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification;
                Vallavan.Prism.ViewModel.NotificationRequestBuilder titleBuilder = Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification;
                Vallavan.Prism.ViewModel.NotificationRequestBuilder errorBuilder = Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification;
                Vallavan.Prism.ViewModel.NotificationRequest notifRequest = messageBuilder.message(
                    titleBuilder.title(errorBuilder.error(null),
                    "Error"), "Error trying to copy source code lines to text file.");

                Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.Notify(notifications, notifRequest);

                Vallavan.Basis.LoggerErrorExtensions.LogError(@this.Logger, exn, "Error trying to copy source code lines to text file: {Error}",
                    Array.Empty<object>()
                    );
            }
        }

        internal static FSharpFunc<T, bool> TranslationFileCanExecute1<T>(Vallavan.Prism.ViewModel.ApplicableTranslationFileViewModel @this)
        {
            return new h.ae.Container.IsExternalTranslation<T> { @this = @this };
        }

        internal static FSharpFunc<T, Unit> TranslationFileExecute1<T>(Vallavan.Prism.ViewModel.ApplicableTranslationFileViewModel @this, Vallavan.Prism.IMemorySafeWorkspaceService workspace)
        {
            return new h.ae.Container.SelectSourceModule<T> { workspace = workspace, @this = @this };
        }

        internal static FSharpFunc<T, bool> TranslationFileCanExecute2<T>(Vallavan.Prism.ViewModel.ApplicableTranslationFileViewModel @this)
        {
            return new h.ae.Container.HasSourceModule<T> { @this = @this };
        }

        internal static FSharpFunc<T, Unit> TranslationFileExecute2<T>(Vallavan.Prism.ViewModel.ApplicableTranslationFileViewModel @this, Vallavan.Prism.IMemorySafeWorkspaceService workspace)
        {
            return new h.ae.Container.RevealSourceFile<T> { workspace = workspace, @this = @this };
        }

        /// <summary>
        /// Second half of the other equality test: entitlementSetDeletePermissionCount through pageCount must match. Only reached after
        /// MetricsEqualsOtherPart1 has matched assemblyReferenceCount through entitlementSetModifyPermissionCount.
        /// </summary>
        internal static bool MetricsEqualsOtherPart2(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics obj, Unit unitVar)
        {
            if (@this.entitlementSetDeletePermissionCount == obj.entitlementSetDeletePermissionCount)
            {
                if (@this.entitlementSetExecutePermissionCount == obj.entitlementSetExecutePermissionCount)
                {
                    if (@this.permissionSetCount == obj.permissionSetCount)
                    {
                        if (@this.permissionSetExtensionCount == obj.permissionSetExtensionCount)
                        {
                            if (@this.permissionSetExtensionObjectAccessCount == obj.permissionSetExtensionObjectAccessCount)
                            {
                                if (@this.permissionSetRequestPageCount == obj.permissionSetRequestPageCount)
                                {
                                    if (@this.moduleExtensionObjectCount == obj.moduleExtensionObjectCount)
                                    {
                                        if (@this.translationDefinitionCount == obj.translationDefinitionCount)
                                        {
                                            if (@this.tableCount == obj.tableCount)
                                            {
                                                return @this.pageCount == obj.pageCount;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// First half of the other equality test: assemblyReferenceCount through entitlementSetModifyPermissionCount must match before
        /// MetricsEqualsOtherPart2 checks entitlementSetDeletePermissionCount through pageCount. Unlike MetricsEqualsPart1 it includes
        /// assemblyReferenceCount, and neither reads unknownCount or alObjectCount.
        /// </summary>
        internal static bool MetricsEqualsOtherPart1(Vallavan.Prism.ViewModel.ObjectMetrics @this, Vallavan.Prism.ViewModel.ObjectMetrics obj, Unit unitVar)
        {
            if (@this.assemblyReferenceCount == obj.assemblyReferenceCount)
            {
                if (@this.compilationUnitCount == obj.compilationUnitCount)
                {
                    if (@this.packageModuleReferenceCount == obj.packageModuleReferenceCount)
                    {
                        if (@this.entitlementAssignmentCount == obj.entitlementAssignmentCount)
                        {
                            if (@this.entitlementSetRequestPageCount == obj.entitlementSetRequestPageCount)
                            {
                                if (@this.entitlementSetCount == obj.entitlementSetCount)
                                {
                                    if (@this.entitlementSetReadPermissionCount == obj.entitlementSetReadPermissionCount)
                                    {
                                        if (@this.entitlementSetInsertPermissionCount == obj.entitlementSetInsertPermissionCount)
                                        {
                                            if (@this.entitlementSetModifyPermissionCount == obj.entitlementSetModifyPermissionCount)
                                            {
                                                return Container.MetricsEqualsOtherPart2(@this, obj, null);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
    }
}
