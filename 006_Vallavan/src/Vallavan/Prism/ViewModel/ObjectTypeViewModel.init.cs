/*
 * Builds the shared per-kind instances in the type's static constructor, each carrying only its
 * objectType, and raises initStage to 20 as the last step. Because the stage is written only after
 * every field is assigned, a check that initStage has reached 20 means all twenty instances exist.
 */
namespace Vallavan.Prism.ViewModel {
  // The shared instances, one per object kind, in stage order (Table 1 .. Interface 20); the
  // getters and Lookup read them once initStage has reached their stage.
  public partial class ObjectTypeViewModel {
      /// <summary>
      /// The runtime runs this once, before the type's static members are first used or its first
      /// instance is made.
      /// </summary>
      static ObjectTypeViewModel() {
          table = new ObjectTypeViewModel { objectType = Syntax.ObjectType.Table };
          tableExtension = new ObjectTypeViewModel { objectType = Syntax.ObjectType.TableExtension };
          page = new ObjectTypeViewModel { objectType = Syntax.ObjectType.Page };
          pageExtension = new ObjectTypeViewModel { objectType = Syntax.ObjectType.PageExtension };
          report = new ObjectTypeViewModel { objectType = Syntax.ObjectType.Report };
          reportExtension = new ObjectTypeViewModel { objectType = Syntax.ObjectType.ReportExtension };
          codeunit = new ObjectTypeViewModel { objectType = Syntax.ObjectType.Codeunit };
          xmlPort = new ObjectTypeViewModel { objectType = Syntax.ObjectType.XmlPort };
          query = new ObjectTypeViewModel { objectType = Syntax.ObjectType.Query };
          controlAddIn = new ObjectTypeViewModel { objectType = Syntax.ObjectType.ControlAddIn };
          @enum = new ObjectTypeViewModel { objectType = Syntax.ObjectType.Enum };
          enumExtension = new ObjectTypeViewModel { objectType = Syntax.ObjectType.EnumExtension };
          pageCustomization = new ObjectTypeViewModel { objectType = Syntax.ObjectType.PageCustomization };
          profile = new ObjectTypeViewModel { objectType = Syntax.ObjectType.Profile };
          profileExtension = new ObjectTypeViewModel { objectType = Syntax.ObjectType.ProfileExtension };
          permissionSet = new ObjectTypeViewModel { objectType = Syntax.ObjectType.PermissionSet };
          permissionSetExtension = new ObjectTypeViewModel { objectType = Syntax.ObjectType.PermissionSetExtension };
          entitlement = new ObjectTypeViewModel { objectType = Syntax.ObjectType.Entitlement };
          dotNet = new ObjectTypeViewModel { objectType = Syntax.ObjectType.DotNet };
          // Interface comes last in the sequence, so its stage, 20, is the value written on the
          // next line.
          intrface = new ObjectTypeViewModel { objectType = Syntax.ObjectType.Interface };
          initStage = 20;
      }
  }
}
