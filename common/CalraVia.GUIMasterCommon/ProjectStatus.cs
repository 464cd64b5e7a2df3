namespace CalraVia.GUIMasterCommon
{
    /// <summary>
    /// The state of the open project or plant against its file: never saved, changed since it was
    /// saved or opened, or as in its file.
    /// </summary>
    public enum ProjectStatus
    {
        NotSaved,
        Modified,
        Saved
    }
}
