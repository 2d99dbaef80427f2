/*
 * Scans the HTML once, left to right: the text before each tag becomes a span styled by the bold,
 * italic and underline counts open at that point, and then the tag adjusts a count or adds a line
 * break. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;

namespace GallaVik.Converters
{
    /// <summary>
    /// Turns message HTML into a FormattedString: bold, italic and underline tags become span
    /// attributes, line-break and paragraph tags become new lines, links are underlined, other
    /// tags are dropped and entities decoded.
    /// </summary>
    public class HtmlLabelConverter : IValueConverter
    {
        /// <summary>
        /// Group 1 holds a closing slash, group 2 the tag name and group 3 a self-closing slash;
        /// attributes are skipped up to the first '&gt;'. For "&lt;br/&gt;" the groups are "", "br"
        /// and "/".
        /// </summary>
        static readonly Regex tagRegex = new Regex(@"<(/?)([a-zA-Z0-9]+)[^>]*?(/?)>", RegexOptions.Compiled);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var formatted = new FormattedString();
            var html = value as string ?? string.Empty;
            // Counts rather than flags let nesting work: in "<b><b>x</b>y</b>" the y stays bold
            // because bold is still 1 after the first close.
            int bold = 0, italic = 0, underline = 0, position = 0;
            foreach (Match tag in tagRegex.Matches(html))
            {
                AddSpan(formatted, html.Substring(position, tag.Index - position), bold, italic, underline);
                position = tag.Index + tag.Length;
                var closing = tag.Groups[1].Value == "/";
                // A self-closing tag such as "<b/>" leaves its count unchanged, and Math.Max below
                // keeps a stray closing tag from driving a count negative.
                var step = closing ? -1 : (tag.Groups[3].Value == "/" ? 0 : 1);
                switch (tag.Groups[2].Value.ToLowerInvariant())
                {
                    case "b":
                    case "strong":
                        bold = Math.Max(0, bold + step);
                        break;
                    case "i":
                    case "em":
                        italic = Math.Max(0, italic + step);
                        break;
                    case "u":
                    case "a":
                        underline = Math.Max(0, underline + step);
                        break;
                    case "br":
                        AddSpan(formatted, "\n", 0, 0, 0);
                        break;
                    case "p":
                    case "div":
                    case "li":
                        if (closing)
                            AddSpan(formatted, "\n", 0, 0, 0);
                        break;
                }
            }
            AddSpan(formatted, html.Substring(position), bold, italic, underline);
            return formatted;
        }

        static void AddSpan(FormattedString formatted, string text, int bold, int italic, int underline)
        {
            if (string.IsNullOrEmpty(text))
                return;
            // Each piece is decoded only after tag matching, so "&lt;b&gt;" shows as literal text
            // instead of starting bold.
            formatted.Spans.Add(new Span
            {
                Text = WebUtility.HtmlDecode(text),
                FontAttributes = (bold > 0 ? FontAttributes.Bold : FontAttributes.None) | (italic > 0 ? FontAttributes.Italic : FontAttributes.None),
                TextDecorations = underline > 0 ? TextDecorations.Underline : TextDecorations.None
            });
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
