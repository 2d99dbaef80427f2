/*
 * Checks an Entry's text against an email pattern on every edit, exposing the outcome through the
 * read-only IsValid property and colouring the text black or red; attaching subscribes to
 * TextChanged and detaching unsubscribes.
 */
using System.Text.RegularExpressions;

namespace GallaVik.Behaviour
{
    /// <summary>
    /// Email validator behaviour
    /// </summary>
    public class EmailValidatorBehavior : Behavior<Entry>
    {
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(nameof(IsValid), typeof(bool), typeof(EmailValidatorBehavior), default(bool));
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        private const string emailRegex = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            IsValid = Regex.IsMatch(e.NewTextValue ?? string.Empty, emailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            ((Entry)sender).TextColor = IsValid ? Colors.Black : Colors.Red;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
