namespace Vallavan.Prism.ViewModel;

/// <summary>The last segment of a path when it names a file (the breadcrumbs of FileSystemPath).</summary>
public sealed class FilePathSegmentViewModel : FileSystemPathSegmentViewModel
{
    public FilePathSegmentViewModel(string name)
        : base(name)
    {
    }
}
