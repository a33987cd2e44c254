/*
 * Routes callbacks to the synchronization context that is current when the wrapper is made, and
 * reports failed tasks. Each wrapper posts the original callback, with its argument, to that
 * context; if there is no context, the callback comes back unchanged. The task helper shows a
 * faulted task's exception in a message box.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace WelvaLioServerToolsBase.Utils
{
    public static class SyncContextHelper
    {
        public static AsyncCallback SyncContextCallback(this AsyncCallback callback)
        {
            // The context is captured here, on the caller's thread, not when the callback later
            // fires.
            SynchronizationContext sc = SynchronizationContext.Current;
            if (sc == null)
            {
                return callback;
            }

            return new AsyncCallback(asyncResult =>
              {
                  sc.Post(result =>
                  {
                      callback((IAsyncResult)result);
                  }, asyncResult);
              });
        }

        public static TimerCallback SyncContextTimerCallback(this TimerCallback callback)
        {
            SynchronizationContext sc = SynchronizationContext.Current;
            if (sc == null)
            {
                return callback;
            }

            return new TimerCallback(state =>
            {
                sc.Post(postedState =>
                {
                    callback(postedState);
                }, state);
            });
        }

    }
    public static class TaskHelper
    {
        public static void HandleExceptions(this Task task, string source)
        {
            // Excluding completion and cancellation leaves only the faulted case, so t.Exception
            // is set whenever the box is shown.
            task.ContinueWith<MessageBoxResult>(t =>
                MessageBox.Show(t.Exception.ToString(),
                    "Unhandled exception in Task started from " + source
                    , MessageBoxButton.OK
                    , MessageBoxImage.Error
                    )
                    , TaskContinuationOptions.NotOnRanToCompletion
                    | TaskContinuationOptions.NotOnCanceled
                    | TaskContinuationOptions.ExecuteSynchronously
                    );
        }
    }
}
