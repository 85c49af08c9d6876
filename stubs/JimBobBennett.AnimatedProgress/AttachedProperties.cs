// Stand-in for the JimBobBennett.AnimatedProgress package (not served by any registry here):
// setting AnimatedProgress moves the ProgressBar's Progress to it. The animation itself is a
// renderer's and is not rebuilt, so the bar takes the value at once.
using Xamarin.Forms;

namespace JimBobBennett.AnimatedProgress
{
    public static class AttachedProperties
    {
        public static readonly BindableProperty AnimatedProgressProperty =
            BindableProperty.CreateAttached("AnimatedProgress", typeof(double), typeof(AttachedProperties), 0.0, propertyChanged: OnAnimatedProgressChanged);

        public static readonly BindableProperty AnimatedProgressAnimationTimeProperty =
            BindableProperty.CreateAttached("AnimatedProgressAnimationTime", typeof(int), typeof(AttachedProperties), 800);

        public static readonly BindableProperty AnimatedProgressEasingProperty =
            BindableProperty.CreateAttached("AnimatedProgressEasing", typeof(string), typeof(AttachedProperties), default(string));

        public static double GetAnimatedProgress(BindableObject target) => (double)target.GetValue(AnimatedProgressProperty);

        public static void SetAnimatedProgress(BindableObject target, double value) => target.SetValue(AnimatedProgressProperty, value);

        public static int GetAnimatedProgressAnimationTime(BindableObject target) => (int)target.GetValue(AnimatedProgressAnimationTimeProperty);

        public static void SetAnimatedProgressAnimationTime(BindableObject target, int value) => target.SetValue(AnimatedProgressAnimationTimeProperty, value);

        public static string GetAnimatedProgressEasing(BindableObject target) => (string)target.GetValue(AnimatedProgressEasingProperty);

        public static void SetAnimatedProgressEasing(BindableObject target, string value) => target.SetValue(AnimatedProgressEasingProperty, value);

        static void OnAnimatedProgressChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ProgressBar progressBar)
            {
                // Neither the animation time nor the easing is read here, though the package
                // animates the bar to the new value with both.
                progressBar.Progress = (double)newValue;
            }
        }
    }
}
