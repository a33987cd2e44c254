using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalneZa.MobilityMonitoring
{
    public partial class DataLayer : IDisposable
    {
        /// <summary>
        /// Returns the amount of comments the given <see cref="Patient"/> has.
        /// </summary>
        /// <param name="patientId">The PatientId to check.</param>
        /// <returns></returns>
        public int GetCommentsCount(Guid patientId)
        {
            IQueryable<Comment> comments = DataEntities.Comments.Where(c => c.PatientId == patientId);
            return comments.Count();
        }
        /// <summary>
        /// Returns the comments the patient with the given <paramref name="patientId"/> has.
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        public List<Comment> GetComments(Guid patientId, int pageIndex, int pageSize)
        {
            // pageIndex starts at 0 and the newest comments come first, e.g. pageIndex 2 with
            // pageSize 10 skips 20 and returns comments 21 to 30.
            IQueryable<Comment> comments = DataEntities.Comments.Where(c => c.PatientId == patientId).OrderByDescending(c => c.Time).Skip(pageIndex * pageSize).Take(pageSize);
            return comments.ToList();
        }

        /// <summary>
        /// Returns the comments of the specified patient that lie between <paramref name="fromDate"/> and <paramref name="toDate"/> (inclusive borders).
        /// </summary>
        public List<Comment> GetComments(Guid patientId, DateTime fromDate, DateTime toDate)
        {
            // Replaces DateTime.MinValue with the lowest date SQL Server accepts, so the parameter
            // does not overflow.
            if (fromDate == DateTime.MinValue)
                fromDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            IOrderedQueryable<Comment> comments = DataEntities.Comments.Where(c => c.PatientId == patientId && c.Time >= fromDate && c.Time <= toDate).OrderByDescending(c => c.Time);
            return comments.ToList();
        }
        /// <summary>
        /// Returns the comment for the given time and patient, or null if there is none. As there should only
        /// be one comment in a given moment.
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public Comment GetComment(Guid patientId, DateTime date)
        {
            // The time must match exactly; with several matches one of them is returned without
            // ordering.
            IQueryable<Comment> comment = DataEntities.Comments.Where(c => c.PatientId == patientId && c.Time == date);
            if (comment.Any())
            {
                return comment.First();
            }
            else
            {
                return null;
            }
        }

    }
}
