using System;
using System.Collections.Generic;

namespace CalraVia.Core.Validation.ProjectsValidity
{
    /// <summary>
    /// The faults that one owner (a component, by its id) found in the project; in a plant, the
    /// devices (by guid) the faults belong to.
    /// </summary>
    public class ProjectValidity
    {
        public ProjectValidity(int ownerId)
        {
            OwnerId = ownerId;
            ValidityItems = new List<ValidityItem>();
            Guids = new List<Guid>();
        }

        public int OwnerId { get; private set; }
        public List<ValidityItem> ValidityItems { get; private set; }
        public List<Guid> Guids { get; private set; }

        public void ResetGuids()
        {
            Guids.Clear();
        }

        public void AddGuid(Guid guid)
        {
            Guids.Add(guid);
        }
    }
}
