/*
 * Extension methods that clean up and slice strings: collapsing whitespace, whole-word and
 * outside-bracket matching, truncation, and taking the first or last piece after a split. Every
 * method is static and keeps no state. The split helpers drop empty pieces, so they return null
 * through FirstOrDefault or LastOrDefault when nothing is left.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

///<summary>
///<para>A collection of useful string extension methods</para>
///</summary>
namespace CustomExtensions
{
    public static class StringExtension
    {
        /// <summary>
        /// Collapsing runs first and trimming second turns ' a \t\n b ' into ' a b ' and then 'a
        /// b'.
        /// </summary>
        public static string TrimAndReduce(this string str)
        {
            return ConvertWhitespacesToSingleSpaces(str).Trim();
        }

        public static string ConvertWhitespacesToSingleSpaces(this string value)
        {
            // \s+ matches spaces, tabs and newlines alike, so "a\r\n\tb" becomes 'a b'.
            return Regex.Replace(value, @"\s+", " ");
        }

        public static bool ContainsWord(this string haystack, string needle)
        {
            // needle is matched literally, so characters such as '.', '+' or '(' are no regex
            // syntax; matching ignores case.
            return Regex.IsMatch(haystack, @"\b" + Regex.Escape(needle) + @"\b", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Truncates a string. If length is exceeded, removes additional letters and replaces them with ...
        /// </summary>
        public static string Truncate(this string value, int maxChars)
        {
            // maxChars counts only the characters kept, and the three dots come on top: 'abcdef'
            // with 3 gives 'abc...', which is 6 characters. A negative maxChars makes Substring
            // throw.
            if (value.Length > maxChars)
            {
                return value.Substring(0, maxChars) + "...";
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Determines the file extension
        /// </summary>
        /// <param name="input">file name</param>
        /// <returns>extension</returns>
        public static string FileExtension(this string input)
        {
            // Returns the piece after the last dot, so 'a.tar.gz' gives 'gz'. A name without a dot
            // comes back whole, 'file.' gives 'file', and '' or '...' gives null.
            return input.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
        }

        public static string LastWord(this string input)
        {
            return input.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
        }

        public static string LastWordNoDots(this string input)
        {
            // Spaces and dots both separate, so 'using System.Text' gives 'Text'.
            return input.Split(new char[] { ' ', '.' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
        }

        public static string LastWordOfFilePath(this string input)
        {
            // Only '/' separates pieces, so a path written with backslashes comes back as one
            // piece.
            return input.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
        }

        public static string FirstWord(this string input)
        {
            // Every character other than an ASCII letter, digit or space becomes a space first, so
            // 'foo(bar)' gives 'foo' and '\tx' gives 'x'. The result is null when nothing is left.
            return Regex.Replace(input, "[^A-Za-z0-9 ]", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
        }

        public static bool ContainsWord2(this string haystack, string needle)
        {
            // \b needs a change between word and non-word characters, so a needle that begins and
            // ends with a symbol such as '+' matches in 'a+b' but not in 'a + b'.
            return Regex.IsMatch(haystack, @"\b" + Regex.Escape(needle) + @"\b", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Scans one character at a time. Each double quote toggles string mode, and outside
        /// strings the depth of {, ( and &lt; is counted. It returns true at the first character
        /// equal to needle while all three counts are zero. Because each character is compared as a
        /// one-character string, only single-character needles can match. Example: 'f(a,b),c' with
        /// ',' skips the comma inside the parentheses and returns true at the second comma.
        /// </summary>
        public static bool outsideStringMatch(this string haystack, string needle)
        {    
                // If needle appears nowhere, it cannot appear at depth zero either, so the scan is
                // skipped.
                if(!haystack.Contains(needle))
                {
                    return false;
                }
                int parenthOpen = 0, curlyOpen = 0, anglesOpen = 0;
                bool insideStrings = false;
                for (int i = 0; i < haystack.Length; i++)
                {
                    string s = haystack.Substring(i,1);
                    if(s == "\"")
                    {
                        if(!insideStrings)
                        {
                            insideStrings = true;
                        }
                        else
                        {
                            insideStrings = false;
                        }
                    }
                    else
                    {
                        if (!insideStrings)
                        {
                            if (s == "{") curlyOpen++;
                            else if (s == "}") curlyOpen--;
                            else if (s == "(") parenthOpen++;
                            else if (s == ")") parenthOpen--;
                            else if (s == "<") anglesOpen++;
                            else if (s == ">") anglesOpen--;
                            else if (anglesOpen == 0 && parenthOpen == 0 && curlyOpen == 0 && s == needle) return true;
                        }
                    }

                }
                return false;
        }
    }
}
