/*
 * Holds one billing comparison record as a bindable object. Each property setter stores a new
 * value and raises PropertyChanged with that property's name, and assigning a value equal to the
 * current one raises nothing. The view model builds these records and turns each into a tree Item,
 * and KeyData decides where each record lands in that tree. On apply, the user's tick is written
 * back into Accepted on the record whose DifferencesID matches a changed leaf.
 */
using System;
using System.ComponentModel;

namespace XamDataTreeEx
{
    public class CompareBilling : INotifyPropertyChanged
    {
        private string _displayData;
        public string DisplayData
        {
            get { return _displayData; }
            set
            {
                // The != test on strings compares contents with ordinal rules, so assigning an
                // equal but separate string instance raises no event, while a change between null
                // and any string does.
                if (_displayData != value)
                {
                    _displayData = value;
                    FirePropertyChanged("DisplayData");
                }
            }
        }
        private string _subData;
        public string SubData
        {
            get { return _subData; }
            set
            {
                if (_subData != value)
                {
                    _subData = value;
                    FirePropertyChanged("SubData");
                }
            }
        }
        private bool _acceptableDifference;
        public bool AcceptableDifference
        {
            get { return _acceptableDifference; }
            set
            {
                if (_acceptableDifference != value)
                {
                    _acceptableDifference = value;
                    FirePropertyChanged("AcceptableDifference");
                }
            }
        }
        private bool _canAcceptChildren;
        public bool CanAcceptChildren
        {
            get { return _canAcceptChildren; }
            set
            {
                if (_canAcceptChildren != value)
                {
                    _canAcceptChildren = value;
                    FirePropertyChanged("CanAcceptChildren");
                }
            }
        }
        private bool _isChange;
        public bool IsChange
        {
            get { return _isChange; }
            set
            {
                if (_isChange != value)
                {
                    _isChange = value;
                    FirePropertyChanged("IsChange");
                }
            }
        }
        /// <summary>
        /// DifferencesID is the lookup key used on apply, where the first record with a matching ID
        /// is updated, so later records sharing that ID are left unchanged.
        /// </summary>
        private int _differencesID;
        public int DifferencesID
        {
            get { return _differencesID; }
            set
            {
                if (_differencesID != value)
                {
                    _differencesID = value;
                    FirePropertyChanged("DifferencesID");
                }
            }
        }
        private bool _accepted;
        public bool Accepted
        {
            get { return _accepted; }
            set
            {
                if (_accepted != value)
                {
                    _accepted = value;
                    FirePropertyChanged("Accepted");
                }
            }
        }
        private string _keyDefinition;
        public string KeyDefinition
        {
            get { return _keyDefinition; }
            set
            {
                if (_keyDefinition != value)
                {
                    _keyDefinition = value;
                    FirePropertyChanged("KeyDefinition");
                }
            }
        }
        /// <summary>
        /// KeyData is a dot-separated key, and a record's parent key is derived from it by dropping
        /// trailing segments, e.g. "D.1" gives "D".
        /// </summary>
        private string _keyData;
        public string KeyData
        {
            get { return _keyData; }
            set
            {
                if (_keyData != value)
                {
                    _keyData = value;
                    FirePropertyChanged("KeyData");
                }
            }
        }
        private string _comparison;
        public string Comparison
        {
            get { return _comparison; }
            set
            {
                if (_comparison != value)
                {
                    _comparison = value;
                    FirePropertyChanged("Comparison");
                }
            }
        }


        #region Constructors
        /// <summary>
        /// Leaves strings null, flags false and DifferencesID zero until the setters are used.
        /// </summary>
        public CompareBilling()
        {
        }

        /// <summary>
        /// Assigns through the setters in declaration order; no handler can be attached before
        /// construction ends, so none of these assignments reaches a listener.
        /// </summary>
        public CompareBilling(string displayData, string subData, bool acceptableDifference, bool canAcceptChildren, bool isChange, int differencesID, bool accepted, string keyDefinition, string keyData,
                              string comparison)
        {
            DisplayData = displayData;
            SubData = subData;
            AcceptableDifference = acceptableDifference;
            CanAcceptChildren = canAcceptChildren;
            IsChange = isChange;
            DifferencesID = differencesID;
            Accepted = accepted;
            KeyDefinition = keyDefinition;
            KeyData = keyData;
            Comparison = comparison;
        }
        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;
        protected void FirePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and the call is skipped; the name passed must
            // equal the property name for a binding to refresh that property.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
