/*
 * Builds a CompareBillingVM and, only if its constructor recorded no exception, shows a sized
 * modal GenericDialog hosting a Tree, bracketed by StopWatch messages. Exceptions recorded by the
 * view model are rethrown.
 */
using System;
using System.Windows;

namespace XamDataTreeEx
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool isSaveAndExit = false;

                // Construction failures are stored in vm.Exception, not thrown, so the check below
                // decides whether the dialog opens.
                var vm = new CompareBillingVM(13, 1, 1, Environment.MachineName);
                if (vm.Exception == null)
                {
                    // Invoke runs synchronously, so exceptions thrown inside reach the catch
                    // below.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var tree = new Tree();

                        var dialog = new GenericDialog(vm);
                        dialog.Height = 450;
                        dialog.Width = 825;
                        dialog.MinHeight = 400;
                        dialog.MinWidth = 825;

                        dialog.Content = tree;

                        // ShowDialog blocks until closed, so true marks opening and false marks
                        // closing.
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "StopWatch");
                        dialog.ShowDialog();
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(false, "StopWatch");

                        if (vm.Exception != null)
                        {
                            throw vm.Exception;
                        }

                        isSaveAndExit = vm.IsApply;
                    });
                }
                else
                {
                    throw vm.Exception;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
