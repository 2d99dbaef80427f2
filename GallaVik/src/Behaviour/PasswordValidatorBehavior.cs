/*
 * Validates a password Entry by length alone. On each text change, IsValid is true only for text
 * of at least five characters, and the text turns black when valid or red otherwise.
 */
namespace GallaVik.Behaviour
{
    /// <summary>
    /// Password validation behaviour
    /// </summary>
    public class PasswordValidatorBehavior : Behavior<Entry>
    {
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(nameof(IsValid), typeof(bool), typeof(PasswordValidatorBehavior), default(bool));
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        /// <summary>
        /// Pattern for at least eight characters with a digit, a lowercase letter, an uppercase
        /// letter and one of the listed symbols.
        /// </summary>
        private const string passwordRegex = @"^.*(?=.{8,})(?=.*\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[!*@#$%^&+=]).*$";

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null or empty text is invalid; otherwise length decides, so four characters give
            // false and five give true.
            IsValid = (!string.IsNullOrEmpty(e.NewTextValue)) ? (e.NewTextValue.Length < 5 ? false : true) : false;
            ((Entry)sender).TextColor = IsValid ? Colors.Black : Colors.Red;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
