/*
 * A LINQ to SQL context over a SQL Server Compact file in isolated storage, with one table per
 * model class.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace MiniJi.DataBase.DBContext
{
    public class DBContext
        : DataContext
    {
        //定义数据库链接字符串。
        public static string DbConnectionString = @"Data Source=isostore:/MiniJi.sdf";

        /// <summary>
        /// Reads the static string at construction, so changing it affects only contexts created
        /// afterwards.
        /// </summary>
        public DBContext()
            : base(DbConnectionString)
        { }

        //数据库中的三张表
        public Table<AccountModel> AccountModels;
        public Table<CategoryModel> CategoryModels;
        public Table<FinanceAccountingModel> FinanceAccountingModels;
    }
}
