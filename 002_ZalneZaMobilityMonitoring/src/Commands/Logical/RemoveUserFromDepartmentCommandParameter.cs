/*
 * Identifies which user is removed from which department.
 */
using System;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class RemoveUserFromDepartmentCommandParameter
    {
        public Guid UserId { get; set; }
        public Guid DepartmentId { get; set; }
    }
}
