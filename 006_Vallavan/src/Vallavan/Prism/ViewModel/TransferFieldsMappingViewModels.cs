/*
 * Models the rows of a transfer-fields mapping. Each TransferFieldMapping pairs a source and a
 * target field under one field number and may carry a type-analysis CheckResult. An empty name
 * marks a missing side. The derived flags IsMapped, IsDisqualified, IsAssignable, IsTypeMatch and
 * the flow-field and obsolete-removed tests feed Satisfies, which decides whether a row passes a
 * filter, and they also feed AssignmentMessage and MappingBrush for display. TransferFieldEntry is
 * an immutable record of one field's index, name, type text, optional type definition, class flags
 * and identifier.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Syntax;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Vallavan.Prism.ViewModel
{
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class TransferFieldMapping
    {
        /// <summary>
        /// In this class these per-side flags serve only as selector inputs in Satisfies; the
        /// FlowFieldClass and ObsoleteRemoved filters decide eligibility from the flags inside
        /// check, not from these fields.
        /// </summary>
        internal bool targetIsObsoleteRemoved;

        internal bool targetIsFlowField;

        internal string targetFieldType;

        internal string targetFieldName;

        internal bool sourceIsObsoleteRemoved;

        internal bool sourceIsFlowField;

        internal string sourceFieldType;

        internal string sourceFieldName;

        /// <summary>
        /// Commands handed to the view for navigating to each side's field; the getters return them
        /// as stored.
        /// </summary>
        internal ICommand navigateTargetCommand;

        internal ICommand navigateSourceCommand;

        /// <summary>
        /// Field number identifying the row; in this class it is only read back through FieldNo.
        /// </summary>
        internal int fieldNo;

        /// <summary>
        /// Null (None) when no analysis result is attached; then every check-derived flag reads
        /// false and AssignmentMessage falls back to naming the missing field.
        /// </summary>
        internal FSharpOption<TransferFieldsTypeAnalysis.CheckResult> check;

        public int FieldNo
        {
            get
            {
                return this.fieldNo;
            }
        }

        public string SourceFieldName
        {
            get
            {
                return this.sourceFieldName;
            }
        }

        public string SourceFieldType
        {
            get
            {
                return this.sourceFieldType;
            }
        }

        public string TargetFieldName
        {
            get
            {
                return this.targetFieldName;
            }
        }

        public string TargetFieldType
        {
            get
            {
                return this.targetFieldType;
            }
        }

        public ICommand NavigateSourceCommand
        {
            get
            {
                return this.navigateSourceCommand;
            }
        }

        public ICommand NavigateTargetCommand
        {
            get
            {
                return this.navigateTargetCommand;
            }
        }

        public bool IsMapped
        {
            get
            {
                // Both names must be non-empty; a null name differs from the empty string and so
                // counts as present. Example: source Amount with an empty target gives false.
                if (this.SourceFieldName != "")
                {
                    return this.TargetFieldName != "";
                }
                return false;
            }
        }

        public bool IsDisqualified
        {
            get
            {
                FSharpOption<TransferFieldsTypeAnalysis.CheckResult> check = this.check;
                if (check == null)
                {
                    return false;
                }
                FSharpOption<TransferFieldsTypeAnalysis.CheckResult> checkResult = check;
                // With no check a row is never disqualified, so the Mapped filter passes a mapped
                // row that has no analysis result, and so does TypeMismatch, since IsTypeMatch is
                // then false.
                return checkResult.Value.IsDisqualified;
            }
        }

        public bool IsAssignable
        {
            get
            {
                FSharpOption<TransferFieldsTypeAnalysis.CheckResult> check = this.check;
                if (check == null)
                {
                    return false;
                }
                FSharpOption<TransferFieldsTypeAnalysis.CheckResult> checkResult = check;
                // Assignability comes straight from the analysis; without a check it is false,
                // which keeps MappingBrush from showing success.
                return checkResult.Value.IsAssignable;
            }
        }

        public bool IsTypeMatch
        {
            get
            {
                FSharpOption<TransferFieldsTypeAnalysis.CheckResult> check = this.check;
                if (check == null)
                {
                    return false;
                }
                FSharpOption<TransferFieldsTypeAnalysis.CheckResult> checkResult = check;
                // True only when the type check result is the Ok case.
                return checkResult.Value.TypeCheck.IsOk;
            }
        }

        public bool HasFlowFieldClass
        {
            get
            {
                FSharpOption<TransferFieldsTypeAnalysis.CheckResult> check = this.check;
                if (check == null)
                {
                    return false;
                }
                FSharpOption<TransferFieldsTypeAnalysis.CheckResult> checkResult = check;
                TransferFieldsTypeAnalysis.CheckResult value = checkResult.Value;
                // True when either side is a flow field; the source is tested first and
                // short-circuits.
                bool flag = value.Source.IsFlowField;
                if (!flag)
                {
                    return value.Target.IsFlowField;
                }
                return true;
            }
        }

        public bool HasObsoleteRemoved
        {
            get
            {
                FSharpOption<TransferFieldsTypeAnalysis.CheckResult> check = this.check;
                if (check == null)
                {
                    return false;
                }
                FSharpOption<TransferFieldsTypeAnalysis.CheckResult> checkResult = check;
                TransferFieldsTypeAnalysis.CheckResult value = checkResult.Value;
                // Same either-side test as HasFlowFieldClass, applied to the obsolete-removed
                // state.
                bool sourceObsoleteRemoved = value.Source.IsObsoleteRemoved;
                if (!sourceObsoleteRemoved)
                {
                    return value.Target.IsObsoleteRemoved;
                }
                return true;
            }
        }

        /// <summary>
        /// Decides whether this row passes the chosen filter, with selector narrowing the
        /// side-specific filters through selectorMatches. A mapped row lands in exactly one of
        /// TypeMatch, TypeMismatch and Disqualified, because the first two exclude disqualified
        /// rows.
        /// </summary>
        public bool Satisfies(FieldMappingFilter filter, FieldSelector selector)
        {
            TransferFieldMapping mapping = this;
            switch (filter)
            {
                case FieldMappingFilter.All:
                    return true;
                case FieldMappingFilter.Mapped:
                    if (mapping.IsMapped)
                    {
                        return !mapping.IsDisqualified;
                    }
                    return false;
                case FieldMappingFilter.TypeMatch:
                    if (mapping.IsMapped && !mapping.IsDisqualified)
                    {
                        return mapping.IsTypeMatch;
                    }
                    return false;
                case FieldMappingFilter.TypeMismatch:
                    if (mapping.IsMapped && !mapping.IsDisqualified)
                    {
                        return !mapping.IsTypeMatch;
                    }
                    return false;
                case FieldMappingFilter.Disqualified:
                    if (mapping.IsMapped)
                    {
                        return mapping.IsDisqualified;
                    }
                    return false;
                case FieldMappingFilter.FlowFieldClass:
                    // Example: a mapped, disqualified row whose check marks the source as a flow
                    // field reaches selectorMatches with this row's own sourceIsFlowField and
                    // targetIsFlowField, so the selector sees these fields rather than the flags
                    // in check.
                    if (mapping.IsMapped && mapping.IsDisqualified && mapping.HasFlowFieldClass)
                    {
                        return TransferFields.selectorMatches(selector, this.sourceIsFlowField, this.targetIsFlowField);
                    }
                    return false;
                case FieldMappingFilter.ObsoleteRemoved:
                    if (mapping.IsMapped && mapping.IsDisqualified && mapping.HasObsoleteRemoved)
                    {
                        return TransferFields.selectorMatches(selector, this.sourceIsObsoleteRemoved, this.targetIsObsoleteRemoved);
                    }
                    return false;
                case FieldMappingFilter.Unmapped:
                    if (!mapping.IsMapped)
                    {
                        // For unmapped rows the selector gets which sides are present; e.g. source
                        // X with an empty target passes (true, false).
                        return TransferFields.selectorMatches(selector, this.SourceFieldName != "", this.TargetFieldName != "");
                    }
                    return false;
                // Unrecognised filter values let every row through, the same as All.
                default:
                    return true;
            }
        }

        public string AssignmentMessage
        {
            get
            {
                // With a check, any flow-field or obsolete-removed flag on either side selects the
                // disqualification messages, and otherwise the type-check message is used; this
                // gate reads the flags directly rather than IsDisqualified.
                FSharpOption<TransferFieldsTypeAnalysis.CheckResult> check = this.check;
                if (check != null)
                {
                    FSharpOption<TransferFieldsTypeAnalysis.CheckResult> source = check;
                    TransferFieldsTypeAnalysis.CheckResult checkResult = source.Value;
                    TransferFieldsTypeAnalysis.FieldFlags flags = checkResult.Source;
                    bool flag;
                    if (!flags.IsFlowField)
                    {
                        flag = flags.IsObsoleteRemoved;
                    }
                    else
                    {
                        flag = true;
                    }
                    bool flag2;
                    if (flag)
                    {
                        flag2 = true;
                    }
                    else
                    {
                        flags = checkResult.Target;
                        if (!flags.IsFlowField)
                        {
                            flag2 = flags.IsObsoleteRemoved;
                        }
                        else
                        {
                            flag2 = true;
                        }
                    }
                    // flag2 is true when either side has either flag; the target is inspected only
                    // when the source has neither.
                    if (flag2)
                    {
                        checkResult = source.Value;
                        IEnumerable<string> messages = new TransferFields.DisqualificationMessages(checkResult, 0, null);
                        // The disqualification messages are joined one per line with the platform
                        // newline.
                        return StringModule.Concat(global::System.Environment.NewLine, messages);
                    }
                    checkResult = source.Value;
                    TransferFieldsTypeAnalysis.TypeCheckResult typeCheck = checkResult.TypeCheck;
                    return TransferFieldsTypeAnalysis.typeMessage(typeCheck);
                }
                // Without a check the text only names a missing side. An empty source name wins,
                // so a row with both names empty reports the source. Any row with a non-empty
                // source name reports the target, even one whose target is set.
                if (this.SourceFieldName == "")
                {
                    return "Source field is not defined";
                }
                return "Target field is not defined";
            }
        }

        public global::System.Windows.Media.SolidColorBrush MappingBrush
        {
            get
            {
                TransferFieldMapping viewModel = this;
                // Order matters: unmapped rows are greyed first, and IsAssignable is tested before
                // IsDisqualified, so a row flagged both ways shows the success brush. A mapped row
                // with no check is neither and gets the caution brush.
                if (!viewModel.IsMapped)
                {
                    return SkinResources.lookupAs<global::System.Windows.Media.SolidColorBrush>("TextFillColorDisabledBrush");
                }
                if (viewModel.IsAssignable)
                {
                    return SkinResources.lookupAs<global::System.Windows.Media.SolidColorBrush>("SystemFillColorSuccessBrush");
                }
                if (viewModel.IsDisqualified)
                {
                    return SkinResources.lookupAs<global::System.Windows.Media.SolidColorBrush>("TextFillColorTertiaryBrush");
                }
                return SkinResources.lookupAs<global::System.Windows.Media.SolidColorBrush>("SystemFillColorCautionBrush");
            }
        }
    }

    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType | global::Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation)]
    internal struct TransferFieldEntry
    {
        /// <summary>
        /// The constructor sets every field, and the properties below only read them.
        /// </summary>
        internal int fieldIndex;

        internal string fieldName;

        internal string fieldTypeStr;

        /// <summary>
        /// Optional; null (None) when no type definition accompanies the field.
        /// </summary>
        internal FSharpOption<TypeDefinition> fieldTypeDef;

        internal bool fieldIsFlowField;

        internal bool fieldIsObsoleteRemoved;

        internal Identifier fieldIdentifier;

        internal TransferFieldEntry(int fieldIndex, string fieldName, string fieldTypeStr, FSharpOption<TypeDefinition> fieldTypeDef, bool fieldIsFlowField, bool fieldIsObsoleteRemoved, Identifier fieldIdentifier)
        {
            this.fieldIndex = fieldIndex;
            this.fieldName = fieldName;
            this.fieldTypeStr = fieldTypeStr;
            this.fieldTypeDef = fieldTypeDef;
            this.fieldIsFlowField = fieldIsFlowField;
            this.fieldIsObsoleteRemoved = fieldIsObsoleteRemoved;
            this.fieldIdentifier = fieldIdentifier;
        }

        internal int FieldIndex
        {
            get
            {
                return this.fieldIndex;
            }
        }

        internal string FieldName
        {
            get
            {
                return this.fieldName;
            }
        }

        internal string FieldTypeStr
        {
            get
            {
                return this.fieldTypeStr;
            }
        }

        internal FSharpOption<TypeDefinition> FieldTypeDef
        {
            get
            {
                return this.fieldTypeDef;
            }
        }

        internal bool FieldIsFlowField
        {
            get
            {
                return this.fieldIsFlowField;
            }
        }

        internal bool FieldIsObsoleteRemoved
        {
            get
            {
                return this.fieldIsObsoleteRemoved;
            }
        }

        internal Identifier FieldIdentifier
        {
            get
            {
                return this.fieldIdentifier;
            }
        }

        public override string ToString()
        {
            // Uses F# structured formatting with the %+A specifier, applied to the whole struct.
            PrintfFormat<FSharpFunc<TransferFieldEntry, string>, Unit, string, string> format = new PrintfFormat<FSharpFunc<TransferFieldEntry, string>, Unit, string, string, TransferFieldEntry>("%+A");
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TransferFieldEntry, string>>(format).Invoke(this);
        }
    }
}
