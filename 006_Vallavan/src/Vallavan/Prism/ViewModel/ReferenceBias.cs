namespace Vallavan.Prism.ViewModel;

/// <summary>Which form of an object reference is preferred when one is chosen: by name or by id.</summary>
public enum ReferenceBias
{
    Name,
    Id,
}

public static class ReferenceBiasCases
{
    extension(ReferenceBias b)
    {
        public bool IsName => b == ReferenceBias.Name;
        public bool IsId => b == ReferenceBias.Id;
    }
}
