namespace Vallavan.Prism
{
    /// <summary>Content the mirror keeps in one of the local application data files, as JSON text.</summary>
    public interface ILocalApplicationData<TSelf> where TSelf : ILocalApplicationData<TSelf>
    {
        static abstract LocalApplicationDataFile File { get; }

        static abstract TSelf Parse(string json);

        string ToJson();
    }
}
