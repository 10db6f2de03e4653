/*
 * Holds one bindable budget row: category name, balance, spending and total kept as display
 * strings, a decimal progress value, and category id, level, type and parent id. Each setter
 * stores the value and raises PropertyChanged with the property's name, even when the value is
 * unchanged. The class also derives from ObservableCollection of its own type, so a row can hold
 * child rows of the same shape. Because it lists INotifyPropertyChanged again, interface
 * subscribers get the public event declared here. The collection's own Count and indexer
 * notifications go through ObservableCollection's separate event.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;


namespace MiniJi.Models.BudgetModel
{
    /// <summary>
    ///  预算列表
    /// </summary>
    public class BudgetItemsModel : ObservableCollection<BudgetItemsModel>, INotifyPropertyChanged
    {
        #region 二级类别名称
        private string _MenuText;
        public string MenuText
        {
            get
            {
                return _MenuText;
            }
            set
            {
                _MenuText = value;
                // The literal must match the property name exactly, or bound views will not
                // refresh this field.
                NotifyPropertyChanged("MenuText");
            }
        }
        #endregion

        #region 预算余额
        /// <summary>
        /// Stored as text, so any number formatting is done by whoever assigns it.
        /// </summary>
        private string _SurplusNum;
        public string SurplusNum
        {
            get
            {
                return _SurplusNum;
            }
            set
            {
                _SurplusNum = value;
                NotifyPropertyChanged("SurplusNum");
            }
        }
        #endregion

        #region 当前预算消费
        private string _Cost;
        public string Cost
        {
            get
            {
                return _Cost;
            }
            set
            {
                _Cost = value;
                NotifyPropertyChanged("Cost");
            }
        }
        #endregion

        #region 预算总额
        private string _BudgetNum;
        public string BudgetNum
        {
            get
            {
                return _BudgetNum;
            }
            set
            {
                _BudgetNum = value;
                NotifyPropertyChanged("BudgetNum");
            }
        }
        #endregion

        #region 图片图标
        private string _ImageIcon;
        public string ImageIcon
        {
            get
            {
                return _ImageIcon;
            }
            set
            {
                _ImageIcon = value;
                NotifyPropertyChanged("ImageIcon");
            }
        }
        #endregion

        #region 进度百分比
        /// <summary>
        /// Unlike the amount fields, the progress is a decimal, so it can drive a progress bar
        /// directly.
        /// </summary>
        private decimal _ProgressValue;
        public decimal ProgressValue
        {
            get
            {
                return _ProgressValue;
            }
            set
            {
                _ProgressValue = value;
                NotifyPropertyChanged("ProgressValue");
            }
        }  
        #endregion

        #region 类别ID

        private int _Id;

        /// <summary>
        ///  类别id
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
        #endregion      

        #region 级数
        private int _Classification;

        /// <summary>
        /// 级数
        /// </summary>
        public int Classification
        {
            get
            {
                return _Classification;
            }
            set
            {
                _Classification = value;
                NotifyPropertyChanged("Classification");
            }
        }
        #endregion

        #region 类别类型(收入 支出)
        /// <summary>
        /// Kept as a plain int; which values mean income and which mean payment is decided by the
        /// code that sets it.
        /// </summary>
        private int _Type;

        /// <summary>
        /// 类别类型(收入 支出)
        /// </summary>
        public int Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
                NotifyPropertyChanged("Type");
            }
        }
        #endregion

        #region 父类ID
        /// <summary>
        /// Links a row to its parent category by id.
        /// </summary>
        private int _ParentCategoryID;

        /// <summary>
        /// 上一级类别Id
        /// </summary>
        public int ParentCategoryID
        {
            get
            {
                return _ParentCategoryID;
            }
            set
            {
                _ParentCategoryID = value;
                NotifyPropertyChanged("ParentCategoryID");
            }
        }
        #endregion

        #region 属性变更通知
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This method raises only the event declared in this class, so it never reaches handlers
        /// attached to the base collection's event.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            // Skips raising when no handler is attached, since invoking a null delegate would
            // throw.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion     

    }
}
