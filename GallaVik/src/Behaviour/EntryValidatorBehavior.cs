/*
 * Sets a read-only IsValid on each text change of an Entry. When IsCheckEmpty is false, every
 * change sets IsValid true and leaves the text color alone. When it is true, null or empty text
 * sets IsValid false and turns the text red. Any other text turns it black and sets IsValid true.
 */
namespace GallaVik.Behaviour
{
    public class EntryValidatorBehavior : Behavior<Entry>
    {
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(nameof(IsValid),
            typeof(bool), typeof(EntryValidatorBehavior), default(bool));

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        /// <summary>
        /// Defaults to false, so the behavior accepts any text unless this is switched on.
        /// </summary>
        public static BindableProperty IsCheckEmptyProperty = BindableProperty.Create(nameof(IsCheckEmpty), typeof(bool), typeof(EntryValidatorBehavior), false);

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        public bool IsCheckEmpty
        {
            get { return (bool)GetValue(IsCheckEmptyProperty); }
            set { SetValue(IsCheckEmptyProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            if (IsCheckEmpty)
            {
                IsValid = !string.IsNullOrEmpty(e.NewTextValue);
                if (!IsValid)
                {
                    ((Entry)sender).TextColor = Colors.Red;
                    // Returning here stops the assignment below from overwriting the false result.
                    return;
                }
                else
                {
                    ((Entry)sender).TextColor = Colors.Black;
                }
            }
            IsValid = true;
        }
    }
}
