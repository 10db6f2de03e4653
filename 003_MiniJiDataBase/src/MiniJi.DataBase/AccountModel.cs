/*
 * Defines the account row that the LINQ to SQL context stores. Each mapped property keeps its
 * value in a private field. When a new value differs from the current one, the setter raises
 * PropertyChanging, writes the field, then raises PropertyChanged through BaseModel. That order
 * means listeners hear of an edit before the field is overwritten and can read the new value after
 * it.
 */
using System;
using System.Data.Linq.Mapping;

namespace MiniJi.DataBase
{
    [Table]
    public class AccountModel
        : BaseModel<AccountModel>
    {
        private int _id;
        private string _name;
        private string _desc;
        private decimal _accountBalance;
        private bool _isDefault;
        private DateTime _createTime;

        /// <summary>
        /// The database generates Id on insert, and AutoSync.OnInsert copies it back into this
        /// object after SubmitChanges. Until then a new account holds the int default of 0.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int Id
        {
            get { return _id; }
            set
            {
                // An equal value returns early, so reassigning the same Id raises no events and
                // does not count as an edit.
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
                if (_name != value)
                {
                    NotifyPropertyChanging("Name", this);
                    _name = value;
                    NotifyPropertyChanged("Name", this);
                }
            }
        }

        /// <summary>
        /// DbType gives the column type Nvarchar(200) when a table is created from this mapping.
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
        public decimal AccountBalance 
        {
            get { return _accountBalance; }
            set
            {
                // Decimal equality ignores trailing zeros, so setting 10.00 while the balance
                // holds 10.0 raises no events.
                if (_accountBalance != value)
                {
                    NotifyPropertyChanging("AccountBalance", this);
                    _accountBalance = value;
                    NotifyPropertyChanged("AccountBalance", this);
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


        [Column]
        public DateTime CreateTime
        {
            get { return _createTime; }
            set
            {
                // DateTime comparison looks only at ticks, so a value that differs just in Kind
                // counts as unchanged.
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
