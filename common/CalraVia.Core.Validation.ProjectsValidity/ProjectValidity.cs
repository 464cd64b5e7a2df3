using System.Collections.Generic;

namespace CalraVia.Core.Validation.ProjectsValidity
{
    /// <summary>
    /// The faults that one owner (a component, by its id) found in the project.
    /// </summary>
    public class ProjectValidity
    {
        public ProjectValidity(int ownerId)
        {
            OwnerId = ownerId;
            ValidityItems = new List<ValidityItem>();
        }

        public int OwnerId { get; private set; }
        public List<ValidityItem> ValidityItems { get; private set; }
    }
}
