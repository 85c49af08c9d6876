/*
 * A StackLayout carrying start and end colors; no drawing happens in this class.
 */
using Xamarin.Forms;

namespace AutoServicio.Helpers
{
    public class GradientColorStack : StackLayout
    {
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
    }
}
