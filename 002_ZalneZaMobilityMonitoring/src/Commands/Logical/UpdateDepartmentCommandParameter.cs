/*
 * The new name and Active Directory group name for the department identified by DepartmentId.
 */
using System;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class UpdateDepartmentCommandParameter
    {
        public Guid DepartmentId { get; set; }
        public string Name { get; set; }
        public string ActiveDirectoryGroupName { get; set; } 
    }
}
