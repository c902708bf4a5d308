/*
 * Attaches counts to object types for display. ObjectTypeCountViewModel holds a count for one
 * object type and exposes whether it is positive, plus a singular or plural label that depends on
 * it. It raises change notifications only for the properties a new count can affect.
 * ObjectTypeRowCountViewModel groups a base count with optional extension and customization counts
 * and adds them up in Total, which is announced only when TotalChanged is called.
 */
using System;
using System.ComponentModel;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class ObjectTypeCountViewModel : ObjectTypeViewModel
    {
        /// <summary>
        /// A separate field from the inherited objectType: Name switches on this one, while Type
        /// and the Is properties of the base class read the inherited one.
        /// </summary>
        internal Syntax.ObjectType objectType;
        /// <summary>
        /// Any int is accepted; HasCount treats zero and negative values alike.
        /// </summary>
        internal int count;

        /// <summary>
        /// Setting the count raises Count, raises HasCount only when it moves to or from zero, and
        /// raises Name only when it moves to or from 1, because only then can those values change.
        /// </summary>
        public int Count
        {
            get
            {
                return this.count;
            }

            set
            {
                var oldCount = count;
                // oldCount is read before this call because count is passed by ref; the follow-up
                // events fire only when SetAndThen returns true.
                if (this.SetAndThen(ref count, value, "Count"))
                {
                    // Name changes only between 1 and any other value, for example 1 to 2 or 0 to 1.
                    if (oldCount == 0 || value == 0)
                    {
                        // HasCount is count > 0, so it can flip only when zero is at one end of
                        // the move: 0 to 3 raises it, 3 to 5 does not.
                        propertyChanged.Trigger(this, new PropertyChangedEventArgs("HasCount"));
                    }

                    if (oldCount == 1 || value == 1)
                    {
                        propertyChanged.Trigger(this, new PropertyChangedEventArgs("Name"));
                    }
                }
            }
        }

        public bool HasCount => count > 0;

        public String Name
        {
            get
            {
                // The singular form is chosen only at exactly 1, and 0 and 2 both give the plural;
                // for example, Query gives "Query" at 1 and "Queries" otherwise.
                if (count == 1)
                {
                    switch (objectType)
                    {
                        case Syntax.ObjectType.Table:
                            return "Table";
                        case Syntax.ObjectType.TableExtension:
                            return "TableExtension";
                        case Syntax.ObjectType.Page:
                            return "Page";
                        case Syntax.ObjectType.PageExtension:
                            return "PageExtension";
                        case Syntax.ObjectType.Report:
                            return "Report";
                        case Syntax.ObjectType.ReportExtension:
                            return "ReportExtension";
                        case Syntax.ObjectType.Codeunit:
                            return "Codeunit";
                        case Syntax.ObjectType.XmlPort:
                            return "XmlPort";
                        case Syntax.ObjectType.Query:
                            return "Query";
                        case Syntax.ObjectType.ControlAddIn:
                            return "ControlAddIn";
                        case Syntax.ObjectType.Enum:
                            return "Enum";
                        case Syntax.ObjectType.EnumExtension:
                            return "EnumExtension";
                        case Syntax.ObjectType.PageCustomization:
                            return "PageCustomization";
                        case Syntax.ObjectType.Profile:
                            return "Profile";
                        case Syntax.ObjectType.ProfileExtension:
                            return "ProfileExtension";
                        case Syntax.ObjectType.DotNet:
                            return "DotNet";
                        case Syntax.ObjectType.Interface:
                            return "Interface";
                        case Syntax.ObjectType.PermissionSet:
                            return "PermissionSet";
                        case Syntax.ObjectType.PermissionSetExtension:
                            return "PermissionSetExtension";
                        case Syntax.ObjectType.Entitlement:
                            return "Entitlement";
                        default:
                            // Values outside the twenty listed members throw
                            // MatchFailureException; the plural switch below does the same.
                            throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.ObjectType.fs", 115, 18);
                    }
                }

                switch (objectType)
                {
                    case Syntax.ObjectType.Table:
                        return "Tables";
                    case Syntax.ObjectType.TableExtension:
                        return "TableExtensions";
                    case Syntax.ObjectType.Page:
                        return "Pages";
                    case Syntax.ObjectType.PageExtension:
                        return "PageExtensions";
                    case Syntax.ObjectType.Report:
                        return "Reports";
                    case Syntax.ObjectType.ReportExtension:
                        return "ReportExtensions";
                    case Syntax.ObjectType.Codeunit:
                        return "Codeunits";
                    case Syntax.ObjectType.XmlPort:
                        return "XmlPorts";
                    case Syntax.ObjectType.Query:
                        return "Queries";
                    case Syntax.ObjectType.ControlAddIn:
                        return "ControlAddIns";
                    case Syntax.ObjectType.Enum:
                        return "Enums";
                    case Syntax.ObjectType.EnumExtension:
                        return "EnumExtensions";
                    case Syntax.ObjectType.PageCustomization:
                        return "PageCustomizations";
                    case Syntax.ObjectType.Profile:
                        return "Profiles";
                    case Syntax.ObjectType.ProfileExtension:
                        return "ProfileExtensions";
                    case Syntax.ObjectType.DotNet:
                        // DotNet keeps the same text in both forms.
                        return "DotNet";
                    case Syntax.ObjectType.Interface:
                        return "Interfaces";
                    case Syntax.ObjectType.PermissionSet:
                        return "PermissionSets";
                    case Syntax.ObjectType.PermissionSetExtension:
                        return "PermissionSetExtensions";
                    case Syntax.ObjectType.Entitlement:
                        return "Entitlements";
                    default:
                        throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.ObjectType.fs", 137, 18);
                }
            }
        }
    }

    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class ObjectTypeRowCountViewModel : ViewModel
    {
        /// <summary>
        /// Must be non-null before Total is read, because Total adds its count without a null
        /// check; extension and customization may be null.
        /// </summary>
        internal ObjectTypeCountViewModel baseType;
        internal ObjectTypeCountViewModel extension;
        internal ObjectTypeCountViewModel customization;

        /// <summary>
        /// Write-only; raises Extension but not Total, so callers follow a change here with
        /// TotalChanged.
        /// </summary>
        public ObjectTypeCountViewModel Extension
        {
            set
            {
                var _this = this;
                _this.Set(ref extension, value, "Extension");
            }
        }

        /// <summary>
        /// Write-only; raises Customization but not Total, like Extension.
        /// </summary>
        public ObjectTypeCountViewModel Customization
        {
            set
            {
                var _this = this;
                _this.Set(ref customization, value, "Customization");
            }
        }

        public int Total
        {
            get
            {
                // Example: base 3, extension 2 and customization null give 5; a null extension or
                // customization adds nothing.
                var num = baseType.count;
                var _extension = extension;
                if (_extension == null)
                {
                }
                else
                {
                    num = num + _extension.count;
                }

                var _customization = customization;
                if (_customization == null)
                {
                }
                else
                {
                    num = num + _customization.count;
                }

                return num;
            }
        }

        /// <summary>
        /// Call after any part's Count changes or after Extension or Customization is set, since no
        /// other member of this class raises Total.
        /// </summary>
        public void TotalChanged()
        {
            propertyChanged.Trigger(this, new PropertyChangedEventArgs("Total"));
        }
    }
}
