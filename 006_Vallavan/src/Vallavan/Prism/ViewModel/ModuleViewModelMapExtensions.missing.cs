using System;
using System.ComponentModel;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism.ViewModel
{
  // The module page's conversions of app.json's optional texts, and its links' command: a link is
  // followed when it is a full address, in the user's web browser.
  public static partial class ModuleViewModelMapExtensions
  {
    /// <summary>The optional text converted to T (app.json's addresses to Uri); null when absent or not convertible.</summary>
    internal static T convertText<T>(FSharpOption<string> text) where T : class
    {
      if (text == null || string.IsNullOrWhiteSpace(text.Value))
        return null;
      try
      {
        return TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text.Value) as T;
      }
      catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex is ArgumentException)
      {
        return null;
      }
    }

    internal static FSharpOption<Uri> absoluteUri(object parameter) =>
      parameter switch
      {
        Uri { IsAbsoluteUri: true } uri => FSharpOption<Uri>.Some(uri),
        string text when Uri.TryCreate(text, UriKind.Absolute, out var uri) => FSharpOption<Uri>.Some(uri),
        _ => null,
      };

    internal sealed partial class CanNavigateToUriFunc<T>
    {
      public override bool Invoke(T parameter) => absoluteUri(parameter) != null;
    }

    internal sealed partial class NavigateToUriFunc<T>
    {
      public override Unit Invoke(T parameter)
      {
        FSharpOption<Uri> uri = absoluteUri(parameter);
        if (uri != null)
          this.workspace.DialogService.Browse(uri.Value);
        return null;
      }
    }
  }
}
