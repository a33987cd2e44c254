using System;

namespace ZalneZa.MobilityMonitoring.Controls.UIHelpers
{
    /// <summary>
    /// A department together with whether the edited user belongs to it; the department lists of
    /// the user and settings windows bind their check boxes to SelectedByUser.
    /// </summary>
    public class AgregatedDepartment
    {
        public Guid DepartmentId { get; set; }
        public String Name { get; set; }
        public Boolean SelectedByUser { get; set; }
    }
}
