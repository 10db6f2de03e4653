/*
 * Holds a bindable account category with its name, ID and type, plus a plain list of second-level
 * categories. The three scalar setters raise PropertyChanged on every assignment, even when the
 * value has not changed. SecondCategories and the members of SecCategory raise nothing, so
 * replacing the list or editing a child does not update bound views.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

namespace MiniJi.Models.NewRecordModel
{
    /// <summary>
    /// 帐目类型
    /// </summary>
    public class Category : INotifyPropertyChanged
    {
        /// <summary>
        /// 名字
        /// </summary>
        private string _categoryName;

        /// <summary>
        /// 名字
        /// </summary>
        public string CategoryName
        {
            get { return _categoryName; }
            set
            {
                _categoryName = value;
                // The string must match the property name exactly, or bindings will not pick up
                // the change.
                NotifyPropertyChanged("CategoryName");
            }

        }

        /// <summary>
        /// ID
        /// </summary>
        private int _categoryID;

        /// <summary>
        /// ID
        /// </summary>
        public int CategoryID
        {
            get { return _categoryID; }
            set
            {
                _categoryID = value;
                NotifyPropertyChanged("CategoryID");
            }
        }

        /// <summary>
        /// 帐目类型  0:收入  1:支出  2:转账
        /// </summary>
        private int _categoryType;

        /// <summary>
        /// 帐目类型  0:收入  1:支出  2:转账
        /// </summary>
        public int CategoryType
        {
            get { return _categoryType; }
            set
            {
                _categoryType = value;
                NotifyPropertyChanged("CategoryType");
            }
        }

        /// <summary>
        /// 集合
        /// </summary>
        public List<SecCategory> SecondCategories
        {
            // Stays null until a list is assigned, so readers must handle a category without
            // children.
            get;
            set;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // Checks for subscribers first, because invoking the event with no handlers attached
            // would throw a null reference.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// 二级分类
    /// </summary>
    public class SecCategory
    {
        public string SecCategoryName
        {
            get;
            set;
        }

        public int SecCategoryID
        {
            get;
            set;
        }
    }
}
