/*
 * Classify layout columns, and whether a column's width is fixed or a percentage.
 */
namespace CalraVia.SDC.Model
{
    internal enum ColumnType
    {
        Normal,
        Splitter,
        Unknown
    }

    internal enum WidthType
    {
        Fixed,
        Percentage,
        Unknown
    }
}
