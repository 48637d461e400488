/*
 * Helpers that flash WPF controls by animating a fresh SolidColorBrush's colour and assigning it
 * to the control. BorderFlash pulses a border red, and ButtonFlash_Green pulses a button's
 * background light green. Each call builds its own brush, so flashes on different controls never
 * share animation state.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System;
using System.Security.Cryptography;
using System.Windows.Controls.Primitives;
using Application = System.Windows.Application;
using Path = System.IO.Path;
using MessageBox = System.Windows.MessageBox;
using Ralrero;

namespace Ralrero.PG {
    class Anime {
        public static void BorderFlash(Border myborder) {
            //边框闪动变换颜色  
            myborder.BorderBrush = System.Windows.Media.Brushes.Green;            

            DoubleAnimation animation = new DoubleAnimation();
            animation.From = 0;
            animation.To = 1;
            animation.Duration = new Duration(TimeSpan.FromSeconds(3));
            animation.AutoReverse = false;
            animation.RepeatBehavior = new RepeatBehavior(2);

            ThicknessAnimation thickness = new ThicknessAnimation();
            thickness.Duration = TimeSpan.FromSeconds(2);
            thickness.FillBehavior = FillBehavior.HoldEnd;
            thickness.From = new Thickness(0, 0, 0, 0);
            thickness.To = new Thickness(2, 2, 2, 2);
            thickness.RepeatBehavior = new RepeatBehavior(3);
            thickness.AutoReverse = true;


            DoubleAnimation baojin = new DoubleAnimation();  
            baojin.From = 0;
            baojin.To = 1;
            baojin.Duration = TimeSpan.FromSeconds(1);
            baojin.AutoReverse = true;
            thickness .RepeatBehavior = new RepeatBehavior(5);



            ColorAnimation colorAnimation = new ColorAnimation();
            colorAnimation.To = Colors.Orange;
            //设置动画的速度    
            colorAnimation.Duration = TimeSpan.FromSeconds(1);   //过程一秒钟
            AnimationClock animationClock = colorAnimation.CreateClock();


            SolidColorBrush myBrush =
            new SolidColorBrush(Colors.Transparent);
            // The colour goes from transparent to red in 0.5 s, and AutoReverse brings it back, so
            // one iteration takes 1 s. Three repeats make 3 s, ending on transparent.
            ColorAnimation myColorAnimation = new ColorAnimation(Colors.Transparent, Colors.Red, new Duration(TimeSpan.FromSeconds(0.5)));
            myColorAnimation.AutoReverse = true;
            myColorAnimation.RepeatBehavior = new RepeatBehavior(3);
            // The animation starts on the brush before it is attached, so the border picks the
            // brush up already running.
            myBrush.BeginAnimation(SolidColorBrush.ColorProperty, myColorAnimation);
            myborder.BorderBrush = myBrush;

        }
        /// <summary>
        /// The colour goes from transparent to light green in 1 s and back, so each iteration takes
        /// 2 s. Three repeats give 6 s, ending transparent, and the button's previous background is
        /// not restored.
        /// </summary>
        public static void ButtonFlash_Green(Button myButton) {
            SolidColorBrush myBrush = new SolidColorBrush(Colors.Transparent);

            ColorAnimation myColorAnimation = new ColorAnimation(
            Colors.Transparent, Colors.LightGreen, new Duration(TimeSpan.FromSeconds(1)));

            myColorAnimation.AutoReverse = true;
            myColorAnimation.RepeatBehavior = new RepeatBehavior(3);
            myBrush.BeginAnimation(SolidColorBrush.ColorProperty, myColorAnimation);
            myButton.Background = myBrush;

        }
    }
    
}//namespace end
