using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// A button showing an image followed by a text. Like ToolbarButton it has its own Command and
    /// CommandParameter: the command's CanExecute is asked when the button is clicked, and only
    /// then (several commands show their licence message from CanExecute).
    /// </summary>
    public class ImageButton : Button
    {
        public static readonly DependencyProperty ImageSourceProperty =
                                 DependencyProperty.Register("ImageSource", typeof(ImageSource),
                                 typeof(ImageButton), new UIPropertyMetadata(null));

        public static readonly DependencyProperty TextProperty =
                                 DependencyProperty.Register("Text", typeof(string),
                                 typeof(ImageButton), new UIPropertyMetadata(null));

        public new static readonly DependencyProperty CommandProperty =
                                 DependencyProperty.Register("Command", typeof(ICommand),
                                 typeof(ImageButton), new UIPropertyMetadata(null));

        public new static readonly DependencyProperty CommandParameterProperty =
                                 DependencyProperty.Register("CommandParameter", typeof(object),
                                 typeof(ImageButton), new UIPropertyMetadata(null));

        public ImageButton()
        {
            Image image = new Image() { Stretch = Stretch.None, VerticalAlignment = VerticalAlignment.Center };
            image.SetBinding(Image.SourceProperty, new Binding("ImageSource") { Source = this });

            TextBlock textBlock = new TextBlock() { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(3, 0, 0, 0) };
            textBlock.SetBinding(TextBlock.TextProperty, new Binding("Text") { Source = this });

            StackPanel stackPanel = new StackPanel() { Orientation = Orientation.Horizontal };
            stackPanel.Children.Add(image);
            stackPanel.Children.Add(textBlock);
            this.Content = stackPanel;
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public new ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public new object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// Runs the command when it can execute, then raises Click.
        /// </summary>
        protected override void OnClick()
        {
            ICommand command = this.Command;
            object commandParameter = this.CommandParameter;
            if (command != null && command.CanExecute(commandParameter))
            {
                command.Execute(commandParameter);
            }
            base.OnClick();
        }
    }
}
