/*
 * View model for the turnover filter form. Its Loading command fills the account and category pick
 * lists and the date range from the shared TurnoverVM obtained through ViewModelLocator, and
 * clears the keyword. Until Loading runs, the sources are null and the dates are
 * DateTime.MinValue. Every property raises a change notification so bound controls update.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MiniJi.Models;
using System.Collections.ObjectModel;
using System;

namespace MiniJi.ViewModels.TurnoverFloder
{
	/// <summary>
	/// 流水查询 报表
	/// </summary>
	public class TurnoverFilterVM : ViewModelBase
	{
		#region 构造函数
		/// <summary>
		/// The constructor sets nothing; all state comes from InitData when the view fires Loading.
		/// </summary>
		public TurnoverFilterVM()
		{

		}
		#endregion

		#region 关键字段
		/// <summary>
		/// Cached so the Loading getter hands out the same command instance every time.
		/// </summary>
		ICommand _loading;

		/// <summary>
		/// 开始日期
		/// </summary>
		private DateTime _startDateTime;

		/// <summary>
		/// 结束日期
		/// </summary>
		private DateTime _endDateTime;

		/// <summary>
		/// 关键字
		/// </summary>
		private string _turnKeyWord;

		/// <summary>
		/// 账户数据源
		/// </summary>
		private ObservableCollection<KeyValueModel> _accountSource;

		/// <summary>
		/// 类别数据源
		/// </summary>
		private ObservableCollection<KeyValueModel> _categorySource;
		#endregion

		#region 初始化命令
		/// <summary>
		/// New collections are created on every call, so adding or removing entries here never
		/// changes TurnoverVM's own lists.
		/// </summary>
		private void InitData()
		{
			///账户
			AccountSource = new ObservableCollection<KeyValueModel>();
			// The new collection is assigned before it is filled, so each Add is reported to the
			// bound view through CollectionChanged.
			foreach (var item in ViewModelLocator.Instance.TurnoverVM.AllAccountItems)
			{
				AccountSource.Add(item);
			}

			///类别
			CategorySource = new ObservableCollection<KeyValueModel>();
			foreach (var item in ViewModelLocator.Instance.TurnoverVM.AllCategoryItems)
			{
				CategorySource.Add(item);
			}

			// The filter opens with the date range already in use on the turnover screen.
			StartDateTime = ViewModelLocator.Instance.TurnoverVM.StartDateTime;
			EndDateTime=ViewModelLocator.Instance.TurnoverVM.EndDateTime;
			// The keyword is reset to empty on every load, not carried over from TurnoverVM.
			TurnKeyWord = "";
		}
		#endregion

		#region 命令
		/// <summary>
		/// 初始化命令
		/// </summary>
		public ICommand Loading
		{
			// The RelayCommand is created on the first read and reused after that; it has no
			// CanExecute check, so it can always run.
			get { return _loading ?? (_loading = new RelayCommand(InitData)); }
		}
		#endregion

		#region 绑定源
		/// <summary>
		/// 账户数据源
		/// </summary>
		public ObservableCollection<KeyValueModel> AccountSource
		{
			get
			{
				return _accountSource;
			}
			set
			{
				_accountSource = value;
				RaisePropertyChanged("AccountSource");
			}
		}

		/// <summary>
		/// 类别数据源
		/// </summary>
		public ObservableCollection<KeyValueModel> CategorySource
		{
			get
			{
				return _categorySource;
			}
			set
			{
				_categorySource = value;
				RaisePropertyChanged("CategorySource");
			}
		}

		/// <summary>
		/// 开始日期
		/// </summary>
		public DateTime StartDateTime
		{
			get
			{
				return _startDateTime;
			}
			set
			{
				_startDateTime = value;
				RaisePropertyChanged("StartDateTime");
			}
		}

		/// <summary>
		/// 结束日期
		/// </summary>
		public DateTime EndDateTime
		{
			get
			{
				return _endDateTime;
			}
			set
			{
				_endDateTime = value;
				RaisePropertyChanged("EndDateTime");
			}
		}

		/// <summary>
		/// 关键字
		/// </summary>
		public string TurnKeyWord
		{
			get
			{
				return _turnKeyWord;
			}
			set
			{
				_turnKeyWord = value;
				RaisePropertyChanged("TurnKeyWord");
			}
		}
		#endregion
	}
}
