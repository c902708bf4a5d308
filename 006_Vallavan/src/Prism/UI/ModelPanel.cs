namespace Prism.UI;

/// <summary>3D-model display - <c><![CDATA[<modelpanel model="x.glb" rotate="10" />]]></c>.</summary>
public class ModelPanel : Image
{
    /// <summary>The frame it last painted.</summary>
    public int PaintedFrame { get; internal set; } = -1;

    public ModelPanel() => ElementName = "modelpanel";
}
