/*
 * Animates a budget balance element on the home page in response to Messenger messages. The
 * constructor registers this page for three tokens. A scale on "token_animation" changes the
 * element's vertical scale over two seconds, and a scale on "token_clearAnimation" sets it at
 * once. A bool on "token_showwarningAni" animates its background color. Each handler builds a new
 * Storyboard aimed at recBudgetBalanceScale, which must have a CompositeTransform as its
 * RenderTransform and be a Panel with a SolidColorBrush background for the property paths to
 * resolve.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;

using GalaSoft.MvvmLight.Messaging;

namespace MiniJi.Views
{
    using System.Windows.Media.Animation;
    using System.Windows.Media;
    public partial class HomeView : PhoneApplicationPage
    {

        #region Contructor
        public HomeView()
        {
            InitializeComponent();         
            //Messenger 注册（ 接收者为此View）
            Messenger.Default.Register<double>(this, "token_animation", (scale) =>
                {
                    DoBudgetBalanceAnimation(scale);
                });
            Messenger.Default.Register<bool>(this, "token_showwarningAni", (showWarning) =>
            {
                DoWarningIconDispalyAnimation(showWarning);
            });
            Messenger.Default.Register<double>(this, "token_clearAnimation", (scale) =>
            {
                DoClearBudgetBalanceAnimation(scale);
            });
        }
        #endregion

        /// <summary>
        /// ScaleY goes from 1 to scale over two seconds and always restarts from 1, not from the
        /// current scale; e.g. a scale of 0.4 ends at 40% of the layout height.
        /// </summary>
        private void DoBudgetBalanceAnimation(double scale)
        {
            Storyboard sb = new Storyboard();
            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame keyfram0 = new EasingDoubleKeyFrame();
            keyfram0.KeyTime = new System.TimeSpan();
            keyfram0.Value = 1;
            EasingDoubleKeyFrame keyfram1 = new EasingDoubleKeyFrame();
            // TimeSpan(days, hours, minutes, seconds): this key frame ends two seconds after the
            // start.
            keyfram1.KeyTime = new System.TimeSpan(0, 0, 0, 2);
            keyfram1.Value = scale;

            animation.KeyFrames.Add(keyfram0);
            animation.KeyFrames.Add(keyfram1);
            sb.Children.Add(animation);
            Storyboard.SetTarget(sb, recBudgetBalanceScale);
            Storyboard.SetTargetProperty(sb, new PropertyPath("(UIElement.RenderTransform).(CompositeTransform.ScaleY)"));
            sb.Begin();
        }

        /// <summary>
        /// Both key frames sit at time zero, so ScaleY jumps straight to scale with no visible
        /// transition.
        /// </summary>
        private void DoClearBudgetBalanceAnimation(double scale)
        {
            Storyboard sb = new Storyboard();
            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame keyfram0 = new EasingDoubleKeyFrame();
            keyfram0.KeyTime = new System.TimeSpan();
            keyfram0.Value = 1;
            EasingDoubleKeyFrame keyfram1 = new EasingDoubleKeyFrame();
            keyfram1.KeyTime = new System.TimeSpan(0, 0, 0, 0);
            keyfram1.Value = scale;

            animation.KeyFrames.Add(keyfram0);
            animation.KeyFrames.Add(keyfram1);
            sb.Children.Add(animation);
            Storyboard.SetTarget(sb, recBudgetBalanceScale);
            Storyboard.SetTargetProperty(sb, new PropertyPath("(UIElement.RenderTransform).(CompositeTransform.ScaleY)"));
            sb.Begin();
        }

        /// <summary>
        /// Both cases start from the same first color. True moves to the second color over two
        /// seconds, and false returns to the first color in 500 ms.
        /// </summary>
        private void DoWarningIconDispalyAnimation(bool showWarning)
        {
            Storyboard sb = new Storyboard();
            ColorAnimationUsingKeyFrames animation = new ColorAnimationUsingKeyFrames();
            EasingColorKeyFrame keyfram0 = new EasingColorKeyFrame();
            keyfram0.KeyTime = new System.TimeSpan();
            keyfram0.Value = Color.FromArgb(255, 32, 167, 212);

            EasingColorKeyFrame keyfram1 = new EasingColorKeyFrame();
            if (showWarning)
            {
                keyfram1.KeyTime = new System.TimeSpan(0, 0, 0, 2);
                keyfram1.Value = Color.FromArgb(255, 167, 25, 11);
            }
            else
            {
                keyfram1.KeyTime = new System.TimeSpan(0, 0, 0, 0, 500);
                keyfram1.Value = Color.FromArgb(255, 32, 167, 212);
            }

            animation.KeyFrames.Add(keyfram0);
            animation.KeyFrames.Add(keyfram1);
            sb.Children.Add(animation);

            // Same target as the scale animations, so the element's height and its color are
            // animated together.
            Storyboard.SetTarget(sb, recBudgetBalanceScale);
            Storyboard.SetTargetProperty(sb, new PropertyPath("(Panel.Background).(SolidColorBrush.Color)"));
            sb.Begin();
        }
    }
}
