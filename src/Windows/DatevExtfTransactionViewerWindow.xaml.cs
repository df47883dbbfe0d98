/*
 * Shows a DATEV EXTF transaction log in a read-only rich text box. The raw text is split into
 * records at '#', the first ';' field of each record is spaced into groups, and the records are
 * sorted, joined by newlines and kept in originalText. A search redraws that text, paints every
 * case-insensitive match yellow, then scrolls to the first match.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace SelteFen.Windows
{
    /// <summary>
    /// Interaction logic for DatevExtfTransactionViewerWindow.xaml
    /// </summary>
    public partial class DatevExtfTransactionViewerWindow
        : Window
    {
        /// <summary>
        /// The formatted and sorted log, set once in the constructor; every search starts again
        /// from it, which is what clears the previous search's highlights.
        /// </summary>
        private string originalText;

        public DatevExtfTransactionViewerWindow(string inputText)
        {
            InitializeComponent();
            originalText = FormatAndSortTransactionLog(inputText);
            DisplayText(originalText);
        }

        /// <summary>
        /// Method that adds hyphens to the first block within each line (split by ';').
        /// </summary>
        /// <param name="inputText">The raw text input.</param>
        /// <returns>The formatted string.</returns>
        private string FormatAndSortTransactionLog(string inputText)
        {
            // Split lines using the separator '#'
            var lines = inputText.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(row =>
                {
                    // Empty pieces between '#' separators are dropped, so a trailing '#' adds no
                    // blank line; each record is then split into its ';' fields.
                    var mainParts = row.Split(';');

                    // A record without any ';' is returned untouched and later sorts by its whole
                    // text, since that is its only field.
                    if (mainParts.Length > 1) // Ensure there are blocks to process
                    {
                        // Format the first block as TransactionID
                        var formattedFirstBlock = FormatTransactionId(mainParts[0]);
                        // The remaining fields are joined back unchanged. Sorting then compares
                        // this formatted first field with the default string comparison, and then
                        // the second field; a record with a single field uses an empty second key.
                        return formattedFirstBlock + ";" + string.Join(";", mainParts.Skip(1));
                    }

                    return row; // Return unchanged if there are no blocks
                })
                .OrderBy(row => row.Split(';')[0]) // Sort by the first block
                .ThenBy(row => row.Split(';').Length > 1 ? row.Split(';')[1] : "") // Sort by the second block
                .ToList();

            // Join all lines back into a single string
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Adds hyphens to the transaction ID for better readability.
        /// </summary>
        /// <param name="transactionId">The transaction ID as a string.</param>
        /// <returns>The formatted transaction ID with hyphens.</returns>
        private string FormatTransactionId(string transactionId)
        {
            // Ensure the transaction ID is long enough
            if (transactionId.Length >= 31)
            {
                // IDs of 31 or more characters are grouped 6-1-8-8-8, e.g.
                // "aaaaaabccccccccddddddddeeeeeeee" becomes "aaaaaa-b cccccccc dddddddd eeeeeeee";
                // characters after the 31st are not carried over.
                return transactionId.Substring(0, 6) + "-" +
                       transactionId.Substring(6, 1) + " " +
                       transactionId.Substring(7, 8) + " " +
                       transactionId.Substring(15, 8) + " " +
                       transactionId.Substring(23, 8);
            }

            return transactionId; // Return unchanged if the ID is too short
        }

        private void DisplayText(string text)
        {
            // Clear the RichTextBox and add the text
            richTextBox.Document.Blocks.Clear();
            // The whole log goes into one Run inside one Paragraph, so indices into the document's
            // plain text match the character counts that GetTextPointerAtOffset walks.
            richTextBox.Document.Blocks.Add(new Paragraph(new Run(text)));
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            string searchText = searchBox.Text;
            // Empty or whitespace-only input returns early and leaves the current highlights in
            // place.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return;
            }

            HighlightAllOccurrences(searchText);
        }

        private void HighlightAllOccurrences(string searchText)
        {
            // Reset the RichTextBox to the original unmodified text
            DisplayText(originalText);

            // Define the range for the content of richTextBox
            var textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            string richText = textRange.Text;

            // Finde alle Vorkommen mit IndexOf (case-insensitive)
            int startIndex = 0;
            while ((startIndex = richText.IndexOf(searchText, startIndex, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                // Finde die TextPointer für die Highlight-Position
                var startPointer = GetTextPointerAtOffset(richTextBox.Document.ContentStart, startIndex);
                var endPointer = GetTextPointerAtOffset(startPointer, searchText.Length);

                // A pointer is null when the walk runs past the end of the content, and that match
                // is then skipped.
                if (startPointer != null && endPointer != null)
                {
                    // Markiere den Text (erstelle eine neue TextRange)
                    var highlightRange = new TextRange(startPointer, endPointer);
                    // Applying a background splits the Run, but later matches still resolve
                    // because GetTextPointerAtOffset adds up text across runs.
                    highlightRange.ApplyPropertyValue(TextElement.BackgroundProperty, Brushes.Yellow);
                }

                // Jumping past the whole match keeps matches from overlapping: "aa" in "aaaa"
                // gives two highlights, and in "aaa" only one.
                startIndex += searchText.Length; // Setze die Suche fort
            }

            // Options: Scroll to the first match
            ScrollToFirstMatch(searchText);
        }

        private void ScrollToFirstMatch(string searchText)
        {
            var textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            int index = textRange.Text.IndexOf(searchText, StringComparison.OrdinalIgnoreCase);

            if (index >= 0)
            {
                // Hole den TextPointer und scrolle
                var pointer = GetTextPointerAtOffset(richTextBox.Document.ContentStart, index);
                if (pointer != null)
                {
                    richTextBox.ScrollToVerticalOffset(richTextBox.VerticalOffset + pointer.GetCharacterRect(LogicalDirection.Forward).Top);
                }
            }
        }

        // Hilfsmethode: Ermittle einen TextPointer bei einem bestimmten Offset
        private TextPointer GetTextPointerAtOffset(TextPointer start, int offset)
        {
            // Counts only characters inside text runs and steps over element boundaries. For
            // example, offset 5 with a 3-character run followed by a 10-character run subtracts 3
            // and lands 2 characters into the second run; offset 0 returns start itself.
            TextPointer current = start;

            while (offset > 0 && current != null)
            {
                if (current.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    int textRunLength = current.GetTextRunLength(LogicalDirection.Forward);
                    if (offset <= textRunLength)
                    {
                        return current.GetPositionAtOffset(offset);
                    }

                    offset -= textRunLength;
                }

                current = current.GetNextContextPosition(LogicalDirection.Forward);
            }

            return current;
        }
    }
}
