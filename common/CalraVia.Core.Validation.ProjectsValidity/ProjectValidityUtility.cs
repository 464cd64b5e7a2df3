using System.Collections.Generic;
using System.Linq;

namespace CalraVia.Core.Validation.ProjectsValidity
{
    public static class ProjectValidityUtility
    {
        /// <summary>
        /// The validities in the group whose owner is one of the ids.
        /// </summary>
        public static List<ProjectValidity> GetProjectsValidityFromIds(ProjectValidityGroup group, int[] ownerIds)
        {
            return group.ProjectValidities.Where(pv => ownerIds.Contains(pv.OwnerId)).ToList();
        }

        public static List<ValidityItem> GetValidityItems(List<ProjectValidity> projectValidities)
        {
            return projectValidities.SelectMany(pv => pv.ValidityItems).ToList();
        }
    }
}
