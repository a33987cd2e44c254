/*
 * A toolbar button that keeps a highlight state and runs a bound command when clicked. Selecting a
 * button first asks the main window to clear every toolbar button and then paints this one, so a
 * newly selected button is highlighted alone. A click runs the command, if one can run, and then
 * always raises the Click event with the original arguments, even when no command ran.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for ToolbarButton.xaml
    /// </summary>
    public partial class ToolbarButton : UserControl
    {
        #region Constructor
        public ToolbarButton()
        {
            // The highlight is set to transparent before InitializeComponent, so bindings that
            // read it see a brush from the start.
            this.BorderBackgroundColor = new SolidColorBrush(Colors.Transparent);
            InitializeComponent();
        }
        #endregion

        #region Members
        public void SetSelected(bool isSelected)
        {
            if (isSelected)
            {
                // The clearing call runs before the highlight is set, so this button's own
                // highlight is not wiped by it.
                Configuration.MainWindow.UnselectAllToolbarButtons();
                this.BorderBackgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFDEEB3"));
            }
            else
            {
                this.BorderBackgroundColor = new SolidColorBrush(Colors.Transparent);
            }
        }
        #endregion

        #region Command-, Text-, BorderBackgroundColor -Property
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public static readonly DependencyProperty TextProperty =
                                 DependencyProperty.Register("Text", typeof(string),
                                 typeof(ToolbarButton),new UIPropertyMetadata(null));

        public SolidColorBrush BorderBackgroundColor
        {
            get { return (SolidColorBrush)GetValue(BorderBackgroundColorProperty); }
            set { SetValue(BorderBackgroundColorProperty, value); }
        }
        /// <summary>
        /// Defaults to null, and the constructor replaces that with a transparent brush.
        /// </summary>
        public static readonly DependencyProperty BorderBackgroundColorProperty =
                                 DependencyProperty.Register("BorderBackgroundColor", typeof(SolidColorBrush),
                                 typeof(ToolbarButton), new UIPropertyMetadata(null));


        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        public static readonly DependencyProperty CommandProperty =
                                 DependencyProperty.Register("Command", typeof(ICommand),
                                 typeof(ToolbarButton), new UIPropertyMetadata(null));

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        public static readonly DependencyProperty CommandParameterProperty =
                                 DependencyProperty.Register("CommandParameter", typeof(object),
                                 typeof(ToolbarButton), new UIPropertyMetadata(null));


        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }
        public static readonly DependencyProperty CommandTargetProperty =
                                 DependencyProperty.Register("CommandTarget", typeof(IInputElement),
                                 typeof(ToolbarButton), new UIPropertyMetadata(null));
        #endregion

        #region Events
        public event RoutedEventHandler Click;

        /// <summary>
        /// Handles the Click event of the Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //Notifiy Command
            ICommand command = this.Command;
            object commandParameter = this.CommandParameter;
            IInputElement commandTarget = this.CommandTarget;

            // A routed command is checked and run against CommandTarget. A routed command that
            // cannot run on that target still reaches the else branch, where it is tried through
            // plain ICommand without the explicit target.
            RoutedCommand routed = command as RoutedCommand;
            if (routed != null && routed.CanExecute(commandParameter, commandTarget))
            {
                routed.Execute(commandParameter, commandTarget);
            }
            else if (command != null && command.CanExecute(commandParameter))
            {
                command.Execute(commandParameter);
            }

            //Notifiy Click (use all arguments from current event)
            if (this.Click != null) this.Click(this, e);
        }
        #endregion
    }
}
