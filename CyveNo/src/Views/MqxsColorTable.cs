/*
 * Colour table for a WinForms ToolStrip renderer. Every background, image margin and separator
 * colour is the dark menu colour, and every item border and selection colour is the highlight
 * colour, so menus are drawn in two flat colours.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CyveNo.Views
{
    /// <summary>
    /// 视频右键菜单的配色：深色底（#2B2C3A），选中项 #6071DF，与菜单项的 MouseEnter/MouseLeave 配色一致
    /// </summary>
    public class MqxsColorTable : ProfessionalColorTable
    {
        private static readonly Color MenuBack = ColorTranslator.FromHtml("#2B2C3A");
        private static readonly Color MenuSelected = ColorTranslator.FromHtml("#6071DF");

        public override Color ToolStripDropDownBackground => MenuBack;
        public override Color MenuBorder => MenuBack;
        public override Color MenuItemBorder => MenuSelected;
        public override Color MenuItemSelected => MenuSelected;
        /// <summary>
        /// Begin and end use the same colour, so the selected item is a flat fill with no visible
        /// gradient.
        /// </summary>
        public override Color MenuItemSelectedGradientBegin => MenuSelected;
        public override Color MenuItemSelectedGradientEnd => MenuSelected;
        public override Color ImageMarginGradientBegin => MenuBack;
        public override Color ImageMarginGradientMiddle => MenuBack;
        public override Color ImageMarginGradientEnd => MenuBack;
        public override Color SeparatorDark => MenuBack;
        public override Color SeparatorLight => MenuBack;
    }
}
