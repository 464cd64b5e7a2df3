using System.Collections.Generic;

namespace CalraVia.Core.Validation.ProjectsValidity
{
    /// <summary>
    /// The faults of a project from all its owners, one ProjectValidity per owner.
    /// </summary>
    public class ProjectValidityGroup
    {
        public ProjectValidityGroup()
        {
            ProjectValidities = new List<ProjectValidity>();
        }

        public List<ProjectValidity> ProjectValidities { get; private set; }

        /// <summary>
        /// Puts the owner's validity in place of the one it had before.
        /// </summary>
        public void SetProjectValidity(ProjectValidity projectValidity)
        {
            ProjectValidities.RemoveAll(pv => pv.OwnerId == projectValidity.OwnerId);
            ProjectValidities.Add(projectValidity);
        }
    }
}
