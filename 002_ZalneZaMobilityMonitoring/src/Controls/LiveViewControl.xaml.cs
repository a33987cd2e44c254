/*
 * Hosts the live view tiles of devices together with an error overlay. InitilizeLiveTiles binds
 * the device collection through its default collection view, sorted by PatientName_ForSorting.
 * LiveViewDevices then returns the underlying collection, and RefreshCollectionView reapplies the
 * sort. ShowError either fills the overlay as an opaque screen that hides the tiles, or draws it
 * with an opacity mask while the tiles stay visible; RemoveErrorGrid goes back to the tiles alone.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;

using ZalneZa.MobilityMonitoring.LiveView;

namespace ZalneZa.MobilityMonitoring.Controls {
    /// <summary>
    /// Interaktionslogik für LiveViewControl.xaml
    /// </summary>


    public partial class LiveViewControl : UserControl {
        public LiveViewControl() {
            InitializeComponent();
            AlreadyInitilized = false;
        }

        public bool AlreadyInitilized { get; set; }

        /// <summary>
        /// Returns the source collection whether ItemsSource is a collection view, as after
        /// InitilizeLiveTiles, or a plain collection. If ItemsSource is unset, the else branch
        /// casts null and returns null.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<LiveViewDevice> LiveViewDevices {
            get {
                if (LiveTileItemsControl.ItemsSource is ICollectionView) {
                    return ((ICollectionView)LiveTileItemsControl.ItemsSource).SourceCollection as System.Collections.ObjectModel.ObservableCollection<LiveViewDevice>;
                } else {
                    return (System.Collections.ObjectModel.ObservableCollection<LiveViewDevice>)LiveTileItemsControl.ItemsSource;
                }

            }
        }

        

        public void InitilizeLiveTiles(System.Collections.ObjectModel.ObservableCollection<LiveViewDevice> liveViewDevices) {
            // GetDefaultView returns the view that WPF keeps for this collection, so the sort
            // description added here belongs to that shared view.
            ICollectionView defaultView = CollectionViewSource.GetDefaultView(liveViewDevices);
            defaultView.SortDescriptions.Add(new System.ComponentModel.SortDescription("PatientName_ForSorting", System.ComponentModel.ListSortDirection.Ascending));
            LiveTileItemsControl.ItemsSource = defaultView;
            AlreadyInitilized = true;
        }
        public void RemoveErrorGrid() {
            tileScrollViewer.Visibility = Visibility.Visible;
            errorGrid.Visibility = Visibility.Hidden;
        }

        public void RefreshCollectionView() {
            // Refresh re-sorts the tiles, for example after a PatientName_ForSorting value
            // changes. It does nothing before InitilizeLiveTiles has set a view.
            ICollectionView defaultView = LiveTileItemsControl.ItemsSource as ICollectionView;
            if (defaultView != null) {
                defaultView.Refresh();
            }
        }

        public void ShowError(string errorText, string statusText, ImageSource errorImage, bool showExclusiv) {
            errorControl.ErrorText = errorText;
            errorControl.StatusText = statusText;
            errorControl.ErrorImage = errorImage;
            errorGrid.Visibility = Visibility.Visible;
            if (showExclusiv) {
                errorRectangle.OpacityMask = null;
                errorRectangle.Fill = new SolidColorBrush(Colors.White);
                tileScrollViewer.Visibility = Visibility.Hidden;
            } else {
                errorRectangle.OpacityMask = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#9E690E0F")));
                errorRectangle.Fill = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#D5FFFFFF")));
                tileScrollViewer.Visibility = Visibility.Visible;
            }
        }
        
    }
}
