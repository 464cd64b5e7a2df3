using System;
using System.Collections.Generic;
using System.Linq;

namespace CalraVia.Core.Validation.ProjectsValidity
{
    public delegate void ProjectValidityGroupModifiedEventHandler(ProjectValidityGroup projectValidityGroup);

    /// <summary>
    /// The faults of a project from all its owners, one ProjectValidity per owner. In a plant the
    /// owners are the device's components and the device rules (any id but the plant's), the
    /// plant rules (PlantOwnerId), the network search (NetworkOwnerId) and the rules across the
    /// device projects (MultiProjectOwnerId); each validity names the devices it concerns.
    /// </summary>
    public class ProjectValidityGroup
    {
        public const int DeviceOwnerId = -100;
        public const int PlantOwnerId = -101;
        public const int NetworkOwnerId = -102;
        public const int MultiProjectOwnerId = -103;

        public ProjectValidityGroup()
        {
            ProjectValidities = new List<ProjectValidity>();
        }

        public event ProjectValidityGroupModifiedEventHandler ProjectValidityGroupModified;

        public List<ProjectValidity> ProjectValidities { get; private set; }

        /// <summary>
        /// Puts the owner's validity in place of the one it had before for the same devices.
        /// </summary>
        public void SetProjectValidity(ProjectValidity projectValidity)
        {
            ProjectValidities.RemoveAll(pv => pv.OwnerId == projectValidity.OwnerId && pv.Guids.SequenceEqual(projectValidity.Guids));
            ProjectValidities.Add(projectValidity);
            OnModified();
        }

        /// <summary>Drops every validity of the owner.</summary>
        public void ResetValidityItem(int ownerId)
        {
            ProjectValidities.RemoveAll(pv => pv.OwnerId == ownerId);
            OnModified();
        }

        /// <summary>Forgets the device: the validities of it alone go, the others no longer name it.</summary>
        public void RemoveGuid(Guid guid)
        {
            ProjectValidities.RemoveAll(pv => pv.Guids.Count == 1 && pv.Guids[0] == guid);
            ProjectValidities.ForEach(pv => pv.Guids.Remove(guid));
            OnModified();
        }

        public bool IsValid()
        {
            return ProjectValidities.All(pv => pv.ValidityItems.Count == 0);
        }

        public bool HasDeviceProjectErrors(Guid guid)
        {
            return HasErrors(guid, ownerId => ownerId != PlantOwnerId && ownerId != NetworkOwnerId && ownerId != MultiProjectOwnerId);
        }

        public bool HasDevicePlantErrors(Guid guid)
        {
            return HasErrors(guid, ownerId => ownerId == PlantOwnerId || ownerId == NetworkOwnerId);
        }

        public bool HasDeviceMultiProjectErrors(Guid guid)
        {
            return HasErrors(guid, ownerId => ownerId == MultiProjectOwnerId);
        }

        public bool HasDeviceSomeErrors(Guid guid)
        {
            return HasErrors(guid, ownerId => true);
        }

        /// <summary>The validities that concern the device, and those that name no device.</summary>
        public ProjectValidityGroup GetProjectValidityGroupByGuid(Guid guid)
        {
            ProjectValidityGroup group = new ProjectValidityGroup();
            group.ProjectValidities.AddRange(ProjectValidities.Where(pv => pv.Guids.Count == 0 || pv.Guids.Contains(guid)));
            return group;
        }

        private bool HasErrors(Guid guid, Func<int, bool> owner)
        {
            return ProjectValidities.Any(pv => owner(pv.OwnerId) && pv.Guids.Contains(guid) && pv.ValidityItems.Count > 0);
        }

        private void OnModified()
        {
            if (ProjectValidityGroupModified != null)
            {
                ProjectValidityGroupModified(this);
            }
        }
    }
}
