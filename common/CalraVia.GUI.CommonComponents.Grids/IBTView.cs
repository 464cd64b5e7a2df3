using CalraVia.Core.Validation.NodeListValidation;

namespace CalraVia.GUI.CommonComponents.Grids
{
    /// <summary>
    /// The view of a tree node (a property grid or a grid): it takes the node's data, draws it
    /// and checks it. The implementers are controls.
    /// </summary>
    public interface IBTView
    {
        void SetData(object data);

        void Draw(string nodeLabel);

        bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus);
    }
}
