using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace Vallavan.Prism.Mvvm.Resources
{
    /// <summary>
    /// The font code is drawn with (the settings push it here, CodeFontResources.applySettings):
    /// its family, italic family, size and line height. Every instance reads and changes the same
    /// values and tells of each change, so a view that made its own instance hears the settings'
    /// changes as well.
    /// </summary>
    public sealed class CodeFont : INotifyPropertyChanged
    {
        private static FontFamily family = new FontFamily("Consolas");
        private static FontFamily italicFamily = new FontFamily("Consolas");
        private static double size = 13.0;
        private static double lineHeight = 17.0;
        private static PropertyChangedEventHandler changed;

        public static CodeFont Current { get; } = new CodeFont();

        public event PropertyChangedEventHandler PropertyChanged
        {
            add => changed += value;
            remove => changed -= value;
        }

        public FontFamily Family
        {
            get => family;
            set => this.Set(ref family, value, nameof(this.Family));
        }

        public FontFamily ItalicFamily
        {
            get => italicFamily;
            set => this.Set(ref italicFamily, value, nameof(this.ItalicFamily));
        }

        public double Size
        {
            get => size;
            set => this.Set(ref size, value, nameof(this.Size));
        }

        public double LineHeight
        {
            get => lineHeight;
            set => this.Set(ref lineHeight, value, nameof(this.LineHeight));
        }

        private void Set<T>(ref T field, T value, string name)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            changed?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// How a code style draws its text, resolved once from the style's setters: typeface, size,
    /// brush, decorations and typography, and whether the style sets any typography of its own.
    /// </summary>
    public sealed class CodeLook
    {
        public CodeLook(Typeface typeface, double size, Brush foreground, TextDecorationCollection decorations, TextRunTypographyProperties typography, bool setsTypography)
        {
            this.Typeface = typeface;
            this.Size = size;
            this.Foreground = foreground;
            this.Decorations = decorations;
            this.Typography = typography;
            this.SetsTypography = setsTypography;
        }

        public Typeface Typeface { get; }

        public double Size { get; }

        public Brush Foreground { get; }

        public TextDecorationCollection Decorations { get; }

        public TextRunTypographyProperties Typography { get; }

        public bool SetsTypography { get; }
    }
}
