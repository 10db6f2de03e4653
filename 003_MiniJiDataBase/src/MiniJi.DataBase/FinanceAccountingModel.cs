/*
 * Defines the bookkeeping entry row that the LINQ to SQL context stores. It holds an amount, two
 * account numbers and a category number as ints, plus a description and a time. Setters follow the
 * shared pattern: compare with the field, and only on a difference raise PropertyChanging, write,
 * then raise PropertyChanged through BaseModel. Id is generated by the database on insert and
 * synced back after SubmitChanges. The other columns are saved exactly as assigned.
 */
using System;
using System.Data.Linq.Mapping;

namespace MiniJi.DataBase
{
    [Table]
    public class FinanceAccountingModel
        : BaseModel<FinanceAccountingModel>
    {
        private int _id;
        private int _incomeAccount;
        private int _expenditureAccount;
        private int _categoryID;
        private decimal _amount;
        private string _desc;
        private DateTime _createTime;

        /// <summary>
        /// Holds 0 for an unsaved entry. AutoSync.OnInsert writes the generated identity back once
        /// the insert succeeds.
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

        /// <summary>
        /// Plain int column without association mapping, so the context does not load the related
        /// row or verify that the number matches an existing Id.
        /// </summary>
        [Column]
        public int IncomeAccount
        {
            get { return _incomeAccount; }
            set
            {
                // Assigning the current value returns early and raises no events.
                if (_incomeAccount != value)
                {
                    NotifyPropertyChanging("IncomeAccount", this);
                    _incomeAccount = value;
                    NotifyPropertyChanged("IncomeAccount", this);
                }
            }
        }

        [Column]
        public int ExpenditureAccount
        {
            get { return _expenditureAccount; }
            set
            {
                if (_expenditureAccount != value)
                {
                    NotifyPropertyChanging("ExpenditureAccount", this);
                    _expenditureAccount = value;
                    NotifyPropertyChanged("ExpenditureAccount", this);
                }
            }
        }

        /// <summary>
        /// Like the account columns, this is only a number. Nothing here ties it to
        /// CategoryModel.Id.
        /// </summary>
        [Column]
        public int CategoryID
        {
            get { return _categoryID; }
            set
            {
                if (_categoryID != value)
                {
                    NotifyPropertyChanging("CategoryID", this);
                    _categoryID = value;
                    NotifyPropertyChanged("CategoryID", this);
                }
            }
        }

        [Column]
        public decimal Amount
        {
            get { return _amount; }
            set
            {
                // Decimal comparison ignores trailing zeros, so changing 25.5 to 25.50 is treated
                // as no change.
                if (_amount != value)
                {
                    NotifyPropertyChanging("Amount", this);
                    _amount = value;
                    NotifyPropertyChanged("Amount", this);
                }
            }
        }

        /// <summary>
        /// Nvarchar(200) sets the column width when the table is created from this mapping.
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
        public DateTime CreateTime
        {
            get { return _createTime; }
            set
            {
                // Compared by ticks only; the time is not set automatically and stays
                // default(DateTime) unless assigned.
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
