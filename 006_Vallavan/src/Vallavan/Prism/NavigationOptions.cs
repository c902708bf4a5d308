namespace Vallavan.Prism;

using Microsoft.FSharp.Core;
using Semantics;

/// <summary>
/// Specifies how navigation behaves.
/// </summary>
[NoComparison]
[NoEquality]
public sealed class NavigationBehaviorOptions
(
   FSharpValueOption<bool> showInBaseObject,
   ReloadPolicy reloadPolicy,
   bool ensureObjectPageShown,
   NavigationErrorPolicy errorPolicy
)
{
   public FSharpValueOption<bool> ShowInBaseObject => showInBaseObject;
   public ReloadPolicy ReloadPolicy => reloadPolicy;
   public bool EnsureObjectPageShown => ensureObjectPageShown;
   public NavigationErrorPolicy ErrorPolicy => errorPolicy;

   /// <summary>
   /// Whether <see cref="ShowInBaseObject"/> is set to true.
   /// </summary>
   public bool IsShowInBaseObject => ShowInBaseObject.IsValueSome && ShowInBaseObject.Item;

   /// <summary>
   /// The default navigation behavior options.
   /// </summary>
   public static NavigationBehaviorOptions Default =>
      new(FSharpValueOption<bool>.ValueNone, ReloadPolicy.Load, true, NavigationErrorPolicy.Dialog);
}

/// <summary>
/// Specifies how navigation happens.
/// </summary>
[NoComparison]
[NoEquality]
public sealed class NavigationOptions
(
   Vallavan.Semantics.Link target,
   FSharpOption<Vallavan.Semantics.Link> source,
   FSharpOption<NavigationBehaviorOptions> behavior
)
{
   public Vallavan.Semantics.Link Target => target;
   public FSharpOption<Vallavan.Semantics.Link> Source => source;
   public FSharpOption<NavigationBehaviorOptions> Behavior => behavior;

   /// <summary>
   /// Whether show-in-base-object is active. Calls <see cref="NavigationBehaviorOptions.IsShowInBaseObject"/>.
   /// </summary>
   public bool IsShowInBaseObject => Behavior != null && Behavior.Value.IsShowInBaseObject;
}
