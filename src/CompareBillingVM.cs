/*
 * Builds the tree of billing comparisons for a dialog and records the user's accept choices. The
 * constructor creates the commands and collections, then loads records into AllCompares, nests an
 * Item for each under a shared root by KeyData, and publishes the root in AllItems. A property
 * change on an item in AllItems sets IsDirty. Apply walks the tree and copies each dirty leaf's
 * tick back to its record, then sets DialogResult. Closing the window clears the collections, and
 * changes to collections and the tree go through the application dispatcher.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;
using System.Windows;

namespace XamDataTreeEx
{
    public class CompareBillingVM : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Top node created once per view model; Initialize is called on it only after every record
        /// has been attached below it.
        /// </summary>
        private Item root = new Item("All Billing Types", false, false);
        /// <summary>
        /// Receives an exception caught during load or apply instead of letting it propagate to the
        /// caller.
        /// </summary>
        public Exception Exception;

        private int? BillingCycleID { get; set; }
        private int? BillingCyclePhase { get; set; }
        private int? BillingModelID { get; set; }
        private string ComputerName { get; set; }

        private bool _isDirty;
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    RaisePropertyChanged(() => IsDirty);
                }
            }
        }


        //For the window close button
        private bool? _dialogResult;
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                if (_dialogResult != value)
                {
                    _dialogResult = value;
                    RaisePropertyChanged(() => DialogResult);
                }
            }
        }
        public bool IsApply = false;


        private ObservableCollection<CompareBilling> _allCompares;
        public ObservableCollection<CompareBilling> AllCompares
        {
            get { return _allCompares; }
            private set { _allCompares = value; }
        }
        private ObservableCollection<Item> _allItems;
        public ObservableCollection<Item> AllItems
        {
            get { return _allItems; }
            private set { _allItems = value; }
        }

        #region Commands
        public RelayCommand ApplyCommand { get; private set; }
        public RelayCommand CloseCommand { get; private set; }
        public RelayCommand<CancelEventArgs> WindowClosingCommand { get; private set; }
        #endregion

        #endregion


        #region Constructor
        public CompareBillingVM(int? billingCycleID, int? billingCyclePhase, int? billingModelID, string computerName)
        {
            BillingCycleID = billingCycleID;
            BillingCyclePhase = billingCyclePhase;
            BillingModelID = billingModelID;
            ComputerName = computerName;

            // Setup must run first, since ClearAll inside LoadAsWindow calls Clear on both
            // collections and AllItems needs its handler before the root is added.
            Setup();
            LoadAsWindow();
        }
        #endregion

        #region Methods
        private void Setup()
        {
            AddCommands();

            AllCompares = new ObservableCollection<CompareBilling>();
            AllItems = new ObservableCollection<Item>();

            AllItems.CollectionChanged += AllItems_CollectionChanged;
        }

        /// <summary>
        /// Only items placed directly in AllItems are watched; a change lower down arrives only
        /// when the root raises an event of its own.
        /// </summary>
        void AllItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Item item;

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    item = (Item)newItem;
                    item.PropertyChanged += Item_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems)
                {
                    item = (Item)oldItem;
                    item.PropertyChanged -= Item_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// Any property name counts, so the root re-raising Accepted or IsChecked marks the dialog
        /// dirty.
        /// </summary>
        public void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsDirty = true;
        }
        private void AddCommands()
        {
            ApplyCommand = new RelayCommand(() => ApplyCommandExecuted());
            CloseCommand = new RelayCommand(() => CloseCommandExecuted());
            WindowClosingCommand = new RelayCommand<CancelEventArgs>((args) => ConfirmClose(args));
        }
        private void LoadAsWindow()
        {
            try
            {
                //Will overwrite changes!
                ClearAll();

                //Initialize
                AllCompares = new ObservableCollection<CompareBilling>();

                //Test data
                Application.Current.Dispatcher.Invoke(delegate
                {
                    AllCompares.Add(new CompareBilling("xxx", "yy", false, true, true, 1, true, "dd", "D", "Comparison"));
                    AllCompares.Add(new CompareBilling("aaa", "", true, false, true, 2, true, "dd", "D.1", "Comparison"));
                    AllCompares.Add(new CompareBilling("bbb", "", true, false, true, 3, false, "dd", "D.2", "Comparison"));
                });

                // Dispatcher.Invoke is synchronous, so the records added above are already there.
                foreach (var record in AllCompares)
                {
                    Item item = new Item(record); //CompareBilling
                    // A record goes under the node whose KeyData equals its derived parent key,
                    // searched among nodes placed so far, so parents must come before children in
                    // AllCompares. Here "D" finds no node and joins the root, while "D.1" and
                    // "D.2" both reduce to "D" and nest beneath it.
                    if (!AddChildToParent(root, item, DropKeyEnd(record.KeyData)))
                    {
                        root.Children.Add(item); //Add to temp root node
                    }
                }

                //Add to observable collection so it shows in window
                Application.Current.Dispatcher.Invoke(delegate
                {
                    // Initialize links parents and derives check states before the root enters
                    // AllItems, so the handler here is not yet attached to the events it raises.
                    // With the sample data, aaa ticked and bbb not make xxx null, and the root
                    // becomes null as well.
                    root.Initialize();
                    AllItems.Add(root);
                });

                IsDirty = true;

            }
            catch (Exception e)
            {
                // A failed load is not rethrown: IsDirty is reset and the exception kept in
                // Exception.
                IsDirty = false;
                Exception = e;
            }
        }
    
        /// <summary>
        /// Precondition: key is non-null. It normally drops the last segment, e.g. "D.1" gives "D".
        /// When there are at least six segments, the fourth is "4" and the third equals the fifth,
        /// it keeps only the first three, e.g. "a.b.c.4.c.f" gives "a.b.c".
        /// </summary>
        string DropKeyEnd(string key)
        {
            string[] values = key.Split('.');
            if (values.Length >= 6 && values[2] == values[4] && values[3] == "4")
            {
                return string.Join(".", values.Take(3));
            }

            return string.Join(".", values.Take(values.Length - 1));
        }
        /// <summary>
        /// Depth-first search below target; target itself is never compared. The item is added
        /// once, under the first match, and the result tells whether it was placed.
        /// </summary>
        private bool AddChildToParent(Item target, Item item, string parentKeyData)
        {
            foreach (var node in target.Children)
            {
                if (string.Equals(node.KeyData, parentKeyData))
                {
                    //Insert node
                    Application.Current.Dispatcher.Invoke(delegate { node.Children.Add(item); });
                    return true;
                }
                else if (Application.Current.Dispatcher.Invoke(() => AddChildToParent(node, item, parentKeyData)))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Runs on the dispatcher and resets IsDirty; the root field keeps its children, since only
        /// the collections are emptied.
        /// </summary>
        private void ClearAll()
        {
            Application.Current.Dispatcher.Invoke(delegate
            {
                AllCompares.Clear();
                AllItems.Clear();
                IsDirty = false;
            });
        }

        private void ApplyCommandExecuted()
        {

            try
            {
                foreach (Item item in AllItems)
                {
                    UpdateIfIsAcceptableDifference(item);
                }

                IsDirty = false;
                IsApply = true;
                DialogResult = true;

            }
            catch (Exception e)
            {
                // Even after a failure the dialog result is set to true and IsApply is raised,
                // with the exception kept for the caller.
                IsDirty = false;
                DialogResult = true;
                IsApply = true;
                Exception = e;
            }
        }
        /// <summary>
        /// Only leaves are written back, so a parent's derived state is never stored; leaves not
        /// marked dirty leave their record's Accepted as it was.
        /// </summary>
        private void UpdateIfIsAcceptableDifference(Item node)
        {
            if (node.Children.Count == 0)
            {
                if (node.IsDirty)
                {
                    // A null check state is stored as false. First throws when no record has the
                    // leaf's DifferencesID, which stops the apply loop and lands in the catch.
                    AllCompares.First(c => c.DifferencesID == node.DifferencesID).Accepted = (node.IsChecked == true);
                }
            }
            else
            {
                foreach (Item n in node.Children)
                {
                    UpdateIfIsAcceptableDifference(n);
                }
            }
        }
        private void CloseCommandExecuted()
        {
            DialogResult = true;
        }
        /// <summary>
        /// Closing is never cancelled, and both collections are emptied, so the view model holds no
        /// records once the window closes.
        /// </summary>
        private void ConfirmClose(CancelEventArgs e)
        {
            ClearAll();
            IsDirty = false;
            e.Cancel = false;
        }

        #endregion
    }
}
