#pragma warning disable 1591

namespace ZalneZa.MobilityMonitoring.Controls {
    
    
    /// <summary>
    /// ImportFilesWindow
    /// </summary>
    public partial class ImportFilesWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        internal System.Windows.Controls.TreeView monitoringFilesTreeView;
        internal System.Windows.Controls.Grid loadingWaitGrid;
        internal System.Windows.Controls.Image loadingWaitImage;
        internal System.Windows.Controls.CheckBox clearUsbStickAfterImportCheckBox;
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/MobilityMonitoring;component/controls/importfileswindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\controls\ImportFilesWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.monitoringFilesTreeView = ((System.Windows.Controls.TreeView)(target));
            return;
            case 6:
            this.loadingWaitGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 7:
            this.loadingWaitImage = ((System.Windows.Controls.Image)(target));
            return;
            case 8:
            this.clearUsbStickAfterImportCheckBox = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 9:
            
            #line 59 "..\..\..\controls\ImportFilesWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ImportButton_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            
            #line 62 "..\..\..\controls\ImportFilesWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.CancleButton_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 2:
            
            #line 104 "..\..\..\controls\ImportFilesWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Checked += new System.Windows.RoutedEventHandler(this.CheckBoxTop_CheckedChanged);
            
            #line default
            #line hidden
            
            #line 104 "..\..\..\controls\ImportFilesWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Unchecked += new System.Windows.RoutedEventHandler(this.CheckBoxTop_CheckedChanged);
            
            #line default
            #line hidden
            break;
            case 3:
            
            #line 111 "..\..\..\controls\ImportFilesWindow.xaml"
            ((System.Windows.Controls.ComboBox)(target)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.PatientComboBoxTop_SelectionChanged);
            
            #line default
            #line hidden
            break;
            case 4:
            
            #line 159 "..\..\..\controls\ImportFilesWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Checked += new System.Windows.RoutedEventHandler(this.CheckBoxSub_CheckedChanged);
            
            #line default
            #line hidden
            
            #line 159 "..\..\..\controls\ImportFilesWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Unchecked += new System.Windows.RoutedEventHandler(this.CheckBoxSub_CheckedChanged);
            
            #line default
            #line hidden
            break;
            case 5:
            
            #line 166 "..\..\..\controls\ImportFilesWindow.xaml"
            ((System.Windows.Controls.ComboBox)(target)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.PatientComboBoxSub_SelectionChanged);
            
            #line default
            #line hidden
            break;
            }
        }
    }
}

#pragma warning restore 1591
