/*
 * Matches free text against bookmark rules whose Values hold a JSON array of keywords, and reports
 * where and how well the text matches. Each method that takes a rule parses that array through
 * GetKeywords. A keyword written as /pattern/ is then used as a case-insensitive regular
 * expression with a one-second timeout, and any other keyword as a case-insensitive literal.
 * MatchesRule and FindMatchingRules answer yes or no, and the two ExtractMatchedPhrase methods
 * return the first hit, the second with context around it. CalculateMatchConfidence scores the
 * best keyword and GetMatchPositions lists every hit, while the question helpers look at the text
 * alone.
 */
using System.Text.Json;
using System.Text.RegularExpressions;

using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Helpers;

public static class BookmarkMatcher {
    /// <summary>
    /// Null, empty, "[]", malformed JSON and the JSON literal null all give an empty list, so a bad
    /// rule never throws here.
    /// </summary>
    private static List<string> GetKeywords(BookmarkRule rule) {
        if(string.IsNullOrEmpty(rule.Values) || rule.Values == "[]") return new List<string>();

        try {
            return JsonSerializer.Deserialize<List<string>>(rule.Values) ?? new List<string>();
        } catch(JsonException) {
            return new List<string>();
        }
    }

    public static bool MatchesRule(string text, BookmarkRule rule) {
        if(string.IsNullOrEmpty(text) || rule == null) return false;

        var keywords = GetKeywords(rule);
        // A rule with no keywords never matches.
        if(!keywords.Any()) return false;

        foreach(var keyword in keywords) {
            if(string.IsNullOrEmpty(keyword)) continue;

            // Only keywords longer than two characters count as patterns, so "//" on its own is
            // matched as literal text.
            if(keyword.StartsWith('/') && keyword.EndsWith('/') && keyword.Length > 2) {
                var regexPattern = keyword[1..^1];
                try {
                    if(Regex.IsMatch(text, regexPattern, RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1))) return true;
                    continue;
                } catch(RegexParseException) {
                    // An invalid pattern falls back to a literal search for the whole keyword,
                    // slashes included, while a timeout skips the keyword.
                    if(text.Contains(keyword, StringComparison.OrdinalIgnoreCase)) return true;
                    continue;
                } catch(RegexMatchTimeoutException) {
                    continue;
                }
            }

            if(text.Contains(keyword, StringComparison.OrdinalIgnoreCase)) return true;
        }

