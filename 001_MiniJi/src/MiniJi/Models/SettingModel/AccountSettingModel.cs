/*
 * Holds one account's id, name, description, balance, default flag and creation time for data
 * binding. Setting Name, Desc, AccountBalance, IsDefault or HasSingleMessage raises
 * PropertyChanged through NotifyPropertyChanged. The type is also an ObservableCollection of its
 * own type, and every change to that collection recomputes HasSingleMessage from the item count.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MiniJi.Models.SettingModel
{
    public class AccountSettingModel : ObservableCollection<AccountSettingModel>, INotifyPropertyChanged
    {
        /// <summary>
        /// Account ID
        /// </summary>
        private int _Id;
        public int Id
        {
            get { return _Id; }
            // Id raises no change notification, so a binding to it does not refresh when it is
            // reassigned; CreateTime behaves the same way.
            set { _Id = value; }
        }

        /// <summary>
        /// Account name
        /// </summary>
        private String _Name;
        public String Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        /// <summary>
        /// Account description
        /// </summary>
        private String _Desc;
        public String Desc
        {
            get { return _Desc; }
            set { _Desc = value; NotifyPropertyChanged("Desc"); }
        }

        /// <summary>
        /// Account balance
        /// </summary>
        private Decimal _AccountBalance;
        public Decimal AccountBalance
        {
            get { return _AccountBalance; }
            set { _AccountBalance = value; NotifyPropertyChanged("AccountBalance"); }
        }

        private bool _isDefault;

        /// <summary>
        /// whether Default
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                _isDefault = value;
                NotifyPropertyChanged("IsDefault");
            }
        }


        public DateTime CreateTime { get; set; }

        private bool _hasSingleMessage;
        public bool HasSingleMessage
        {
            get { return _hasSingleMessage; }
            set
            {
                _hasSingleMessage = value;
                NotifyPropertyChanged("HasSingleMessage");
            }
        }

        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            // This runs after the base has applied the change and raised CollectionChanged, so the
            // count is current: 0 or 1 item gives true, and adding a second item gives false.
            // Until the first change the flag keeps its default of false.
            HasSingleMessage = Items.Count <= 1;
        }

        /// <summary>
        /// Property Changed
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Because the class lists INotifyPropertyChanged itself, listeners that attach through
        /// that interface get this event, which is fed only by NotifyPropertyChanged, and not the
        /// collection's own Count and indexer notifications.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        /// <summary>
        /// Detect value change
        /// </summary>
        /// <param name="propertyName">PropertyName</param>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != _propertyChanged)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
