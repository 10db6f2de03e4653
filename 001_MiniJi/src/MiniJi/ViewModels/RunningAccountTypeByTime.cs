/*
 * Internal enum of three time spans, DAY, WEEK and MONTH, valued 0 to 2 from the shortest span.
 */
using MiniJi.DAL;
using MiniJi.Common;
using MiniJi.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MiniJi.DataBase;
using GalaSoft.MvvmLight.Messaging;

namespace MiniJi.ViewModels
{
    enum RunningAccountTypeByTime
    {
        DAY = 0,
        WEEK = 1,
        MONTH = 2
    }
}
