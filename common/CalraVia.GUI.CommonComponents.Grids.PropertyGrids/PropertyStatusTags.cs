namespace CalraVia.GUI.CommonComponents.Grids.PropertyGrids
{
    /// <summary>The state of a property, kept in its Tag (alone or in a BTPropertyTag).</summary>
    public enum PropertyStatusTags
    {
        PropertyNormal,
        PropertyWarning,
        PropertyError
    }

    /// <summary>Ids of the root categories.</summary>
    public enum GridsRootCategoryType
    {
        Generic = -1
    }

    /// <summary>Image sizes, as multiples of the grid's 16-pixel image.</summary>
    public enum SmartPropertyGridElementSizes
    {
        SPG_DEFAULT_IMAGE_SIZE = 1
    }
}
