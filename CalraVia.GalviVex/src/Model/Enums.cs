using System;

namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// How a node is shown: a property grid of parameters, or a grid of rows.
    /// </summary>
    internal enum NodeViewMode
    {
        PropertyGrid,
        Grid
    }

    internal enum EntityStatus
    {
        Ok,
        Error,
        Warning
    }

    [Flags]
    internal enum ColumnWidthType
    {
        Auto = 1,
        Percentuage = 2,
        Fixed = 4
    }

    /// <summary>
    /// What a grid write changed: Init rewrites the whole node; AddXml, ModifyXml and RemoveXml
    /// the one row given; NotSpecified (no row) rewrites the whole node too.
    /// </summary>
    internal enum WriteDynAction
    {
        NotSpecified,
        Init,
        AddXml,
        ModifyXml,
        RemoveXml
    }

    /// <summary>
    /// Why templated nodes are added: for a new grid row, for a row read from the project, or for a
    /// project item selecting a select-case template.
    /// </summary>
    internal enum AddNodeReason
    {
        CreateFromDefault,
        ReadProjectXml,
        CreateSelectCaseTpl
    }

    internal enum RowMoveDirection
    {
        Up,
        Down
    }
}
