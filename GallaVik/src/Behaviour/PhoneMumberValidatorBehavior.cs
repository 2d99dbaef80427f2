/*
 * On each text change, checks whether an Entry holds a phone number shaped like 555-555-5555,
 * optionally preceded by 1-. It stores the result in the read-only IsValid and colors the text
 * black on a match, red otherwise.
 */
using System.Text.RegularExpressions;

namespace GallaVik.Behaviour
{
    /// <summary>
    /// Phone number validator behaviour
    /// </summary>
    public class PhoneMumberValidatorBehavior : Behavior<Entry>
    {
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(nameof(IsValid), typeof(bool), typeof(EmailValidatorBehavior), default(bool));
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        /// <summary>
        /// \p{N} accepts any Unicode numeric character. With no anchors the pattern can match
        /// inside longer text, so "call 555-123-4567 now" passes.
        /// </summary>
        private const string emailRegex = @"(1-)?\p{N}{3}-\p{N}{3}-\p{N}{4}\b";

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null text is invalid without running the regex. The 250 ms timeout makes a slow
            // match throw RegexMatchTimeoutException.
            IsValid = e.NewTextValue != null && Regex.IsMatch(e.NewTextValue, emailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            ((Entry)sender).TextColor = IsValid ? Colors.Black : Colors.Red;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
