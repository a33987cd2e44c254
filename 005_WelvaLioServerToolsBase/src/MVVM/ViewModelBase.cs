using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WelvaLioServerToolsBase.MVVM
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Property value changed event required to 
        /// implement the INotifyPropertyChanged interface.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies subscribers that the value for the 
        /// specified property has changed.
        /// </summary>
        /// <param name="propertyName">
        /// [Optional] Name of the property whose value 
        /// has changed.
        /// </param>
        /// <remarks>
        /// <paramref name="propertyName"/> has its 
        /// <see cref="System.Runtime.CompilerServices.CallerMemberNameAttribute"/>
        /// attribute applied, and therefore is optional.
        /// </remarks>
        protected void NotifyPropertyChanged(
            [CallerMemberName] string propertyName = ""
            )
        {
            // Copying the handler to a local before the check would avoid a race if the last
            // subscriber detaches between the null test and the call; as written both reads hit
            // the field.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
