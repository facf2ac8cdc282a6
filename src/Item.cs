/*
 * Models one tick-box node of a tri-state tree. Ticking a node pushes the value down through its
 * descendants and makes each ancestor re-derive its state as ticked, unticked or null for a mix.
 * Children must be added first and Initialize then called on the top node, which links parents and
 * derives the starting states. Accepted and Differences count leaves by walking the subtree on
 * each read. An Accepted notification raised at a leaf is re-raised by every ancestor, so bound
 * counts refresh.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;

namespace XamDataTreeEx
{
    public class Item : INotifyPropertyChanged
    {
        #region Properties
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Stays null until the parent's Initialize links it, so before that a tick changes no
        /// ancestor.
        /// </summary>
        private Item Parent;

        private bool? _isChecked = false;
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Only this setter and a tick passed down from a parent mark a node dirty, and only
                // for acceptable differences, even when the value is unchanged. VerifyCheckState
                // calls SetIsChecked directly, so derived parent states never set IsDirty.
                SetIsChecked(value, true, true);
                if (AcceptableDifference)
                {
                    this.IsDirty = true;
                }
                
            }
        }

        public bool AcceptableDifference { get; private set; }
        public bool CanAcceptChildren { get; private set; }
        public bool IsChange { get; private set; }
        public int DifferencesID { get; set; }
        public bool IsDirty { get; set; }

        public string KeyData { get; private set; }

        public string Name { get; private set; }

        public ObservableCollection<Item> Children { get; private set; }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
            }
        }

        /// <summary>
        /// Recomputed from the whole subtree on every read; e.g. with children aaa ticked and bbb
        /// not, the node above them reports 1.
        /// </summary>
        public int Accepted
        {
            get { return CountTotalAccepted(this); }
        }
        /// <summary>
        /// Counts leaves with IsChange, also recomputed on each read.
        /// </summary>
        public int Differences
        {
            get { return CountTotalDifferences(this); }
        }
        #endregion

        #region Constructor
        public Item(string name, bool isEnabled, bool initialState)
        {
            Name = name;
            Children = new ObservableCollection<Item>();
            Children.CollectionChanged += Children_CollectionChanged;
            PropertyChanged += Difference_PropertyChanged;

            // Runs after the handlers are wired, so a true initial state raises IsChecked and,
            // since there are no children yet, Accepted too. False changes nothing because the
            // field already holds false.
            IsChecked = initialState;
            IsEnabled = isEnabled;
            IsExpanded = true;
        }

        /// <summary>
        /// Name is "DisplayData [SubData]" when SubData is non-empty, e.g. "xxx [yy]". IsChecked is
        /// assigned before any handler is wired, so the initial state raises no Accepted and does
        /// not mark the item dirty.
        /// </summary>
        public Item(CompareBilling record)
        {
            if (!string.IsNullOrEmpty(record.SubData))
                Name = string.Format("{0} [{1}]", record.DisplayData, record.SubData);
            else
                Name = record.DisplayData;

            // Only acceptable differences are enabled; the IsEnabled setter raises no change
            // notification.
            IsEnabled = record.AcceptableDifference;
            AcceptableDifference = record.AcceptableDifference;
            CanAcceptChildren = record.CanAcceptChildren;
            IsChange = record.IsChange;
            _isChecked = record.Accepted;
            DifferencesID = record.DifferencesID;
            KeyData = record.KeyData;

            IsExpanded = false;

            Children = new ObservableCollection<Item>();
            Children.CollectionChanged += Children_CollectionChanged;
            PropertyChanged += Difference_PropertyChanged;

        }
        #endregion

        #region Two-way Binding Tick Boxes
        /// <summary>
        /// Must be called after children are added. It links every descendant to its parent and
        /// fixes check states bottom-up, so each parent sees its children's final state. A child is
        /// linked after its own Initialize, so no ancestor is derived again before its turn.
        /// </summary>
        public void Initialize()
        {
            foreach (var child in Children)
            {
                child.Initialize();
                child.Parent = this;
            }

            // Verify that the check-state is correct according to children's checkboxes
            if (Children.Count > 0)
            {
                VerifyCheckState();
            }
        }
        /// <summary>
        /// A tick or untick passes down to every descendant; the parent then derives its state again.
        /// </summary>
        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (_isChecked != value)
            {
                _isChecked = value;
                // A null state is never pushed down; only a definite tick or untick overwrites
                // descendants.
                if (updateChildren && value.HasValue)
                {
                    foreach (var child in Children)
                    {
                        // updateParent is false here so the parent is not re-derived once per
                        // child; this node re-derives its own parent once, after the loop.
                        child.SetIsChecked(value, true, false);
                        // The child is marked dirty even when it already held the value, but its
                        // own subtree is visited only when its value changed.
                        if (child.AcceptableDifference)
                        {
                            child.IsDirty = true;
                        }
                    }
                }
                if (updateParent && Parent != null)
                {
                    Parent.VerifyCheckState();
                }
                // Raised after children and ancestors are updated, and only when the value
                // changed; for a leaf this also raises Accepted through
                // Difference_PropertyChanged.
                FirePropertyChanged("IsChecked");
            }
        }
        private void VerifyCheckState()
        {
            bool? state = null;
            // Derives the state from the children's: all true gives true, all false gives false,
            // and any mix such as true then false gives null at the first mismatch.
            for (var i = 0; i < Children.Count; ++i)
            {
                bool? current = Children[i].IsChecked;
                if (i == 0)
                {
                    state = current;
                }
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }

            // updateChildren is false so a derived state never overwrites children, while
            // updateParent carries the change upward until an ancestor's state stays the same or
            // the top is reached.
            SetIsChecked(state, false, true);
        }
        #endregion

        public int CountTotalDifferences(Item node)
        {
            int count = 0;

            // A node with no children counts itself; otherwise only leaves below it count. E.g.
            // root over xxx over aaa and bbb, both with IsChange, gives 2, and xxx itself is not
            // counted.
            if (node.Children.Count == 0)
            {
                if (node.IsChange)
                {
                    count = 1;
                }
            }
            else
            {
                for (var i = 0; i < node.Children.Count; ++i)
                {
                    if (node.Children[i].Children.Count == 0)
                    {
                        if (node.Children[i].IsChange)
                        {
                            count++;
                        }
                    }
                    else
                    {
                        count += CountTotalDifferences(node.Children[i]);
                    }
                }
            }

            return count;
        }
        public int CountTotalAccepted(Item node)
        {
            int count = 0;

            if (node.Children.Count == 0)
            {
                if (node.IsChecked == true)
                {
                    count = 1;
                }
            }
            else
            {
                for (var i = 0; i < node.Children.Count; ++i)
                {
                    if (node.Children[i].Children.Count == 0)
                    {
                        if (node.Children[i].IsChecked == true)
                        {
                            count++;
                        }
                    }
                    else
                    {
                        // Reads the child's Accepted, which runs this same count on that child.
                        count += node.Children[i].Accepted;
                    }
                }
            }

            return count;
        }

        #region Events

        /// <summary>
        /// Subscribes each added child so its Accepted notifications reach Item_PropertyChanged
        /// here, and unsubscribes removed ones.
        /// </summary>
        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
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
        /// Re-raises a child's Accepted as this node's own, so one leaf change climbs through each
        /// ancestor in turn.
        /// </summary>
        public void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Accepted")
            {
                FirePropertyChanged("Accepted");
            }
        }
        public void Difference_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Hooked to this item's own PropertyChanged, so sender is this item; a parent's
            // derived IsChecked raises no Accepted here, since its count arrives from its
            // children.
            if ((sender as Item).Children.Count == 0) //Only need to watch Leaf nodes
            {
                if (e.PropertyName == "IsChecked")
                {
                    FirePropertyChanged("Accepted");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
