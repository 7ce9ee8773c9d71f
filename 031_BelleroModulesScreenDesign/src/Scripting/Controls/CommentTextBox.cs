/*
 * A text box whose template shows a column of "//" markers beside the text, one per text line.
 * After the template is applied and on every text change, it compares the current LineCount with
 * the cached _lineCount. It rebuilds the marker text only when that count has changed.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public class CommentTextBox : TextBox
    {
        private const string CommentIndicator = "//";

        private TextBlock _commentIndicatorPart;
        private int _lineCount;

        static CommentTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommentTextBox), new FrameworkPropertyMetadata(typeof(CommentTextBox)));
        }

        public override void OnApplyTemplate()
        {
            // This is null when the template has no such TextBlock, and SetCommentLines then does
            // nothing.
            _commentIndicatorPart = GetTemplateChild("PART_CommentIndicator") as TextBlock;
            SetCommentLines();

            base.OnApplyTemplate();
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            SetCommentLines();
            base.OnTextChanged(e);
        }

        private void SetCommentLines()
        {
            if (_commentIndicatorPart == null)
            {
                return;
            }
            // Skips the rebuild when the line count is unchanged, so typing within a line does not
            // touch the marker text.
            if (Equals(_lineCount, LineCount))
            {
                return;
            }
            _lineCount = LineCount;
            _commentIndicatorPart.Text = GetCommentLinesText();
        }

        private string GetCommentLinesText()
        {
            // Counts every line of the text, the same count the cache is keyed on; with no layout
            // yet the count can be -1 or 0, which still yields one marker.
            int count = Math.Max(LineCount, 1);

            if (count is 0 or 1)
            {
                return CommentIndicator;
            }

            // The capacity is exact: for 3 lines with a two-character newline, (3 - 1) * (2 + 2) +
            // 2 = 10 characters, which is three markers joined by two newlines.
            var builder = new StringBuilder((count - 1) * (Environment.NewLine.Length + CommentIndicator.Length) + CommentIndicator.Length);

            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    builder.Append(Environment.NewLine);
                }
                builder.Append(CommentIndicator);
            }

            return builder.ToString();
        }
    }
}
