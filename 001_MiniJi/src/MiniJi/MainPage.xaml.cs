/*
 * Hosts the main panorama page and receives Messenger requests from view models: navigation, work
 * posted to the UI dispatcher, showing or hiding the progress bar, and going back. It also keeps
 * the navigation view's arrow and rotate animations in step with the panorama's position. An arrow
 * tap plays a scroll storyboard for panorama index 1 or 2. The storyboard's Completed handler then
 * sets the panorama's DefaultItem and re-attaches the arrow handler. For swipes, the selected
 * index is recorded when manipulation starts and compared when it completes, either to choose a
 * rotate animation or to reset DefaultItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using GalaSoft.MvvmLight.Messaging;
using MiniJi.Common;
using MiniJi.Common.UILib;

namespace MiniJi
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Panorama index captured at the start of each swipe; DoManipulationCompleted compares it
        /// with the index after the swipe.
        /// </summary>
        private int _selectedIndex = 1;

        public MainPage()
        {
            InitializeComponent();

            Loaded += DoLoad;
            Unloaded += DoUnload;

            //页面事件
            Messenger.Default.Register<Uri>(this, "token_navigation", (uri) => { NavigationService.Navigate(uri); });
            // Any Action sent with this token runs on the page's UI thread, so view models can
            // update the UI from other threads.
            Messenger.Default.Register<Action>(this, "token_uidispatcher", (action) => { Dispatcher.BeginInvoke(action); });
            Messenger.Default.Register<bool>(this, "token_progressbar", (IsShow) => { ProgressBarEx.Show(IsShow); });
            // The bool payload is ignored: any message on this token goes back, deferred through
            // the dispatcher, and only when the back stack has an entry.
            Messenger.Default.Register<bool>(this, "token_goback", (goBack) =>
            {
                Dispatcher.BeginInvoke(() =>
                {
                    if (NavigationService.CanGoBack)
                    {
                        NavigationService.GoBack();
                    }
                });
            });
        }

        //页面加载
        private void DoLoad(object sender, RoutedEventArgs e)
        {
            // DoArrowClick detaches this handler while an animation runs, so repeated taps cannot
            // start overlapping scrolls.
            NavigationViewElement.ArrowElement.MouseLeftButtonUp += DoArrowClick;
        }

        //页面卸载
        private void DoUnload(object sender, RoutedEventArgs e)
        {
            // After the first unload, later Loaded events no longer reach DoLoad.
            this.Loaded -= new RoutedEventHandler(DoLoad);
            this.Unloaded -= new RoutedEventHandler(DoUnload);
        }

        //当前面板右点击箭头,直接加载动画滚动
        private void DoArrowClick(object sender, MouseButtonEventArgs e)
        {
            // Detached first so taps during the animation are ignored; every path re-attaches it,
            // either at once in default or in the Completed handler.
            NavigationViewElement.ArrowElement.MouseLeftButtonUp -= DoArrowClick;
           switch (PanoramaElement.SelectedIndex)
            {
                // Index 1 scrolls left and ends on item 2; index 2 scrolls right and ends on item
                // 1; any other index only restores the handler.
                case 1:
                    NavigationViewElement.RotateLeftAnimation.Begin();
                    ScrollLeftAnimation.Begin();
                    // The Completed handler unsubscribes itself, so it runs once per tap.
                    ScrollLeftAnimation.Completed += ScrollLeftAnimation_Completed;
                    break;
                case 2:
                    NavigationViewElement.RotateRightAnimation.Begin();
                    ScrollRightAnimation.Begin();
                    ScrollRightAnimation.Completed += ScrollRightAnimation_Completed;
                    break;
                default:
                    NavigationViewElement.ArrowElement.MouseLeftButtonUp += DoArrowClick;
                    break;
            }
        }

        //左滑动画完成
        private void ScrollLeftAnimation_Completed(object sender, EventArgs e)
        {
            ScrollLeftAnimation.Stop();
            ScrollLeftAnimation.Completed -= ScrollLeftAnimation_Completed;

            // Stopping the storyboard returns the animated values to their base, so DefaultItem
            // must move to item 2 for the panorama to rest there.
            PanoramaElement.DefaultItem = PanoramaElement.Items[2];

            NavigationViewElement.ArrowElement.MouseLeftButtonUp += DoArrowClick;
        }

        //右滑动画完成
        private void ScrollRightAnimation_Completed(object sender, EventArgs e)
        {
            ScrollRightAnimation.Stop();
            ScrollRightAnimation.Completed -= ScrollRightAnimation_Completed;

            PanoramaElement.DefaultItem = PanoramaElement.Items[1];

            NavigationViewElement.ArrowElement.MouseLeftButtonUp += DoArrowClick;
        }

        /// <summary>
        /// 全景滑动完毕后的事件响应方法
        /// </summary>
        /// <param name="sender">Panorama控件</param>
        /// <param name="e">滑动事件参数</param>
        private void DoManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            Panorama panorama;
            bool movedRight; //判断是否向右移动

            panorama = sender as Panorama;

            // Positive X means the finger ended to the right of where the swipe began.
            movedRight = e.TotalManipulation.Translation.X > 0; //以起点为判断的基准点

            // Example: starting at index 1, a right swipe resets DefaultItem to item 1, while a
            // left swipe that changes the item plays RotateLeftAnimation; index 2 mirrors this.
            switch (_selectedIndex)
            {
                case 1:
                    if (movedRight)
                    {
                        panorama.DefaultItem = panorama.Items[1];   //避免滑动到某一个Item后再返回到原来的位置时，会丢失该Item的ListBox上下文菜单
                    }
                    else
                    { //判断移到下一个Item
                        // No rotation when the swipe snaps back and SelectedIndex is still the
                        // starting index.
                        if (_selectedIndex != panorama.SelectedIndex)
                        {
                            this.NavigationViewElement.RotateLeftAnimation.Begin();  //更换Item时，执行变形动画效果
                        }
                    }
                    break;
                case 2:
                    if (!movedRight)
                    {
                        panorama.DefaultItem = panorama.Items[2];
                    }
                    else
                    {
                        if (_selectedIndex != panorama.SelectedIndex)
                        {
                            this.NavigationViewElement.RotateRightAnimation.Begin();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 全景控件滑动开始事件响应方法
        /// </summary>
        /// <param name="sender">Panorama控件</param>
        /// <param name="e">滑动事件参数</param>
        private void DoManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            // Recorded before the move so the completed handler can tell whether the item changed.
            _selectedIndex = (sender as Panorama).SelectedIndex;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            //页面显示时隐藏进度条
            ProgressBarEx.Show(false);
        }
    }
}
