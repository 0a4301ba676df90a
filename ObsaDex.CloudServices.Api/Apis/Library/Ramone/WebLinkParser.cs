/*
 * Parses the value of an HTTP Link header into WebLink objects, each holding a target URI and its
 * relation types. ParseLinks first splits the header into links on commas, then splits each link's
 * tail into parameters on semicolons. Both splits go through SplitOutsideQuotes, which ignores
 * separators inside double quotes or angle brackets, so a comma in a URL or in a quoted rel list
 * does not break a link apart. Within each link, the text between the first '<' and the following
 * '>' becomes the target, and every rel parameter contributes its space-separated tokens.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ObsaDex.CloudServices.Api.Apis.Library.Ramone
{
    /// <summary>
    /// One link of a Link header: its target and its relation types.
    /// </summary>
    public class WebLink
    {
        public Uri HRef { get; set; }

        public IList<string> RelationTypes { get; set; }
    }

    /// <summary>
    /// Reads the value of a Link header, such as &lt;https://a.example/x&gt;; rel="update_auth next", &lt;/y&gt;; rel=prev.
    /// </summary>
    public static class WebLinkParser
    {
        /// <summary>
        /// Parses every link of the header. A relative target is resolved against baseUrl when one is
        /// given. Text that is not a link is skipped.
        /// </summary>
        public static IList<WebLink> ParseLinks(Uri baseUrl, string header)
        {
            var links = new List<WebLink>();
            // A null header is treated as empty. SplitOutsideQuotes still yields one empty part
            // for it, and that part is skipped below, so the result is an empty list.
            foreach (var part in SplitOutsideQuotes(header ?? string.Empty, ','))
            {
                // When there is no '<', start is -1 and the search for '>' begins at 0. That is a
                // valid index, and the check below drops the part anyway.
                var start = part.IndexOf('<');
                var end = part.IndexOf('>', start + 1);
                if (start < 0 || end < 0)
                {
                    continue;
                }

                var target = part.Substring(start + 1, end - start - 1).Trim();
                // Given a baseUrl, a relative target such as /y is resolved against it, while an
                // absolute target replaces it. Without a baseUrl, a relative target stays a
                // relative Uri.
                var link = new WebLink
                {
                    HRef = baseUrl != null ? new Uri(baseUrl, target) : new Uri(target, UriKind.RelativeOrAbsolute),
                    RelationTypes = new List<string>(),
                };

                // In ; rel="update_auth next", the first piece is empty and has no '=', so it is
                // ignored. The second piece is read as the rel parameter.
                foreach (var parameter in SplitOutsideQuotes(part.Substring(end + 1), ';'))
                {
                    var equals = parameter.IndexOf('=');
                    // Requiring equals > 0 skips pieces with no name before the '='. The parameter
                    // name is matched regardless of case, and every parameter other than rel is
                    // ignored.
                    if (equals > 0 && parameter.Substring(0, equals).Trim().Equals("rel", StringComparison.OrdinalIgnoreCase))
                    {
                        // Trim('"') removes every leading and trailing quote, so "update_auth
                        // next" splits on spaces into update_auth and next. An unquoted rel=prev
                        // gives prev.
                        var value = parameter.Substring(equals + 1).Trim().Trim('"');
                        foreach (var relation in value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            link.RelationTypes.Add(relation);
                        }
                    }
                }

                links.Add(link);
            }

            return links;
        }

        private static IEnumerable<string> SplitOutsideQuotes(string text, char separator)
        {
            var current = new StringBuilder();
            var inQuotes = false;
            // Angle brackets are not counted for nesting: any '>' outside quotes ends the
            // bracketed span.
            var inBrackets = false;
            foreach (var c in text)
            {
                // The quote character is still appended below, so ParseLinks sees it and strips it
                // itself. An unmatched quote keeps the rest of the text in a single piece.
                if (c == '"')
                {
                    inQuotes = !inQuotes;
                }
                else if (c == '<' && !inQuotes)
                {
                    inBrackets = true;
                }
                else if (c == '>' && !inQuotes)
                {
                    inBrackets = false;
                }
                else if (c == separator && !inQuotes && !inBrackets)
                {
                    yield return current.ToString();
                    current.Clear();
                    // Skipping the append drops the separator itself from both pieces.
                    continue;
                }

                current.Append(c);
            }

            // The last piece is always yielded, even when it is empty, so a trailing separator
            // produces one empty piece.
            yield return current.ToString();
        }
    }
}
