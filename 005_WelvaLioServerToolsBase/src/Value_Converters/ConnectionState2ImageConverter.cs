/*
 * Maps a connection state to one of three status images, loaded from pack URIs into this
 * assembly's resources, for display through a WPF binding.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using WelvaLioServerToolsBase.ViewModel_Base;

namespace WelvaLioServerToolsBase.Value_Converters
{
    [ValueConversion(typeof(ConnectionState), typeof(BitmapImage))]
    public class ConnectionState2ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value throws on the cast; a state outside the three named members reaches the
            // default case and throws.
            switch((ConnectionState)value)
            {
                case ConnectionState.Disconnected:
                    return new BitmapImage(new Uri("/WelvaLioServerToolsBase;component/Resource Images/DisconnectedRed.png", UriKind.Relative));
                case ConnectionState.Connecting:
                    return new BitmapImage(new Uri("/WelvaLioServerToolsBase;component/Resource Images/ConnectingYellow.png", UriKind.Relative));
                case ConnectionState.Connected:
                    return new BitmapImage(new Uri("/WelvaLioServerToolsBase;component/Resource Images/ConnectedGreen.png", UriKind.Relative));
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Converting back is unsupported, so a binding that writes back to the source would throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
