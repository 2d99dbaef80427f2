/*
 * Checks that an Entry's text equals the text of the Entry set in CompareToEntry, as for a
 * confirmation field. Attaching subscribes to the host Entry's TextChanged. Each change recomputes
 * the read-only IsValid and colors the host's text black on a match or red otherwise.
 * CompareToEntry must be set before the user types.
 */
using System;

namespace GallaVik.Behaviour
{
    public class CompareValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// The key stays private so only this class can write IsValid, while bindings read it
        /// through the public IsValidProperty.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(nameof(IsValid), typeof(bool), typeof(CompareValidationBehavior), default(bool));
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public static readonly BindableProperty CompareToEntryProperty =
            BindableProperty.Create(nameof(CompareToEntry), typeof(Entry), typeof(CompareValidationBehavior));

        public Entry CompareToEntry
        {
            get { return (Entry)GetValue(CompareToEntryProperty); }
            set { SetValue(CompareToEntryProperty, value); }
        }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null or empty compared text becomes string.Empty. "abc" against "abc" is valid and
            // "abc" against "abd" is not. Only edits to the host Entry re-run this check, not
            // edits to CompareToEntry.
            string firstEntryChars = string.IsNullOrEmpty(CompareToEntry.Text) ? string.Empty : CompareToEntry.Text;
            string secondEntryChars = e.NewTextValue;
            IsValid = firstEntryChars.Equals(secondEntryChars);
            ((Entry)sender).TextColor = IsValid ? Colors.Black : Colors.Red;
        }
    }
}
