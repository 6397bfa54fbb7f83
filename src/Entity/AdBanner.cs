/*
 * Holds an advert banner for display: its loaded bitmap, its link URL and its search term.
 */
using System.Windows.Media.Imaging;

namespace Client.Entity
{
    public class AdBanner
    {
        public string LinkUrl { get; set; }

        public BitmapImage Image { get; set; }

        public string SearchTerm { get; set; }
    }
}
