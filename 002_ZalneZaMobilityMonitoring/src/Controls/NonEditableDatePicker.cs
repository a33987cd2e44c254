using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ZalneZa.MobilityMonitoring.Controls
{
	/// <summary>
	/// A non editable date picker.
	/// 
	/// Editing is enabled or disabled through the dependency property "Editable"
	/// </summary>
	public class NonEditableDatePicker : DatePicker
	{
		/// <summary>
		/// Sets or gets the editable state.
		/// 
		/// True if editing is enabled, false otherwise.
		/// </summary>
		public bool Editable
		{
			get { return (bool)GetValue(EditableProperty); }
			set { SetValue(EditableProperty, value); }
		}

		/// <summary>
		/// Defaults to true, so the picker behaves like a plain DatePicker unless Editable is set
		/// to false.
		/// </summary>
		public static readonly DependencyProperty EditableProperty =
			DependencyProperty.Register("Editable", typeof(bool), typeof(NonEditableDatePicker), new PropertyMetadata(true));

		// Fired when the template is applied.
		// We grab the DatePickerTextBox from the template to bind its focusability.
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// "PART_TextBox" is the template part name the standard DatePicker template gives its
			// text box.
			DatePickerTextBox textBox = GetTemplateChild("PART_TextBox") as DatePickerTextBox;

			//  Set the focus of the textbox to be bound to this datepickers editable property
			Binding b = new Binding
			{
				Source = this,
				Path = new PropertyPath(EditableProperty)
			};
			// When Editable is false the text box cannot take focus, so typing is blocked while
			// the calendar button still opens.
			textBox.SetBinding(UIElement.FocusableProperty, b);
		}
	}
}
