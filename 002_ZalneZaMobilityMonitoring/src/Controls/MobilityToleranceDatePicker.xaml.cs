using System;
using System.Windows;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;

namespace ZalneZa.MobilityMonitoring.Controls
{
	/// <summary>
	/// Interaction logic for MobilityToleranceDatePicker.xaml
	/// </summary>
	public partial class MobilityToleranceDatePicker : UserControl
	{
		#region Constructor
		public MobilityToleranceDatePicker()
		{
			InitializeComponent();
			// Re-raising the inner picker's event lets parents subscribe on this control instead
			// of reaching into the inner DatePicker.
			datePicker.SelectedDateChanged += datePicker_SelectedDateChanged;
		}
		#endregion Constructor

		#region CustomEvents
		public event RoutedEventHandler SelectedDateChanged;
		void datePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
		{
			if (SelectedDateChanged != null)
			{
				// The original SelectionChangedEventArgs are passed through with this control as
				// sender, so handlers can cast them back to read AddedItems and RemovedItems.
				SelectedDateChanged(this, e);
			}
		} 
		#endregion CustomEvents

		/// <summary>
		/// DatePicker.SelectedDate
		/// </summary>
		public Nullable<DateTime> SelectedDate {
			// Nothing is stored here; the value lives only in the inner picker, which exists once
			// InitializeComponent has run.
			get { return datePicker.SelectedDate; }
			set { datePicker.SelectedDate = value; }
		}

		/// <summary>
		/// Get the DatePicker Control so that parents can add event listeners etc.
		/// </summary>
		public DatePicker DatePickerControl
		{
			get {return datePicker; }
		}

		#region Dependency Property PatientId
		/// <summary>
		/// The identity of the patient
		/// </summary>
		public Guid PatientId
		{
			get { return (Guid)GetValue(PatientIdProperty); }
			set { SetValue(PatientIdProperty, value); }
		}

		public static readonly DependencyProperty PatientIdProperty =
			DependencyProperty.Register("PatientId", typeof(Guid), typeof(MobilityToleranceDatePicker),
			  new UIPropertyMetadata(Guid.Empty) );
		#endregion Dependency Property PatientId
		
		#region Dependency Property MobilityToleranceConfiguration
		/// <summary>
		/// Mobility tolerance configuration to use in order to establish the available date range.
		/// </summary>
		public MobilityToleranceConfiguration MobilityToleranceConfiguration
		{
			get { return (MobilityToleranceConfiguration)GetValue(MobilityToleranceConfigurationProperty); }
			set { SetValue(MobilityToleranceConfigurationProperty, value); }
		}

		public static readonly DependencyProperty MobilityToleranceConfigurationProperty =
			DependencyProperty.Register("MobilityToleranceConfiguration", typeof(MobilityToleranceConfiguration), typeof(MobilityToleranceDatePicker),
			  new UIPropertyMetadata(null));
		#endregion Dependency Property MobilityToleranceConfiguration

		#region Dependency Property Editable
		/// <summary>
		/// Allow the user to edit the textbox of the date picker instead of simply allowing clicking and opening of the calendar
		/// </summary>
		public bool Editable
		{
			get { return (bool)GetValue(EditableProperty); }
			set { SetValue(EditableProperty, value); }
		}

		/// <summary>
		/// The XAML binds this by ElementName to the inner NonEditableDatePicker, so setting it
		/// here locks or unlocks that picker's text box.
		/// </summary>
		public static readonly DependencyProperty EditableProperty =
			DependencyProperty.Register("Editable", typeof(bool), typeof(MobilityToleranceDatePicker),
			  new UIPropertyMetadata(false));
		#endregion Dependency Property Editable
	}
}
