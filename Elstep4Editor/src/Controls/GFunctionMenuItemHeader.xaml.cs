/*
 * A Grid used as a menu item header that exposes one bindable GFunctionTemplateItem to its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using PELBEZA.ProgramFrame.DN4;
using Elstep_4_Editor.DataSources;

namespace Elstep_4_Editor.Controls
{
    /// <summary>
    /// Interaction logic for GFunctionMenuItemHeader.xaml
    /// </summary>
    public partial class GFunctionMenuItemHeader : Grid
    {

        /// <summary>
        /// Registered with no metadata, so the default is null and no change callback runs when the
        /// item is set.
        /// </summary>
        public static readonly DependencyProperty GFunctionItemProperty =
            DependencyProperty.Register("GFunctionItem", typeof(GFunctionTemplateItem), typeof(GFunctionMenuItemHeader), null);
        public GFunctionTemplateItem GFunctionItem
        {
            set { SetValue(GFunctionItemProperty, value); }
            get { return (GFunctionTemplateItem)GetValue(GFunctionItemProperty); }
        }


        public GFunctionMenuItemHeader()
        {
            InitializeComponent();
        }
    }
}
