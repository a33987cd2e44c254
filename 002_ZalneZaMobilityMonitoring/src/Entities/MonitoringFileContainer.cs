/*
 * Groups one patient's monitoring files for one date, with a ControlNight byte whose setter raises
 * PropertyChanged so bound views refresh; the other properties raise no change notice.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZalneZa.MobilityMonitoring
{
	public class MonitoringFileContainer : INotifyPropertyChanged
	{
		#region Properties
		public DateTime Date { get; set; }
		public Guid PatientId { get; set; }
		private byte _controlNight = 0;
		public byte ControlNight 
		{
			get
			{
				return _controlNight;
			}
			set
			{
				_controlNight = value;
				OnPropertyChanged("ControlNight");
			}
		}
		public ObservableCollection<MonitoringFile> Files { get; set; }
		#endregion Properties

		#region NotifyPropertyChanged members
		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			// Copying the handler first keeps a subscriber that detaches after the null check from
			// causing a null call.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		} 
		#endregion NotifyPropertyChanged members

		public string DateString
		{
			get 
			{
				// ToLocalTime treats an Unspecified Date as UTC; the "d" format then gives the
				// culture's short date.
				return Date.ToLocalTime().ToString("d", System.Globalization.CultureInfo.CurrentCulture);
			}
		}
	}
}
