/*
 * Builds the second-level report list for one category from the ReportingModel that an earlier
 * page stores under "SubReport" in the phone's application state. Each child record is copied and
 * given a day key built from its CreateDate. The copies are grouped by that key, and each group
 * becomes a SubReportModel in sourceitem.SubReport, which the view binds to. The constructor loads
 * the list once, and ResetSubReport rebuilds it on every call after the first. ShowEditDataCommand
 * hands a tapped record to the edit view model and then asks for navigation by message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Shell;
using MiniJi.Models;
using MiniJi.Models.ReportModel;

namespace MiniJi.ViewModels.ReportsViewModel
{
    /// <summary>
    /// 报表详细页面的ViewModel
    /// </summary>
    public class ReportDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// 分类名
        /// </summary>
        private string _categoryname;
        /// <summary>
        /// 菜单导航
        /// </summary>
        private ICommand _editDataCommand;
        /// <summary>
        /// 用于判断查看是否第一次进入该界面
        /// </summary>
        private bool bIsFirst = true;
        /// <summary>
        /// 数据来源数据类
        /// </summary>

        public Source sourceitem { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ReportDetailViewModel()
        {
            //显示报表条目二级
            sourceitem = new Source();
            // Without the key, CategoryName stays null and SubReport stays an empty collection.
            if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))
            {
                // The stored value is expected to be a ReportingModel with a non-null Children
                // list; the as cast yields null for any other type.
                var report = PhoneApplicationService.Current.State["SubReport"] as ReportingModel;
                CategoryName = report.CategoryName;//分类名
                if (report.Children.Count != 0)
                {
                    // The projection creates new ReportingModel objects, so setting Key does not
                    // change the objects held in application state. Key has no zero padding: month
                    // 3 and day 5 give "…3月5日".
                    var records = from reports in report.Children
                                  select new ReportingModel
                                  {
                                      CategoryId=reports.CategoryId,
                                      CategoryName = reports.CategoryName,
                                      ParentCategoryName = reports.ParentCategoryName,
                                      Percent = reports.Percent,
                                      Amount = reports.Amount,
                                      ImageUrl = reports.ImageUrl,
                                      CreateDate = reports.CreateDate,
                                      Desc = reports.Desc,
                                      AccountID = reports.AccountID,
                                      AccountName = reports.AccountName,
                                      FinancialAccountingID = reports.FinancialAccountingID,
                                      Type = reports.Type,
                                      ParentCategoryID = reports.ParentCategoryID,
                                      Key = reports.CreateDate.Year + "年" + reports.CreateDate.Month + "月" + reports.CreateDate.Day + "日"
                                  };//重组记录添加字段
                    // records is a lazy query. Any stops at the first element, and ToList then
                    // builds the full set that gets grouped.
                    if (records.Any())
                    {
                        // The groups come out in the order each key first appears among the
                        // children, not sorted by date, and each group keeps its records in their
                        // original order.
                        var groups = from s in records.ToList()
                                  group s by s.Key;
                        SubReportModel subReport;
                        foreach (var item in groups)
                        {
                            subReport = new SubReportModel();
                            subReport.DataTime = item.Key;
                            // Every record of that day is passed as an array, so each
                            // SubReportModel holds one day's entries.
                            subReport.AddRange(item.ToArray());//添加数量
                            // Each Add on the ObservableCollection raises its own change
                            // notification for the bound list.
                            sourceitem.SubReport.Add(subReport);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 分类名
        /// </summary>
        public string CategoryName
        {
            get
            {
                return _categoryname;
            }
            set
            {
                _categoryname = value;
                RaisePropertyChanged("CategoryName");
            }
        }
        /// <summary>
        /// 导航到报表记录编辑页面
        /// </summary>
        public ICommand ShowEditDataCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same instance.
                return _editDataCommand ?? (_editDataCommand = new RelayCommand<ReportingModel>(
                    (model) =>
                    {//在页面显示前必须先获取值
                        // A null parameter does nothing, so no navigation happens.
                        if (model != null)
                        {
                            ViewModelLocator.Instance.ReportEditVM.InitData(model);
                            // Only receivers registered with the "token_navigation" token get this
                            // URI.
                            Messenger.Default.Send(new Uri("/Views/ReportView/ReportEditView.xaml", UriKind.RelativeOrAbsolute), "token_navigation");
                        }
                    }));
            }
        }



        /// <summary>
        /// 子报表数据源类
        /// </summary>
        public class Source : INotifyPropertyChanged
        {
            /// <summary>
            /// Source wraps the collection so that replacing the whole collection raises
            /// PropertyChanged. The getter creates an empty collection on first access, so
            /// SubReport never returns null.
            /// </summary>
            private ObservableCollection<SubReportModel> _subreport;
            public ObservableCollection<SubReportModel> SubReport
            {
                get
                {
                    if (_subreport == null)
                    {
                        _subreport = new ObservableCollection<SubReportModel>();
                    }
                    return _subreport;
                }
                set
                {
                    _subreport = value;
                    // Replacing the collection notifies the view to rebind. Items added to an
                    // existing collection are announced by the ObservableCollection itself.
                    OnPropertyChanged("SubReport");
                }
            }
            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
        /// <summary>
        /// 结合收支显示，切换对应报表视图时候重新初始化报表详细
        /// </summary>
        public void ResetSubReport()
        {
            // The first call only clears the flag, because the constructor has just loaded the
            // same state. Every later call rebuilds the list.
            if (!bIsFirst)//非第一次
            {
                // The list is built in a fresh collection and assigned once at the end, so the
                // view rebinds a single time instead of seeing the old items cleared one by one.
                ObservableCollection<SubReportModel> subReports = new ObservableCollection<SubReportModel>();
                if (PhoneApplicationService.Current.State.ContainsKey("SubReport"))//判断是否存在，加载数据源
                {
                    var report = PhoneApplicationService.Current.State["SubReport"] as ReportingModel;
                    CategoryName = report.CategoryName;//获取到上一级传递过来的参数（分类名）
                    if (report.Children.Count != 0)
                    {
                        var records = from reports in report.Children
                                      select new ReportingModel
                                      {
                                          CategoryId = reports.CategoryId,
                                          CategoryName = reports.CategoryName,
                                          ParentCategoryName = reports.ParentCategoryName,
                                          Percent = reports.Percent,
                                          Amount = reports.Amount,
                                          ImageUrl = reports.ImageUrl,
                                          CreateDate = reports.CreateDate,
                                          Desc = reports.Desc,
                                          AccountID = reports.AccountID,
                                          AccountName = reports.AccountName,
                                          FinancialAccountingID = reports.FinancialAccountingID,
                                          Type = reports.Type,
                                          ParentCategoryID = reports.ParentCategoryID,
                                          Key = reports.CreateDate.Year + "年" + reports.CreateDate.Month + "月" + reports.CreateDate.Day + "日"
                                      };//重组记录添加字段
                        if (records.Any())
                        {
                            var groups = from s in records.ToList()
                                       group s by s.Key;
                            SubReportModel subReport;
                            foreach (var item in groups)
                            {
                                subReport = new SubReportModel();
                                subReport.DataTime = item.Key;
                                subReport.AddRange(item.ToArray());//添加数量
                                subReports.Add(subReport);
                            }
                        }
                    }
                    // This assignment sits inside the ContainsKey branch. If the key is missing,
                    // the previous list stays on screen.
                    sourceitem.SubReport = subReports;
                }
            }
            else
            {
                bIsFirst = false;//第一次进入时不重新加载
            }
        }
    }
}
