/*
 * Declares a user control with three bindable dependency properties: error text, status text and
 * an error image. Each CLR property reads and writes its value only through GetValue and SetValue
 * on its registered property. Bindings, styles and the control's markup can therefore set and
 * observe these values like any other WPF property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZalneZa.MobilityMonitoring.Controls
{
    public partial class LiveViewErrorControl : UserControl
    {
        public LiveViewErrorControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Each of the three registrations defaults to null, so an unset text or image stays empty
        /// until a value is assigned or bound.
        /// </summary>
        public static readonly DependencyProperty ErrorTextProperty =
            DependencyProperty.Register("ErrorText",
            typeof(string),
            typeof(LiveViewErrorControl),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty StatusTextProperty =
            DependencyProperty.Register("StatusText",
            typeof(string),
            typeof(LiveViewErrorControl),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty ErrorImageProperty =
            DependencyProperty.Register("ErrorImage",
            typeof(ImageSource),
            typeof(LiveViewErrorControl),
            new UIPropertyMetadata(null));



        /// <summary>
        /// Skip extra logic in these accessors, because bindings and XAML set the value through
        /// SetValue directly and never call the setter.
        /// </summary>
        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set { SetValue(ErrorTextProperty, value); }
        }

        public string StatusText
        {
            get { return (string)GetValue(StatusTextProperty); }
            set { SetValue(StatusTextProperty, value); }
        }

        public ImageSource ErrorImage
        {
            get { return (ImageSource)GetValue(ErrorImageProperty); }
            set { SetValue(ErrorImageProperty, value); }
        }
    }
}