        return false;
    }

    public static IEnumerable<BookmarkRule> FindMatchingRules(string text, IEnumerable<BookmarkRule> rules) {
        if(string.IsNullOrEmpty(text) || rules == null) return Enumerable.Empty<BookmarkRule>();

        // Where is lazy, so matching runs again on each enumeration of the result.
        return rules.Where(rule => MatchesRule(text, rule));
    }

    /// <summary>
    /// Returns the hit in the input's own casing, so the keyword "refund" against "Refund please"
    /// returns "Refund".
    /// </summary>
    public static string ExtractMatchedPhrase(string text, BookmarkRule rule) {
        if(string.IsNullOrEmpty(text) || rule == null) return null;

        var keywords = GetKeywords(rule);
        foreach(var keyword in keywords) {
            if(string.IsNullOrEmpty(keyword)) continue;

            if(keyword.StartsWith('/') && keyword.EndsWith('/') && keyword.Length > 2) {
                var regexPattern = keyword[1..^1];
                try {
                    var match = Regex.Match(text, regexPattern, RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));
                    if(match.Success) return match.Value;
                } catch(RegexParseException) { } catch(RegexMatchTimeoutException) { }
            }

            // This literal search also runs for a regex keyword that failed to parse or did not
            // match, and it uses the keyword with its slashes.
            var index = text.IndexOf(keyword, StringComparison.OrdinalIgnoreCase);
            if(index >= 0) return text.Substring(index, keyword.Length);
        }

        return null;
    }

    /// <summary>
    /// Example: with contextChars 50, a 5-character match at index 10 of a 200-character text takes
    /// characters 0 to 64 and gets "..." only at the end, because nothing before it was cut.
    /// </summary>
    public static string ExtractMatchedPhraseWithContext(string text, BookmarkRule rule, int contextChars = 50) {
        if(string.IsNullOrEmpty(text) || rule == null) return null;

        var keywords = GetKeywords(rule);
        foreach(var keyword in keywords) {
            if(string.IsNullOrEmpty(keyword)) continue;

            var matchStart = -1;
            var matchLength = 0;

            if(keyword.StartsWith('/') && keyword.EndsWith('/') && keyword.Length > 2) {
                var regexPattern = keyword[1..^1];
                try {
                    var match = Regex.Match(text, regexPattern, RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));
                    if(match.Success) {
                        matchStart = match.Index;
                        matchLength = match.Length;
                    }
                } catch(RegexParseException) { } catch(RegexMatchTimeoutException) { }
            }

            if(matchStart < 0) {
                matchStart = text.IndexOf(keyword, StringComparison.OrdinalIgnoreCase);
                matchLength = keyword.Length;
            }

            if(matchStart >= 0) {
                var start = Math.Max(0, matchStart - contextChars);
                var end = Math.Min(text.Length, matchStart + matchLength + contextChars);
                var result = text.Substring(start, end - start);

                if(start > 0) result = "..." + result;
                if(end < text.Length) result += "...";

                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the best score over all keywords. Regex matches score 0.85 to 0.95 by match length.
    /// Literal matches start at 0.90, gain 0.05 when the casing also matches, and gain up to 0.05
    /// more for long keywords. Example: the keyword "refund" in "Please refund" scores 0.95.
    /// </summary>
    public static double CalculateMatchConfidence(string text, BookmarkRule rule) {
        if(string.IsNullOrEmpty(text) || rule == null) return 0;

        var keywords = GetKeywords(rule);
        if(!keywords.Any()) return 0;

        var bestScore = 0.0;

        foreach(var keyword in keywords) {
            if(string.IsNullOrEmpty(keyword)) continue;

            var score = 0.0;

            // Here a regex keyword that fails to parse or times out scores 0, whereas MatchesRule
            // falls back to a literal search.
            if(keyword.StartsWith('/') && keyword.EndsWith('/') && keyword.Length > 2) {
                var regexPattern = keyword[1..^1];
                try {
                    var match = Regex.Match(text, regexPattern, RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));
                    if(match.Success) {
                        score = 0.85;
                        if(match.Length > 20) score += 0.05;
                        if(match.Length > 50) score += 0.05;
                    }
                } catch(RegexParseException) { } catch(RegexMatchTimeoutException) { }
            } else if(text.Contains(keyword, StringComparison.OrdinalIgnoreCase)) {
                score = 0.90;

                if(text.Contains(keyword, StringComparison.Ordinal)) score += 0.05;

                if(keyword.Length > 10) score += 0.03;
                if(keyword.Length > 20) score += 0.02;
            }

            bestScore = Math.Max(bestScore, score);
        }

        // A literal keyword can reach 0.90 + 0.05 + 0.03 + 0.02, and the cap holds the result at
        // 1.0.
        return Math.Min(1.0, bestScore);
    }

    public static bool ContainsQuestion(string text) {
        if(string.IsNullOrEmpty(text)) return false;

        if(text.Contains('?')) return true;

        string[] questionStarters = {"what", "when", "where", "why", "how", "who", "which", "can you", "could you", "would you", "will you", "is it", "are you", "do you", "does it", "did you", "may i", "can i", "could i"};

        var lowerText = text.ToLowerInvariant().Trim();
        // The starters are prefix checks on the whole trimmed text rather than on words, so
        // "however" matches through "how".
        return questionStarters.Any(starter => lowerText.StartsWith(starter));
    }

    public static string ExtractQuestion(string text) {
        if(string.IsNullOrEmpty(text)) return null;

        var questionMarkIndex = text.LastIndexOf('?');
        // A question mark at index 0 is passed over here, and ContainsQuestion then returns the
        // whole trimmed text.
        if(questionMarkIndex > 0) {
            var sentenceStart = questionMarkIndex;
            // Walks back to just after the previous '.', '!' or '?'; for "Thanks. Can you call?
            // Ok" it returns "Can you call?".
            for(var i = questionMarkIndex - 1; i >= 0; i--) {
                if(text[i] == '.' || text[i] == '!' || text[i] == '?') {
                    break;
                }
                sentenceStart = i;
            }

            return text.Substring(sentenceStart, questionMarkIndex - sentenceStart + 1).Trim();
        }

        if(ContainsQuestion(text)) return text.Trim();

        return null;
    }

    /// <summary>
    /// Regex keywords add every match and literal keywords add every non-overlapping hit. Hits from
    /// different keywords may overlap or repeat.
    /// </summary>
    public static List<(int Start, int Length)> GetMatchPositions(string text, BookmarkRule rule) {
        var positions = new List<(int, int)>();

        if(string.IsNullOrEmpty(text) || rule == null) return positions;

        var keywords = GetKeywords(rule);
        foreach(var keyword in keywords) {
            if(string.IsNullOrEmpty(keyword)) continue;

            if(keyword.StartsWith('/') && keyword.EndsWith('/') && keyword.Length > 2) {
                var regexPattern = keyword[1..^1];
                try {
                    var matches = Regex.Matches(text, regexPattern, RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));
                    foreach(Match match in matches) positions.Add((match.Index, match.Length));
                } catch(RegexParseException) { } catch(RegexMatchTimeoutException) { }

                continue;
            }

            var searchText = text;
            var offset = 0;
            int index;
            // Example: the keyword "ab" in "ab ab" adds (0,2), moves offset to 2, then finds index
            // 1 in " ab" and adds (3,2). The offset keeps each position relative to the full text.
            while((index = searchText.IndexOf(keyword, StringComparison.OrdinalIgnoreCase)) >= 0) {
                positions.Add((offset + index, keyword.Length));
                offset += index + keyword.Length;
                searchText = text.Substring(offset);
            }
        }

        // OrderBy is stable, so hits that share a start keep their keyword order.
        return positions.OrderBy(p => p.Item1).ToList();
    }
}
