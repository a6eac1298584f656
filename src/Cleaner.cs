using System;
using UnityEngine;

/// <summary>
/// Holds two text passes: one blanks HTML outside tags, the other drops comments from code while
/// keeping literals.
/// </summary>
public class Cleaner
{

    char lineEndDelimiter;
    // Use this for initialization
    public Cleaner()
    {
        lineEndDelimiter = ";"[0];
    }

    /// <summary>
    /// Static, so the count is shared by every Cleaner and only grows. It counts newlines reached
    /// outside string and character literals, including those inside comments.
    /// </summary>
    static int totalLineCount;

    /// <summary>
    /// After trimming, the text must not be empty, because detagHTML reads s[0].
    /// </summary>
    public string cleanHTML(string theSourceText)
    {
        string s = theSourceText.Replace("\t", " ");
        s = s.Trim();
        return detagHTML(s).Trim();
    }

    public string stats()
    {
        return "" + totalLineCount;
    }

    public string cleanText(string theSourceText)
    {
        string s = theSourceText.Replace("\t", " ");
        // Each \r becomes its own newline, so "a\r\nb" turns into "a\n\nb" and adds two lines to
        // the count.
        s = s.Replace("\r", "\n");
        return uncommentAndUnquoteText(s);
    }

    // only used by cleanHTML ... not properly used rn.


    private string detagHTML(string s)
    {
        string t = "";
        bool tag = false;
        bool script = false;
        bool style = false;
        bool comment = false;

        string currentTag = "";

        // check first one for being a tag 
        if (s[0] == '<')
        {
            tag = true;
        }

        for (int i = 0; i < s.Length; i++)
        {

            char c = s[i];
            char nextC = s[i];
            char prevC = s[i];

            if (i + 1 < s.Length)
            {
                nextC = s[i + 1];
            }

            if (i > 0)
            {
                prevC = s[i - 1];
            }

            // Newlines pass through in every state, including comments, so line numbers survive.
            if (c == '\n') t += c;
            else if (c == '>')
            {

                if (comment)
                {
                    comment = false;
                    t += " "; // place a space where comment started..
                }
                else
                {
                    // A '>' outside any tag is blanked like any other text.
                    if (!tag)
                    {
                        t += " "; // place a space where comment started..
                    }
                    else
                    {
                        tag = false;
                        t += c;

                        // check last tag ...
                        if (currentTag == "SCRIPT")
                        {
                            script = true;
                        }
                        if (currentTag == "STYLE")
                        {
                            style = true;
                        }
                        if (currentTag == "/SCRIPT")
                        {
                            script = false;
                        }
                        if (currentTag == "/STYLE")
                        {
                            style = false;
                        }

                    }

                }
            }
            else if (c == ' ' && tag != false)
            {
                tag = false;
                t += '>';

                // check last tag ...
                if (currentTag == "SCRIPT")
                {
                    script = true;
                }
                if (currentTag == "STYLE")
                {
                    style = true;
                }
                if (currentTag == "/SCRIPT")
                {
                    script = false;
                }
                if (currentTag == "/STYLE")
                {
                    style = false;
                }
                currentTag = "";
            }
            else if (comment)
            {
                t += " ";
            }
            // Inside a script or style block only a closing tag ("</") is read as a tag, and kept.
            else if (script && !tag && !(c == '<' && nextC == '/'))
            {
                t += " ";
            }
            else if (style && !tag && !(c == '<' && nextC == '/'))
            {
                t += " ";
            }

            else if (c == '<')
            {

                // "<!" opens a comment that lasts until the next '>', so "<!-- a > b -->" ends at
                // the first '>'.
                if (nextC == '!')
                {
                    comment = true;
                    t += " "; // writing a space where comment was.
                }
                else
                {
                    tag = true;
                    currentTag = "";
                    t += c;
                }

            }

            else if (!tag)
            {
                t += " ";
            }
            else
            {
                if (tag)
                {
                    currentTag += c;
                }
                t += c;
            }
        }
        return t;
    }

    // uncommenting algorithm

