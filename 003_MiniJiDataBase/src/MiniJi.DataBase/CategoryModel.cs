/*
 * Defines the category row that the LINQ to SQL context stores: name, numeric kind codes, a parent
 * reference, image, budget, description, flag and time. Each setter compares the new value with
 * its field. Only a real change raises PropertyChanging, writes the field and then raises
 * PropertyChanged through BaseModel. Reassigning an equal value is therefore silent and does not
 * mark the row as edited. Id is the only database-generated column; every other value stays as the
 * caller set it.
 */
using System;
using System.Data.Linq.Mapping;

namespace MiniJi.DataBase
{
    [Table]
    public class CategoryModel
        : BaseModel<CategoryModel>
    {
        private int _id;
        private string _name;
        private int _type;
        private int _parentCategoryId;
        private int _classification;
        private string _imageUrl;
        private decimal _budgetAmount;
        private int _budgetTime;
        private string _desc;
        private bool _isDefault;
        private DateTime _createTime;

        /// <summary>
        /// Generated by the database on insert and copied back after SubmitChanges by
        /// AutoSync.OnInsert. A category not yet saved reads 0.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    NotifyPropertyChanging("Id", this);
                    _id = value;
                    NotifyPropertyChanged("Id", this);
                }
            }
        }

        [Column]
        public string Name
        {
            get { return _name; }
            set
            {
                // String inequality compares contents, so replacing "Food" with an equal string is
                // silent, while null to "" counts as a change and raises both events.
                if (_name != value)
                {
                    NotifyPropertyChanging("Name", this);
                    _name = value;
                    NotifyPropertyChanged("Name", this);
                }
            }
        }

        /// <summary>
        /// Stored as a plain int; nothing in this class gives its values a meaning or restricts
        /// their range.
        /// </summary>
        [Column]
        public int Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    NotifyPropertyChanging("Type", this);
                    _type = value;
                    NotifyPropertyChanged("Type", this);
                }
            }
        }


        /// <summary>
        /// A plain int column with no association mapping, so the context neither loads the parent
        /// CategoryModel nor checks that the number matches an existing Id. An unset value stays 0.
        /// </summary>
        [Column]
        public int ParentCategoryID
        {
            get { return _parentCategoryId; }
            set
            {
                if (_parentCategoryId != value)
                {
                    // The event name must equal the property name exactly, including the capital
                    // ID, or listeners keyed on the property will not react.
                    NotifyPropertyChanging("ParentCategoryID", this);
                    _parentCategoryId = value;
                    NotifyPropertyChanged("ParentCategoryID", this);
                }
            }
        }

        [Column]
        public int Classification 
        {
            get { return _classification; }
            set
            {
                if (_classification != value)
                {
                    NotifyPropertyChanging("Classification", this);
                    _classification = value;
                    NotifyPropertyChanged("Classification", this);
                }
            }
        }

        /// <summary>
        /// Only the text is stored; nothing here checks or loads what it points to.
        /// </summary>
        [Column]
        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                if (_imageUrl != value)
                {
                    NotifyPropertyChanging("ImageUrl", this);
                    _imageUrl = value;
                    NotifyPropertyChanged("ImageUrl", this);
                }
            }
        }

        [Column]
        public decimal BudgetAmount
        {
            get { return _budgetAmount; }
            set
            {
                // Decimal equality ignores scale, so 50.0 and 50.00 are equal and the second
                // assignment raises nothing.
                if (_budgetAmount != value)
                {
                    NotifyPropertyChanging("BudgetAmount", this);
                    _budgetAmount = value;
                    NotifyPropertyChanged("BudgetAmount", this);
                }
            }
        }

        [Column]
        public int BudgetTime
        {
            get { return _budgetTime; }
            set
            {
                if (_budgetTime != value)
                {
                    NotifyPropertyChanging("BudgetTime", this);
                    _budgetTime = value;
                    NotifyPropertyChanged("BudgetTime", this);
                }
            }
        }

        /// <summary>
        /// DbType caps the column at Nvarchar(200) when the table is created from this mapping.
        /// </summary>
        [Column(DbType = "Nvarchar(200)")]
        public string Desc
        {
            get { return _desc; }
            set
            {
                if (_desc != value)
                {
                    NotifyPropertyChanging("Desc", this);
                    _desc = value;
                    NotifyPropertyChanged("Desc", this);
                }
            }
        }

        [Column]
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                if (_isDefault != value)
                {
                    NotifyPropertyChanging("IsDefault", this);
                    _isDefault = value;
                    NotifyPropertyChanged("IsDefault", this);
                }
            }
        }

        /// <summary>
        /// Not filled automatically; it keeps default(DateTime) unless the caller assigns a time
        /// before saving.
        /// </summary>
        [Column]
        public DateTime CreateTime
        {
            get { return _createTime; }
            set
            {
                // Only ticks are compared, so a time differing just in DateTimeKind is treated as
                // unchanged.
                if (_createTime != value)
                {
                    NotifyPropertyChanging("CreateTime", this);
                    _createTime = value;
                    NotifyPropertyChanged("CreateTime", this);
                }
            }
        }
    }
}
