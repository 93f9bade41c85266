/*
 * Label that shows its Content as text, with every case-insensitive occurrence of HighlightWord
 * painted in HighlightForeground, which is red by default. A change to either property or to
 * Content, and applying the template, all call SetHighlight, which rebuilds the Inlines of the
 * TextBlock named PART_TextBlock in the control's template. Before the template is applied that
 * part cannot be found and SetHighlight does nothing, so the call from OnApplyTemplate is what
 * renders the first text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CyveNo
{
    /// <summary>
    /// 高亮的label
    /// </summary>
    public class HighlightLabel : Label
    {
        public static DependencyProperty HighlightForegroundProperty;
        public static DependencyProperty HighlightWordProperty;

        static HighlightLabel()
        {
            HighlightForegroundProperty = DependencyProperty.Register("HighlightForeground",
            typeof(Brush),
            typeof(HighlightLabel),
            new PropertyMetadata(new SolidColorBrush(Colors.Red), OnHighlightForegroundChanged));

            HighlightWordProperty = DependencyProperty.Register("HighlightWord", typeof(string),
            typeof(HighlightLabel),
            new PropertyMetadata(string.Empty, OnHighlightWordChanged));

            // Points the default style key at this type so the control takes its template from the
            // style defined for HighlightLabel; SetHighlight only has an effect when that template
            // has a TextBlock named PART_TextBlock.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HighlightLabel),
            new FrameworkPropertyMetadata(typeof(HighlightLabel)));
        }

        /// <summary>
        /// 高亮文字的颜色
        /// </summary>
        public Brush HighlightForeground
        {
            get { return (Brush)GetValue(HighlightForegroundProperty); }
            set { SetValue(HighlightForegroundProperty, value); }
        }

        private static void OnHighlightForegroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var label = sender as HighlightLabel;
            label.SetHighlight();
        }

        /// <summary>
        /// 高亮的文字
        /// </summary>
        public string HighlightWord
        {
            get { return (string)GetValue(HighlightWordProperty); }
            set { SetValue(HighlightWordProperty, value); }
        }

        private static void OnHighlightWordChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var label = sender as HighlightLabel;
            label.SetHighlight();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            SetHighlight();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            SetHighlight();
        }

        private void SetHighlight()
        {
            var textBlock = this.GetTemplateChild("PART_TextBlock") as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // Regex.Escape makes the word match literally, so characters such as '.' or '(' are
            // not pattern syntax, and null counts as empty; an empty word matches with zero length
            // at every position, which splits the text into one-character runs but leaves it
            // looking the same.
            var regex = new Regex(Regex.Escape(this.HighlightWord ?? string.Empty), RegexOptions.IgnoreCase);
            var content = this.Content?.ToString() ?? string.Empty;
            var matchs = regex.Matches(content);
            var convertIndex = 0;
            var inlines = new List<Inline>();
            for (int i = 0; i < matchs.Count; i++)
            {
                //未能高亮的内容
                inlines.Add(new Run
                {
                    Text = content.Substring(convertIndex, matchs[i].Index - convertIndex)
                });

                // This sets convertIndex to the match's start. For content "abcab" and word "ab"
                // the matches sit at 0 and 3: the first pass adds an empty run and "ab", moving
                // convertIndex to 2; the second adds "c" and "ab", ending at 5, so no remainder
                // run follows.
                convertIndex += matchs[i].Index - convertIndex;

                //高亮的内容
                inlines.Add(new Run
                {
                    Text = matchs[i].Value,
                    Foreground = this.HighlightForeground,
                });

                convertIndex += matchs[i].Length;
            }

            //剩余的内容
            if (convertIndex != content.Length)
            {
                inlines.Add(new Run
                {
                    Text = content.Substring(convertIndex)
                });
            }

            // The whole Inlines collection is replaced on each call, so repeated calls do not
            // stack up runs.
            textBlock.Inlines.Clear();
            textBlock.Inlines.AddRange(inlines);
        }
    }
}