    private string uncommentAndUnquoteText(string s)
    {
        string t = "";
        bool inLineComment = false;
        bool inBlockComment = false;
        bool inCharLiteral = false;
        // inStringLiteral is set while inside a "..." literal, inCharLiteral while inside
        // a '...' literal.
        bool inStringLiteral = false;
        bool escaped = false;
        bool heredoc = false;

        bool bracketopen = false;

        bool freshLine = true;



        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            char nextC = s[i];
            char prevC = s[i];


            if (i + 1 < s.Length)
            {
                nextC = s[i + 1];
            }

            if (i > 0)
            {
                prevC = s[i - 1];
            }

            // an escaped character is sent through as is
            if (escaped)
            {
                escaped = false;
                t = t + "" + c;
                continue;
            }

            // detect the start of a heredoc block
            if (!inCharLiteral && !inStringLiteral && c == 'T')
            {
                if ((i + 5 < s.Length) && (s[i + 1] == 'T' && s[i + 2] == 'T' && s[i + 3] == 'T' && s[i + 4] == 'T') && (s[i - 2] != 'd'))
                {
                    heredoc = true;
                }

            }

            // This check runs before the comment and literal checks, so any ';' ends a skipped
            // block and marks a fresh line.
            if (c == ';')
            {

                if (heredoc)
                {
                    heredoc = false;
                    continue;
                }

                freshLine = true;
            }

            if (heredoc) continue;

            // At the start of a line, a span from '[' to ']' is dropped whole, brackets and
            // newlines included, and is not counted in totalLineCount. freshLine stays true
            // afterwards, so "[A][B]" is dropped in full.
            if (freshLine)
            {
                if (bracketopen)
                {
                    if (c == ']') bracketopen = false;
                    continue;
                }

                if (c == '[')
                {
                    bracketopen = true;
                    continue;
                }
            }

            // process commentable and quotable characters
            if (c == '*')
            {
                if (inCharLiteral)
                {
                    // send the * on through, which is quote stuff
                    t += "" + c;
                    continue;
                }
                else if (inStringLiteral)
                {
                    // send the * on through, which is quote stuff
                    t += "" + c;
                    continue;
                }
                else if (inLineComment)
                {
                    continue;
                }

                else if ((inBlockComment && (prevC == '/')))
                { // if prevC is / and a block comment has just started
                    inBlockComment = true;
                    continue; // so that the / won't be added
                }
            } // end if c == *

            if (c == '/')
            {
                if (inCharLiteral)
                {
                    // send the / on through, which is quote stuff
                    t += "" + c;
                    continue;
                }
                else if (inStringLiteral)
                {
                    // send the / on through, which is quote stuff
                    t += "" + c; // s[i]
                    continue;
                }
                else if (inLineComment) continue;

                else
                {
                    if (inBlockComment)
                    {
                        if (prevC == '*') // closing the block comment
                        {
                            inBlockComment = false;
                        }
                        continue;
                    }
                    else if (nextC == '/')
                    {
                        inLineComment = true;
                        inBlockComment = false;
                        continue;
                    }
                    else if (nextC == '*')
                    { // skip this one, incl. the * in the else if
                        inLineComment = false;
                        inBlockComment = true;
                        continue;
                    }
                }
            } // end if c == '/'

            // Inside a literal every character is emitted. The matching quote closes the literal,
            // and a backslash makes the next character pass through unchanged.
            if (inStringLiteral || inCharLiteral)
            {
                if (c == '\\') escaped = true;
                if (inStringLiteral && c == '"') inStringLiteral = false;
                if (inCharLiteral && c == '\'') inCharLiteral = false;
                t = t + "" + c; // sending it through
                continue;
            }

            // apostrophe code
            if (c == '\'')
            {

                if (!inBlockComment && !inLineComment)
                { // not inside of a comment
                    if (inCharLiteral)
                    {
                        if (escaped)
                        {
                            escaped = false;
                        }
                        else
                        {
                            inCharLiteral = false;
                        }
                    }
                    else
                    {
                        if (!inStringLiteral)
                        {

                            inCharLiteral = true;

                        }
                        else if (escaped == true)
                        {
                            escaped = false;
                        }
                    }
                    t = t + "" + c;
                }
            } // end apostraphe code
            else if (c == '"')
            {

                if (!inBlockComment && !inLineComment)
                { // not inside of a comment
                    if (inStringLiteral)
                    {
                        if (escaped)
                        {
                            escaped = false;
                        }
                        else
                        {
                            inStringLiteral = false;
                        }
                        // quote character is final

                    }
                    else
                    {
                        // The opening double quote is emitted here, and the characters that follow
                        // go through the literal branch above.
                        if (!inCharLiteral)
                        {
                            inStringLiteral = true;
                            t = t + "" + c;
                            continue;
                        }
                        else if (escaped == true)
                        {
                            escaped = false;
                        }

                    }
                    t = t + "" + c;
                }
            }
            else if (inStringLiteral || inCharLiteral)
            {
                if (escaped && (c != '\'' && c != '"'))
                {
                    escaped = false;
                }
                t += c;
                continue;
            }
            // not quotable or commentable character .. we're in the right context to do comment and quote processing.

            else
            {


                // Newlines are kept inside block comments and at the end of line comments, so the
                // output keeps the input's line breaks outside skipped spans.
                if (c == '\n')
                {
                    totalLineCount++;
                    // block comments go on past the end of the line
                    if (inBlockComment)
                    {
                        t = t + "" + c; ; continue;
                    }
                    // a "//..." comment ends at the end of the line
                    if (inLineComment)
                    {
                        inLineComment = false;
                        escaped = false;
                        t = t + "" + c;
                        continue;
                    }

                    freshLine = true;
                }

                if (!inLineComment && !inBlockComment)
                {
                    {
                        // Only a character other than space, newline, '}' or ';' ends the line
                        // start, so "} [Attr]" still has its bracket span dropped.
                        if (c != ' ' && c != '\n' && c != '}' && c != ';')
                        {
                            freshLine = false; // maybe the first character that begins the freshLine?
                        }

                        t = t + "" + c;
                    }
                }// end if neither kind of comment is open
            } //end else not apostrophae or quote character

        } // end for

        return t;
    }
}
