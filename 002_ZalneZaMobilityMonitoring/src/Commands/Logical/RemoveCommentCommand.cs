/*
 * Deletes one comment identified by patient id and exact timestamp, using
 * AddCommentCommandParameter as its input. If no comment matches, nothing is changed and nothing
 * is logged. If several match, only the first one returned is deleted. Errors are logged and
 * rethrown.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Linq;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class RemoveCommentCommand : ICommand
    {
        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            try
            {
                AddCommentCommandParameter p = parameter as AddCommentCommandParameter;

                // remove comment from database
                using (DataLayer Source = new DataLayer())
                {
                    // Time is matched by equality, so p.Date must equal the stored value exactly,
                    // including its time part.
                    var Comments = Source.DataEntities.Comments.Where(c => c.Time == p.Date && c.PatientId == p.PatientId);
                    if (Comments.Any())
                    {
                        // remove Comment
                        Source.DataEntities.DeleteObject(Comments.First());
                        Source.DataEntities.SaveChanges();
                        Logger.Log(LogType.Comment, "Comment for patient " + p.PatientId.ToString() + " and date " + p.Date.ToString() + " was removed.");
                    }
                }
            }
            catch ( Exception e )
            {
                string Msg = e.Message;
                if (e.InnerException != null)
                    Msg = e.InnerException.Message;

                Logger.Log(LogType.CommentError, "Error removing comment: " + Msg);
                throw;
            }
        }

        #endregion
    }
}
