using MiniJi.DAL;
using MiniJi.Common;
using MiniJi.Common.Interface;
using MiniJi.Models;
using GalaSoft.MvvmLight;
using MiniJi.Models.StatementModel;
using GalaSoft.MvvmLight.Command;
using MiniJi.Models.AccountModel;
using MiniJi.DataBase;
using MiniJi.Common.Messenger;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.Common.Exceptions;
using MiniJi.ViewModels.Model.AccountModel;

namespace MiniJi.ViewModels
{
    enum RunningAccountTypeByTime
    {
        DAY = 0,
        WEEK = 1,
        MONTH = 2
    }
}
