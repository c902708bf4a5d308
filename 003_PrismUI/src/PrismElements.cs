/*
 * Maps tag names to element types by registering each type with PanelFactory, and only on the
 * first call to Register; every later call returns at once without registering again.
 */
namespace Prism.UI;

/// <summary>
/// Registers the built-in element types with PanelFactory under their tag names.
/// </summary>
public static class PrismElements
{
    private static bool s_registered;

    public static void Register()
    {
        if (s_registered) return;
        s_registered = true;

        PanelFactory.Register<PrismLabel>("label");
        // Two tags map to PrismLabel here, so "label" and "text" both give the same element type.
        PanelFactory.Register<PrismLabel>("text");
        PanelFactory.Register<PrismButton>("button");
        PanelFactory.Register<ScrollPanel>("scrollpanel");
        PanelFactory.Register<Checkbox>("checkbox");
        PanelFactory.Register<Slider>("slider");
        PanelFactory.Register<Popover>("popover");
        PanelFactory.Register<Menu>("menu");
        PanelFactory.Register<MenuOption>("menuoption");
        PanelFactory.Register<Select>("select");
        PanelFactory.Register<VirtualList>("virtuallist");
        PanelFactory.Register<Window>("window");
        PanelFactory.Register<Movie>("movie");
    }
}
