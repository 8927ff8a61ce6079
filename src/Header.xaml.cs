/*
 * Code-behind for a user control that only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CowsNBulls
{
    public partial class Header : UserControl
    {
        public Header()
        {
            InitializeComponent();
        }
    }
}
