/*
 * Reads the observations of one patient that overlap a displayed time window, and deletes single
 * observations by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

namespace ZalneZa.MobilityMonitoring
{
    public partial class DataLayer : IDisposable
    {
        public List<Observation> GetObservationsByPatientId(Guid patientId, DateTime startTime, DateTime endTime)
        {
            // Each observation spans from Time to Time plus DurationMinutes. The four OR clauses
            // keep any observation that overlaps the window. Example: for a window from 10:00 to
            // 11:00, an observation at 09:30 lasting 60 minutes ends at 10:30 and matches the
            // second clause. One at 09:00 lasting 180 minutes matches the third clause.
            String sql =  @"SELECT * FROM [dbo].[Observation] o 
                where o.PatientId = @patientId
                and
                    ((o.Time >= @startTime and o.Time < @endTime) -- Observation StartTime within displayed timespan.
                   or(DateAdd(minute, o.DurationMinutes, o.Time) >= @startTime and DateAdd(minute, o.DurationMinutes, o.Time) < @endTime) -- Observation EndTime within displayed timespan
                   or(@startTime > o.Time and @startTime < DATEADD(minute, o.DurationMinutes, o.Time)) -- Displayed startTime within observation time range
                   or(@endTime > o.Time and @endTime < DATEADD(minute, o.DurationMinutes, o.Time)) -- Displayed endTime withing observation time range.
	            );";

            // The names match the @ placeholders in the SQL.
            SqlParameter[] sqlParameters = new SqlParameter[]{
                new SqlParameter("patientId", patientId),
                new SqlParameter("startTime", startTime),
                new SqlParameter("endTime", endTime),
            };


            return new List<Observation>(DataEntities.ExecuteStoreQuery<Observation>(sql, "Observations", System.Data.Entity.Core.Objects.MergeOption.AppendOnly, sqlParameters));
        }

        public void DeleteObservation(Guid observationId)
        {
            // First throws if the id is unknown, so nothing is deleted in that case.
            Observation observation = DataEntities.Observations.Where(c => c.ObservationId == observationId).First();
            DataEntities.Observations.DeleteObject(observation);
            DataEntities.SaveChanges();
        }


    }
}
