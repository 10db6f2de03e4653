/*
 * Holds bindable data for settings screens. SettingModel is itself a collection of
 * AccountSettingModel items and also carries an image path, a name and a description for its
 * entry. CategorySettingModel is a collection of its own type, so a category can hold child
 * categories while carrying its id, parent id, type, image, budget and default flag. In both
 * classes each notifying setter stores the value and then raises PropertyChanged with the
 * property's name, through a private helper that does nothing when no handler is subscribed.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;


namespace MiniJi.Models.SettingModel
{
    /// <summary>
    /// Listing INotifyPropertyChanged again here makes subscribers who go through the interface
    /// attach to the public PropertyChanged event declared below, which is the event these setters
    /// raise.
    /// </summary>
    public class SettingModel : ObservableCollection<AccountSettingModel>, INotifyPropertyChanged
    {
        private string _ImgUrl;
        public string ImgUrl
        {
            get { return _ImgUrl; }
            // Every assignment raises the notification, even when the new value equals the old
            // one.
            set
            {
                _ImgUrl = value;
                NotifyPropertyChanged("ImgUrl");
            }
        }

        private string _SettingName;
        public string SettingName
        {
            get { return _SettingName; }
            set
            {
                _SettingName = value;
                NotifyPropertyChanged("SettingName");
            }
        }

        private string _Desc;
        public string Desc
        {
            get { return _Desc; }
            set
            {
                _Desc = value;
                NotifyPropertyChanged("Desc");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the event into a local first means a handler removed between the null check
            // and the call cannot lead to invoking null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Because the class is a collection of its own type, an instance can contain subcategories.
    /// ParentCategoryID is a separate stored id and is not derived from that nesting.
    /// </summary>
    public class CategorySettingModel : ObservableCollection<CategorySettingModel>, INotifyPropertyChanged
    {
        private int _Id;
        public int Id
        {
            get { return _Id; }
            set
            {
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        private string _CateName;
        public string CateName
        {
            get { return _CateName; }
            set
            {
                _CateName = value;
                NotifyPropertyChanged("CateName");
            }
        }
        private int _Type;
        public int Type
        {
            get { return _Type; }
            set
            {
                _Type = value;
                NotifyPropertyChanged("Type");
            }
        }
        private int _ParentCategoryID;
        public int ParentCategoryID
        {
            get { return _ParentCategoryID; }
            set
            {
                _ParentCategoryID = value;
                NotifyPropertyChanged("ParentCategoryID");
            }
        }
        private int _Classification;
        public int Classification
        {
            get { return _Classification; }
            set
            {
                _Classification = value;
                NotifyPropertyChanged("Classification");
            }
        }
        private string _ImageUrl;
        public string ImageUrl
        {
            get { return _ImageUrl; }
            set
            {
                _ImageUrl = value;
                NotifyPropertyChanged("ImageUrl");
            }
        }
        private decimal _BudgetAmount;
        public decimal BudgetAmount
        {
            get { return _BudgetAmount; }
            set
            {
                _BudgetAmount = value;
                NotifyPropertyChanged("BudgetAmount");
            }
        }
        /// <summary>
        /// BudgetTime, like CreateTime further down, is a plain auto-property that raises no
        /// PropertyChanged, so a bound control won't see later changes to it.
        /// </summary>
        public int BudgetTime { get; set; }
        private string _Desc;
        public string Desc
        {
            get { return _Desc; }
            set
            {
                _Desc = value;
                NotifyPropertyChanged("Desc");
            }
        }
        private bool _isDefault;
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                _isDefault = value;
                NotifyPropertyChanged("IsDefault");
            }
        }
        public DateTime CreateTime { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }


}
