namespace CalraVia.GUI.CommonComponents.Grids
{
    /// <summary>
    /// All runs a view's own checks again (its errors are reset first); UpdateOnly keeps them and
    /// recomputes only what depends on other nodes.
    /// </summary>
    public enum ValidityCheckModes
    {
        All,
        UpdateOnly
    }
}
