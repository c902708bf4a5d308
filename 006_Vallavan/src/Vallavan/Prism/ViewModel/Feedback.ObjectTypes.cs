/*
 * Wraps a Syntax.ObjectType in a view model and keeps one shared instance for each object type in
 * static fields. Each static getter checks initStage before returning its field, so a read made
 * before static setup has reached that instance fails instead of handing back null. Lookup maps an
 * ObjectType value to its shared instance through those checked getters. The instance properties
 * answer questions about the kind of type by delegating to Syntax.ObjectTypeExtensions or by
 * comparing with PageCustomization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using InternalPrintfImplementation = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.Unit,System.IO.TextWriter,Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>;
using InternalPrintfImplementation_string = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.Unit,System.IO.TextWriter,Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit,string>;
using InternalPrintfString = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>,Microsoft.FSharp.Core.Unit,string,string,string>;
using Microsoft.FSharp.Reflection;

namespace Vallavan.Prism.ViewModel {
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class ObjectTypeViewModel : ViewModel {
      /// <summary>
      /// The wrapped type; Type, ObjectType and Value all return it unchanged.
      /// </summary>
      internal Syntax.ObjectType objectType;
      /// <summary>
      /// Shared instances, one per object type, meant to be read through the getters below, which
      /// check initStage first.
      /// </summary>
      internal static ObjectTypeViewModel table;
      internal static ObjectTypeViewModel tableExtension;
      internal static ObjectTypeViewModel page;
      internal static ObjectTypeViewModel pageExtension;
      internal static ObjectTypeViewModel report;
      internal static ObjectTypeViewModel reportExtension;
      internal static ObjectTypeViewModel codeunit;
      internal static ObjectTypeViewModel xmlPort;
      internal static ObjectTypeViewModel query;
      internal static ObjectTypeViewModel controlAddIn;
      internal static ObjectTypeViewModel @enum;
      internal static ObjectTypeViewModel enumExtension;
      internal static ObjectTypeViewModel pageCustomization;
      internal static ObjectTypeViewModel profile;
      internal static ObjectTypeViewModel profileExtension;
      internal static ObjectTypeViewModel permissionSet;
      internal static ObjectTypeViewModel permissionSetExtension;
      internal static ObjectTypeViewModel entitlement;
      internal static ObjectTypeViewModel dotNet;
      internal static ObjectTypeViewModel intrface;
      /// <summary>
      /// How far static setup has gone: the Table getter needs at least 1, TableExtension 2, and so
      /// on in the order of the fields above, up to Interface at 20.
      /// </summary>
      internal static int initStage;

      public Syntax.ObjectType Type {
          get {
              return objectType;
          }
      }

      /// <summary>
      /// IsBase is never true together with IsExtension or IsCustomization, because both of those
      /// cases return false here.
      /// </summary>
      public bool IsBase {
          get {
              Syntax.ObjectType type = objectType;
              if (Syntax.ObjectTypeExtensions.IsExtension(type))
                return false;
              return type != Syntax.ObjectType.PageCustomization;
          }
      }

      public bool IsExtensible {
          get {
              return Syntax.ObjectTypeExtensions.IsExtensible(objectType);
          }
      }

      public bool IsExtension {
          get {
              return Syntax.ObjectTypeExtensions.IsExtension(objectType);
          }
      }

      public bool IsCustomization {
          get {
              return objectType == Syntax.ObjectType.PageCustomization;
          }
      }

      public Syntax.ObjectType ObjectType {
          get {
              return objectType;
          }
      }

      /// <summary>The object type, under the name the object index's tree nodes read it by.</summary>
      public Syntax.ObjectType Value {
          get {
              return objectType;
          }
      }

      public string GroupName {
          get {
              return Syntax.ObjectTypeExtensions.GroupName(objectType);
          }
      }

      /// <summary>
      /// Reads through the checked getters rather than the fields, so Lookup also fails before
      /// static setup reaches the requested type; for example, Lookup(Interface) needs initStage of
      /// at least 20.
      /// </summary>
      public static ObjectTypeViewModel Lookup(Syntax.ObjectType objectType) {
          switch (objectType) {
            case Syntax.ObjectType.Table:
                return Table;
            case Syntax.ObjectType.TableExtension:
                return TableExtension;
            case Syntax.ObjectType.Page:
                return Page;
            case Syntax.ObjectType.PageExtension:
                return PageExtension;
            case Syntax.ObjectType.Report:
                return Report;
            case Syntax.ObjectType.ReportExtension:
                return ReportExtension;
            case Syntax.ObjectType.Codeunit:
                return Codeunit;
            case Syntax.ObjectType.XmlPort:
                return XmlPort;
            case Syntax.ObjectType.Query:
                return Query;
            case Syntax.ObjectType.ControlAddIn:
                return ControlAddIn;
            case Syntax.ObjectType.Enum:
                return Enum;
            case Syntax.ObjectType.EnumExtension:
                return EnumExtension;
            case Syntax.ObjectType.PageCustomization:
                return PageCustomization;
            case Syntax.ObjectType.Profile:
                return Profile;
            case Syntax.ObjectType.ProfileExtension:
                return ProfileExtension;
            case Syntax.ObjectType.DotNet:
                return DotNet;
            case Syntax.ObjectType.Interface:
                return Interface;
            case Syntax.ObjectType.PermissionSet:
                return PermissionSet;
            case Syntax.ObjectType.PermissionSetExtension:
                return PermissionSetExtension;
            case Syntax.ObjectType.Entitlement:
                return Entitlement;
            default:
                // Any value outside the twenty named members, such as an integer cast to
                // ObjectType, throws.
                throw new Exception("Unexpected discriminator");
          }
      }

      /// <summary>
      /// FailStaticInit raises an error while initStage is still below 1, so a read during static
      /// setup cannot see an unset table.
      /// </summary>
      public static ObjectTypeViewModel Table {
          get {
              if (initStage < 1)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return table;
          }
      }

      public static ObjectTypeViewModel TableExtension {
          get {
              if (initStage < 2)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return tableExtension;
          }
      }

      public static ObjectTypeViewModel Page {
          get {
              if (initStage < 3)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return page;
          }
      }

      public static ObjectTypeViewModel PageExtension {
          get {
              if (initStage < 4)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return pageExtension;
          }
      }

      public static ObjectTypeViewModel Report {
          get {
              if (initStage < 5)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return report;
          }
      }

      public static ObjectTypeViewModel ReportExtension {
          get {
              if (initStage < 6)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return reportExtension;
          }
      }

      public static ObjectTypeViewModel Codeunit {
          get {
              if (initStage < 7)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return codeunit;
          }
      }

      public static ObjectTypeViewModel XmlPort {
          get {
              if (initStage < 8)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return xmlPort;
          }
      }

      public static ObjectTypeViewModel Query {
          get {
              if (initStage < 9)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return query;
          }
      }

      public static ObjectTypeViewModel ControlAddIn {
          get {
              if (initStage < 10)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return controlAddIn;
          }
      }

      public static ObjectTypeViewModel Enum {
          get {
              if (initStage < 11)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return @enum;
          }
      }

      public static ObjectTypeViewModel EnumExtension {
          get {
              if (initStage < 12)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return enumExtension;
          }
      }

      public static ObjectTypeViewModel PageCustomization {
          get {
              if (initStage < 13)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return pageCustomization;
          }
      }

      public static ObjectTypeViewModel Profile {
          get {
              if (initStage < 14)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return profile;
          }
      }

      public static ObjectTypeViewModel ProfileExtension {
          get {
              if (initStage < 15)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return profileExtension;
          }
      }

      public static ObjectTypeViewModel PermissionSet {
          get {
              if (initStage < 16)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return permissionSet;
          }
      }

      public static ObjectTypeViewModel PermissionSetExtension {
          get {
              if (initStage < 17)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return permissionSetExtension;
          }
      }

      public static ObjectTypeViewModel Entitlement {
          get {
              if (initStage < 18)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return entitlement;
          }
      }

      public static ObjectTypeViewModel DotNet {
          get {
              if (initStage < 19)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return dotNet;
          }
      }

      /// <summary>
      /// The last stage, 20: during partial setup this getter can fail even though earlier getters
      /// already succeed.
      /// </summary>
      public static ObjectTypeViewModel Interface {
          get {
              if (initStage < 20)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
              return intrface;
          }
      }
  }
}
