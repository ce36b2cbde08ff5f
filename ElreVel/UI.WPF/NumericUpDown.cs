/*
 * Builds a number spinner in code: a text box bound both ways to Value, beside two repeat buttons
 * that add or subtract Increment. Every write to Value, whether typed, clicked or bound, goes
 * through the coerce callback, which clamps it between Minimum and Maximum.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ElreVel.UI.WPF
{
    /// <summary>
    /// A number box with up and down buttons, kept between Minimum and Maximum.
    /// </summary>
    public class NumericUpDown : UserControl
    {
        /// <summary>
        /// The coerce callback runs Clamp on each new value. With Minimum 0, Maximum 10 and Value
        /// 9.5, one click at Increment 1 gives 10.5, which is coerced to 10. Changing Minimum or
        /// Maximum later does not clamp Value again, because their metadata has no callback.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, (d, v) => ((NumericUpDown)d).Clamp((double)v)));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(NumericUpDown), new PropertyMetadata(double.MinValue));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(NumericUpDown), new PropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(nameof(Increment), typeof(double), typeof(NumericUpDown), new PropertyMetadata(1.0));

        public NumericUpDown()
        {
            var text = new TextBox { MinWidth = 50 };
            // The converter culture makes typed text parse with the user's decimal separator. Text
            // that fails to convert leaves Value unchanged.
            text.SetBinding(TextBox.TextProperty, new Binding(nameof(Value)) { Source = this, Mode = BindingMode.TwoWay, ConverterCulture = CultureInfo.CurrentCulture });
            var up = new RepeatButton { Content = "\u25B2", FontSize = 8 };
            up.Click += (s, e) => Value += Increment;
            var down = new RepeatButton { Content = "\u25BC", FontSize = 8 };
            down.Click += (s, e) => Value -= Increment;
            var buttons = new StackPanel();
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(text);
            Content = panel;
        }

        public double Increment
        {
            get => (double)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Returns object because the coerce callback expects one. When Minimum is greater than
        /// Maximum, the result is always Minimum.
        /// </summary>
        private object Clamp(double value)
        {
            return Math.Max(Minimum, Math.Min(Maximum, value));
        }
    }
}
