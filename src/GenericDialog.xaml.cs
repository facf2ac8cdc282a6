/*
 * Shows any MVVM Light view model as this window's DataContext, owned by the main window only when
 * that window has already loaded.
 */
using System.Windows;
using GalaSoft.MvvmLight;


namespace XamDataTreeEx
{
    /// <summary>
    /// Interaction logic for GenericDialog.xaml
    /// </summary>
    public partial class GenericDialog : Window
    {
        ViewModelBase vm;

        public GenericDialog(ViewModelBase _vm)
        {
            vm = _vm;

            if (Application.Current.MainWindow.IsLoaded)
            {
                Owner = Application.Current.MainWindow;
            }

            InitializeComponent();
            this.DataContext = vm;
        }
    }
}
