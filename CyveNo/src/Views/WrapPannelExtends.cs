/*
 * Looks up two named template parts when a template is applied and subscribes to the panel part's
 * size changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views
{
    [TemplatePart(Name = ElementExpend, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = ElementPanel, Type = typeof(Panel))]
    public class WrapPannelExtends : Panel
    {
        private const string ElementExpend = "PART_Expend";
        private const string ElementPanel = "PART_WrapPanel";
        private FrameworkElement _elementExpand;
        private FrameworkElement _elementPanel;

        public override void OnApplyTemplate()
        {
            // Detach from the previous part first, so repeated template applications do not stack
            // handlers or keep the old part referenced.
            if (_elementPanel != null)
            {
                _elementPanel.SizeChanged -= ElementPanel_SizeChanged;
            }

            base.OnApplyTemplate();

            // The as cast yields null when a part is missing or has the wrong type, so both parts
            // are optional.
            _elementExpand = GetTemplateChild(ElementExpend) as FrameworkElement;
            _elementPanel = GetTemplateChild(ElementPanel) as Panel;

            if (_elementPanel != null)
            {
                _elementPanel.SizeChanged += ElementPanel_SizeChanged;
            }
        }
        private void ElementPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
