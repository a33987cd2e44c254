/*
 * Stores at most one comment per patient and exact timestamp. It either updates the first existing
 * comment that matches the time and patient id, or creates a new one with a fresh id. In both
 * cases the text, the current user and the edit time are overwritten, then written with a single
 * SaveChanges. AddCommentCommandParameter carries the inputs, and errors are logged and rethrown.
 */
using System;
using System.Linq;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Converters;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Windows;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class AddCommentCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            try
            {
                AddCommentCommandParameter addCommentCommandParameter = parameter as AddCommentCommandParameter;
                Comment comment = null;
                using (DataLayer dataLayer = new DataLayer())
                {
                    // Matching uses exact DateTime equality, so comments at 10:00:00 and 10:00:01
                    // for the same patient are separate rows.
                    var query = from c in dataLayer.DataEntities.Comments
                                where c.Time == addCommentCommandParameter.Date && c.PatientId == addCommentCommandParameter.PatientId
                                select c;

                    if (query.Any())
                    {
                        // If several comments share that time and patient, only the first one
                        // returned is updated.
                        comment = query.First();
                    }
                    else
                    {
                        comment = new Comment()
                        {
                            CommentId = Guid.NewGuid(),
                            Time = addCommentCommandParameter.Date,
                            PatientId = addCommentCommandParameter.PatientId
                        };
                        // The new entity is added to the context here, and its remaining fields
                        // are filled in below and written by the same SaveChanges.
                        dataLayer.DataEntities.AddToComments(comment);
                    }
                    comment.CommentText = addCommentCommandParameter.Description;
                    // The author is always the currently logged-in user, replacing whoever wrote
                    // an existing comment.
                    comment.UserId = Configuration.CurrentlyLoggedInUserId;
                    comment.EditedOn = addCommentCommandParameter.EditedOn;
                    dataLayer.DataEntities.SaveChanges();
                    Logger.Log(LogType.Comment, "Comment added/changed for patient '" + addCommentCommandParameter.PatientId.ToString() + "'.");
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                if (ex.InnerException != null) msg = ex.InnerException.Message;
                Logger.Log(LogType.CommentError, "Error adding comment: " + msg);
                throw;
            }
        }
    }

    /// <summary>
    /// Inputs for AddCommentCommand: Date is the timestamp used together with PatientId as the
    /// lookup key, and EditedOn is stored as given.
    /// </summary>
    public class AddCommentCommandParameter
    {
        public String Description { get; set; }
        public DateTime Date { get; set; }
        public DateTime EditedOn { get; set; }
        public Guid PatientId { get; set; }
    }
}
