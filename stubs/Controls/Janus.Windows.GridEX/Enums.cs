// Stand-in for Janus GridEX (Janus.Windows.GridEX): the enums its callers use. A member 0 with no
// name stands for the grid's own default.
namespace Janus.Windows.GridEX
{
    public enum InheritableBoolean
    {
        True = 1,
        False = 2
    }

    /// <summary>How a column's cells are edited.</summary>
    public enum EditType
    {
        TextBox,
        NoEdit,
        ComboBox,
        DropDownList,
        CheckBox,
        TextBoxButton
    }

    /// <summary>The button a column shows in its cells (0: none).</summary>
    public enum ButtonStyle
    {
        Ellipsis = 1
    }

    /// <summary>When a column's cell button shows.</summary>
    public enum CellButtonDisplayMode
    {
        CurrentCell,
        CurrentRow,
        OnMouseOver,
        UseTextFormat,
        Image
    }

    public enum TextAlignment
    {
        Near,
        Center,
        Far
    }

    public enum SortIndicator
    {
        None,
        Ascending,
        Descending
    }

    public enum ImageHorizontalAlignment
    {
        Near,
        Center
    }

    public enum FocusCellDisplayMode
    {
        UseSelectedFormattingStyle = 1
    }

    public enum CellSelectionMode
    {
        SingleCell = 1
    }

    /// <summary>The grid always lets several rows be selected.</summary>
    public enum SelectionMode
    {
        MultipleSelection
    }

    /// <summary>The grid always writes each updated cell to its row's item.</summary>
    public enum UpdateMode
    {
        UpdateCellBuffer
    }

    public enum EditMode
    {
        SingleClick = 1
    }

    public enum Office2007ColorScheme
    {
        Default
    }

    public enum VisualStyle
    {
        Office2010
    }
}
