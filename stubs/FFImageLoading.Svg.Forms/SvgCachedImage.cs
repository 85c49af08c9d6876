// Stand-in for the FFImageLoading.Svg.Forms package (not served by any registry here): a plain
// image view. Loading and drawing the SVG is a renderer's work and is not rebuilt.
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : Image
    {
    }
}
