/*
 * Maps page-syntax nodes (controls, control changes, actions and action changes) onto
 * OutlineNodeDescriptor values by choosing an outline node kind for each case. Controls and
 * actions switch on the union Tag. Changes test for Modify and Move by type and treat anything
 * else as Add. Move and Add descriptors also carry attributes built from the positioning in the
 * first tuple item, while the other cases carry only a kind. The module attributes let F# callers
 * use these functions without naming the class.
 */
using Microsoft.FSharp.Core;
using PageGroupKind = global::Vallavan.Syntax.PageGroupKind;
using static Vallavan.Prism.ViewModel.OutlineNodeKind;
namespace Vallavan.Prism;
[global::Microsoft.FSharp.Core.AutoOpenAttribute]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class OutlineNodeTypeExtensions
{
    public static ViewModel.OutlineNodeDescriptor OfPageControl(global::Vallavan.Syntax.ConcretePageControl a)
    {
        // Tag 0 and any tag outside 0–6 both give PageLabel, so an unlisted tag still yields a
        // descriptor instead of throwing.
        switch (a.Tag)
        {
            case 0:
            default:
                return new ViewModel.OutlineNodeDescriptor(PageLabel);
            case 1:
                return new ViewModel.OutlineNodeDescriptor(PageField);
            case 2:
                return new ViewModel.OutlineNodeDescriptor(PageChartPart);
            case 3:
                return new ViewModel.OutlineNodeDescriptor(PageSystemPart);
            case 4:
                return new ViewModel.OutlineNodeDescriptor(PagePart);
            case 5:
                return new ViewModel.OutlineNodeDescriptor(PageUserControl);
            case 6:
                {
                    // The cast relies on tag 6 being PageGroupControl, and its group kind picks
                    // the node kind through OfPageGroupKind.
                    var group = (global::Vallavan.Syntax.ConcretePageControl.PageGroupControl)a;
                    PageGroupKind kind = group.Kind;
                    return new ViewModel.OutlineNodeDescriptor(OfPageGroupKind(kind));
                }
        }
    }
    public static ViewModel.OutlineNodeDescriptor OfControlChange(global::Vallavan.Syntax.ConcreteControlChange a)
    {
        var change = a;
        if (change is global::Vallavan.Syntax.ConcreteControlChange.Modify _)
        {
            // | ConcreteControlChange.Modify _ -> OutlineNodeDescriptor(ModifyControl)
            return new ViewModel.OutlineNodeDescriptor(ModifyControl);
        }
        if (change is global::Vallavan.Syntax.ConcreteControlChange.Move move)
        {
            // Item1 of the Move payload tuple is the positioning; the rest of the tuple plays no
            // part in the outline.
            var moveTuple = move.Item;
            var movePositioning = moveTuple.Item1;
            return new ViewModel.OutlineNodeDescriptor(MoveControls, ViewModel.OutlineNodeAttrsModule.OfPositioning(movePositioning));
        }
        // Any change that is neither Modify nor Move is cast to Add, and another case would throw
        // InvalidCastException.
        var add = (global::Vallavan.Syntax.ConcreteControlChange.Add)a;
        var tuple = add.Item;
        var positioning = tuple.Item1;
        return new ViewModel.OutlineNodeDescriptor(AddControls, ViewModel.OutlineNodeAttrsModule.OfPositioning(positioning));
    }
    public static ViewModel.OutlineNodeDescriptor OfPageAction(global::Vallavan.Syntax.ConcretePageAction a)
    {
        // This uses the same fallback as OfPageControl: tag 0 and any unlisted tag become
        // PageAction.
        switch (a.Tag)
        {
            case 0:
            default:
                return new ViewModel.OutlineNodeDescriptor(PageAction);
            case 1:
                return new ViewModel.OutlineNodeDescriptor(PageActionSeparator);
            case 2:
                return new ViewModel.OutlineNodeDescriptor(PageActionGroup);
            case 3:
                return new ViewModel.OutlineNodeDescriptor(PageActionRef);
            case 4:
                return new ViewModel.OutlineNodeDescriptor(PageCustomAction);
            case 5:
                return new ViewModel.OutlineNodeDescriptor(PageSystemAction);
            case 6:
                return new ViewModel.OutlineNodeDescriptor(PageFileUploadAction);
        }
    }
    public static ViewModel.OutlineNodeDescriptor OfActionChange(global::Vallavan.Syntax.ConcreteActionChange a)
    {
        var change = a;
        if (change is global::Vallavan.Syntax.ConcreteActionChange.Modify _)
        {
            // | ConcreteActionChange.Modify _ -> OutlineNodeDescriptor(ModifyAction)
            return new ViewModel.OutlineNodeDescriptor(ModifyAction);
        }
        if (change is global::Vallavan.Syntax.ConcreteActionChange.Move move)
        {
            var moveTuple = move.Item;
            var movePositioning = moveTuple.Item1;
            return new ViewModel.OutlineNodeDescriptor(MoveActions, ViewModel.OutlineNodeAttrsModule.OfPositioning(movePositioning));
        }
        // As in OfControlChange, anything other than Modify or Move is cast to Add, and Item1 of
        // its tuple supplies the positioning attributes.
        var add = (global::Vallavan.Syntax.ConcreteActionChange.Add)a;
        var tuple = add.Item;
        var positioning = tuple.Item1;
        return new ViewModel.OutlineNodeDescriptor(AddActions, ViewModel.OutlineNodeAttrsModule.OfPositioning(positioning));
    }
}
