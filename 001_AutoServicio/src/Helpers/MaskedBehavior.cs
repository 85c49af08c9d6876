using System.Collections.Generic;
using Xamarin.Forms;

namespace AutoServicio.Helpers
{
    /// <summary>
    /// Formats the typed digits with a Mask such as "(XXX)XXX-XXXX", where each X takes one
    /// character and the other characters are put in as the text reaches them.
    /// </summary>
    public class MaskedBehavior : Behavior<Entry>
    {
        private string mask = string.Empty;
        private IDictionary<int, char> positions;

        public string Mask
        {
            get { return mask; }
            set
            {
                mask = value;
                SetPositions();
            }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void SetPositions()
        {
            positions = new Dictionary<int, char>();
            for (int i = 0; i < Mask.Length; i++)
            {
                if (Mask[i] != 'X')
                {
                    positions.Add(i, Mask[i]);
                }
            }
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            string text = entry.Text;

            if (string.IsNullOrWhiteSpace(text) || positions == null)
            {
                return;
            }

            // Only the characters the mask takes are kept; the literals are put back in place.
            var raw = new System.Text.StringBuilder();
            foreach (char c in text)
            {
                if (!positions.Values.Contains(c))
                {
                    raw.Append(c);
                }
            }

            var formatted = new System.Text.StringBuilder();
            int index = 0;
            for (int i = 0; i < Mask.Length && index < raw.Length; i++)
            {
                formatted.Append(positions.ContainsKey(i) ? positions[i] : raw[index++]);
            }

            if (entry.Text != formatted.ToString())
            {
                entry.Text = formatted.ToString();
            }
        }
    }
}
