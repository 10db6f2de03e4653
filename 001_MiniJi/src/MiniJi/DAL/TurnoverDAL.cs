/*
 * Reads the turnover list on a new thread for each call, so the caller returns at once; the result
 * is published under GetFinancialAccountString to registered observers.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Threading;
using MiniJi.Common.AsynDataObservable;
using MiniJi.Models;

namespace MiniJi.DAL
{
    public partial class TurnoverDAL:DataBaseOperater
    {
        /// <summary>
        /// Observers match on this string; TurnoverVM.Notify has a case with the same literal.
        /// </summary>
        public const string GetFinancialAccountString = "GetFinancialAccount";

        public void GetFinancialAccount(TurnoverParam param)
        {
            Thread thread = new Thread(new ParameterizedThreadStart((_) =>
            {
                base.ReadFromDataBase<TurnoverParam, List<TurnoverModel>>(GetFinancialAccountString, GetFinancialAccountFromDB, param);
            }));

            thread.Start();
        }
    }
}
