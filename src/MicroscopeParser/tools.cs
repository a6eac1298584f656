/*
 * Reads source files and splits single lines of code into tokens, then sorts a line into one kind:
 * class, variable, function, namespace, using, return or function-call statement. PartsList is the
 * tokenizer that every Detect method calls first. Each detector then checks token positions, such
 * as where the first '=' or '(' falls, instead of parsing a grammar. readafile and
 * FolderContentList supply file text and paths, functionName and VarName pull an identifier out of
 * a line, and writeafile appends to or replaces an output file. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Data.Common;
using System.Security.AccessControl;
using CustomExtensions;

namespace MicroscopeParser
{
    public static class tools
    {
        //side effect - returns an empty string if it cannot read the file.
            //side effect - adds a \n character at the end
        public static string readafile(string filepath)
        {
            string total = "";
            try
            {
                using (StreamReader sr = new StreamReader(filepath, Encoding.UTF8))
                {
                    string line;
                    if ((line = sr.ReadLine()) != null)
                    {
                        total += line + "\n";
                        // The loop appends after each read, so the last read, which returns null,
                        // still adds a '\n' (null joins as empty text). A file holding 'a\nb'
                        // therefore gives 'a\nb\n\n'.
                        do
                        {
                            line = sr.ReadLine();
                            total += line + "\n";
                        } while (line != null);
                    }
                    sr.Close();
                }
            }
            catch (System.Exception e)
            {
                // An empty file and an unreadable one both return '', so the result cannot tell
                // them apart.
                return "";
            }


            return total;
        }

        /// <summary>
        /// Lists only the top level of the folder, one pattern at a time. The result is grouped by
        /// extension in the order .cs, .cpp, .txt, .php, .java, .py, .c. Names starting with '.'
        /// are skipped. A missing folder makes GetFiles throw.
        /// </summary>
        public static List<string> FolderContentList(string currentDirectory)
        {
            List<string> listOfFiles = new List<string>();

            DirectoryInfo dir = new DirectoryInfo(currentDirectory);
            FileInfo[] info = dir.GetFiles("*.cs");
            foreach (FileInfo f in info)
            {
                if (f.Name[0] == '.') continue;
                listOfFiles.Add(f.FullName);
            }
            info = dir.GetFiles("*.cpp");
            foreach (FileInfo f in info)
            {
                if (f.Name[0] == '.') continue;
                listOfFiles.Add(f.FullName);
            }
            info = dir.GetFiles("*.txt");
            foreach (FileInfo f in info)
            {
                if (f.Name[0] == '.') continue;
                listOfFiles.Add(f.FullName);
            }
            info = dir.GetFiles("*.php");
            foreach (FileInfo f in info)
            {
                if (f.Name[0] == '.') continue;
                listOfFiles.Add(f.FullName);
            }
            info = dir.GetFiles("*.java");
            foreach (FileInfo f in info)
            {
                if (f.Name[0] == '.') continue;
                listOfFiles.Add(f.FullName);
            }
            info = dir.GetFiles("*.py");
            foreach (FileInfo f in info)
            {
                if (f.Name[0] == '.') continue;
                listOfFiles.Add(f.FullName);
            }
            info = dir.GetFiles("*.c");
            foreach (FileInfo f in info)
            {
                if (f.Name[0] == '.') continue;
                listOfFiles.Add(f.FullName);
            }

            return listOfFiles;
        }

        /// <summary>
        /// Splits one line of code into tokens in a single left-to-right pass. The current token
        /// builds up in total and is pushed onto tokens at each boundary. Quoted text stays one
        /// token, quotes included. Each bracket, ':', ';' and ',' is a token of its own, runs of
        /// operator characters merge, and whitespace only separates. Example: 'int x = foo(1.5);'
        /// gives int, x, =, foo, (, 1.5, ), ;. An empty input gives an empty list.
        /// </summary>
        public static List<string> PartsList(string input)
        {
            List<string> tokens = new List<string> { };

            char[] chars = input.ToCharArray();
            string total = "";
            bool inquote_single = false;
            bool inquote_double = false;
            bool inquote_tredouble = false;
            bool isEscaped = false;
            bool floating = false;

            for (int i = 0; i < chars.Length; i++)
            {
                // thisChar is the character at i and nextChar is the next one (or the same at the
                // end). pre is the previous one (or the same at the start).
                char nextChar = chars[i];
                char pre = chars[i];
                char thisChar = chars[i];

                if (i + 1 < chars.Length)
                {
                    nextChar = chars[i + 1];
                }
                if (i > 0) pre = chars[i - 1];

                // The first quote of a triple has already opened an ordinary double-quoted token.
                // This pattern fires on the middle quote of three, and isEscaped is reused so that
                // the third quote is skipped. The middle quote is only seen at index 4 or later.
                if (i > 3)
                {
                    //Look for """
                    if (!inquote_tredouble)
                    {
                        if (thisChar == '"' && nextChar == '"' && pre == '"')
                        {
                            inquote_tredouble = true;
                            isEscaped = true;
                            continue;
                        }
                    }
                    else
                    {
                        if (isEscaped)
                        {
                            isEscaped = false;
                            continue;
                        }
                        //now we are in a tredouble quote string
                        else if (thisChar == '"' && nextChar == '"' && pre == '"')
                        {
                            // The last else branch has already appended the first closing quote.
                            // Two more are added here and the token is pushed. isEscaped stays
                            // set, so the ordinary double-quote branch drops the third closing
                            // quote on the next pass.
                            inquote_tredouble = false;

                            total += "\"\"";
                            isEscaped = true;
                            tokens.Add(total);
                            total = "";
                            inquote_double = false; // set by the first of the opening quotes
                            continue;
                        }
                        //now we ignore newlines, tabs, extra spaces
                        else if (thisChar == '\n' || thisChar == '\t' || thisChar == ' ')
                        {
                            // Inside triple quotes, each run of spaces, tabs and newlines becomes
                            // one space: a character is dropped when the one before it was also
                            // whitespace.
                            if (pre == '\n' || pre == '\t' || pre == ' ') continue;
                            total += " ";
                            continue;
                        }
                        else
                        {
                            total += thisChar;
                            continue;
                        }
                    }
                }

                // Inside quotes, a backslash flips isEscaped, so two backslashes in a row turn it
                // off again and the next quote still closes the string. The backslash itself stays
                // in the token.
                if (inquote_single || inquote_double)
                {
                    if (thisChar == '\\')
                    {
                        if (!isEscaped)
                        {
                            isEscaped = true;
                        }
                        else
                        {
                            isEscaped = false;
                        }
                        total += thisChar;
                        floating = false;
                        continue;
                    }
                }

                // Outside any string, a single quote pushes the pending token and opens a new one.
                // Inside a single-quoted string it closes the string unless escaped. Inside a
                // double-quoted string it is plain text. In every case the quote is appended.
                if (thisChar == '\'')
                {
                    if (inquote_single)
                    {
                        if (isEscaped)
                        {
                            isEscaped = false;
                        }
                        else
                        {
                            inquote_single = false;
                        }
                    }
                    else if (!inquote_double)
                    {
                        inquote_single = true;
                        if (total != "") tokens.Add(total);
                        total = ""; // the quote is added below
                    }
                    else
                    {
                        if (isEscaped)
                        {
                            isEscaped = false;
                        }
                    }
                    total += thisChar;
                    floating = false;
                }
                else if (thisChar == '"')
                {
                    // An opening double quote pushes the pending token, starts total with the
                    // quote and skips the shared append below with continue. A closing one is
                    // appended. A quote that arrives outside a string while isEscaped is set is
                    // dropped.
                    if (inquote_double)
                    {
                        if (isEscaped)
                        {
                            isEscaped = false;
                        }
                        else
                        {
                            inquote_double = false;
                        }
                    }
                    else
                    {
                        if (isEscaped)
                        {
                            isEscaped = false;
                            continue;
                        }
                        if (!inquote_single)
                        {

                            inquote_double = true;
                            if (total != "") tokens.Add(total);
                            total = "\"";
                            floating = false;
                            continue;
                        }
                        else
                        {
                            if (isEscaped)
                            {
                                isEscaped = false;
                            }
                        }
                    }
                    total += thisChar;
                    floating = false;
                }
                else if (inquote_double || inquote_single)
                {
                    // Any other character inside quotes is appended and clears a pending escape,
                    // so a backslash followed by n keeps both characters and ends the escape.
                    if (isEscaped)
                    {
                        if (thisChar != '\'' && thisChar != '\"') isEscaped = false;
                    }
                    total += thisChar;
                    floating = false;
                }
                else
                if (chars[i] == ':')
                {
                    // Each punctuation branch pushes the pending token and restarts total with its
                    // own character. That character is pushed when the next boundary comes, so it
                    // always stands alone.
                    if (total != "") tokens.Add(total);
                    total = ":";
                    floating = false;
                }
                else if (chars[i] == '(')
                {
                    if (total != "") tokens.Add(total);
                    total = "(";
                    floating = false;
                }
                else if (chars[i] == ')')
                {
                    if (total != "") tokens.Add(total);
                    total = ")";
                    floating = false;
                }
                else if (chars[i] == ';')
                {
                    if (total != "") tokens.Add(total);
                    total = ";";
                    Console.WriteLine("<color=red>what the hell is going on here. Why is there a ; in this code?</color>");
                    floating = false;
                }
                else if (chars[i] == '[')
                {
                    if (total != "") tokens.Add(total);
                    total = "[";
                    floating = false;
                }
                else if (chars[i] == ']')
                {
                    if (total != "") tokens.Add(total);
                    total = chars[i].ToString();
                    floating = false;
                }
                else if (chars[i] == '{')
                {
                    if (total != "") tokens.Add(total);
                    total = chars[i].ToString();
                    floating = false;
                }
                else if (chars[i] == '}')
                {
                    if (total != "") tokens.Add(total);
                    total = chars[i].ToString();
                    floating = false;
                }
                else if (chars[i] == ',')
                {
                    if (total != "") tokens.Add(total);
                    total = chars[i].ToString();
                    floating = false;
                }
                else if (chars[i] == '.')
                {
                    // A dot right after a digit stays inside the number, so '1.5' is one token.
                    // Any other dot is its own token: 'a.b' gives a, ., b.
                    if (Char.IsDigit(pre))
                    {
                        floating = true;
                        total += chars[i].ToString();
                    }
                    else
                    {
                        if (total != "") tokens.Add(total);
                        total = chars[i].ToString();
                        floating = false;
                    }
                }
                else if (chars[i] == '>' || chars[i] == '<' || chars[i] == '=')
                {
                    // A comparison or assignment character joins a pending operator, so '==',
                    // '<=', '+=' and '>>=' stay whole. After an identifier or number (floating) it
                    // always starts a new token: 'x=1' gives x, =, 1.
                    if (!floating)
                    {
                        if (total != "")
                        {
                            if (total[total.Length - 1] == '>' || total[total.Length - 1] == '<' || total[total.Length - 1] == '=' || total[total.Length - 1] == '+' || total[total.Length - 1] == '/' || total[total.Length - 1] == '*' || total[total.Length - 1] == '-' || total[total.Length - 1] == '%')
                            {
                                total += chars[i];
                            }
                            else
                            {
                                tokens.Add(total);
                                total = chars[i].ToString();
                            }
                        }
                        else
                        {
                            total = chars[i].ToString();
                        }
                    }
                    else
                    {
                        tokens.Add(total);
                        total = chars[i].ToString();
                    }
                    floating = false;
                }
                else if (chars[i] == '+' || chars[i] == '*' || chars[i] == '%' || chars[i] == '/' || chars[i] == '-')
                {
                    // Arithmetic characters merge only with other arithmetic characters, so 'x=-1'
                    // gives x, =, -, 1 and the minus sign is split from the digit.
                    if (!floating)
                    {
                        if (total != "")
                        {
                            if (total[total.Length - 1] == '+' || total[total.Length - 1] == '*' || total[total.Length - 1] == '%' || total[total.Length - 1] == '/' || total[total.Length - 1] == '-')
                            {
                                total += chars[i];
                            }
                            else
                            {
                                tokens.Add(total);
                                total = chars[i].ToString();
                            }
                        }
                        else
                        {
                            total = chars[i].ToString();
                        }
                    }
                    else
                    {
                        tokens.Add(total);
                        total = chars[i].ToString();
                    }
                    floating = false;
                }
                else
                if (char.IsWhiteSpace(chars[i]))
                {
                    floating = false;
                    if (total != "") tokens.Add(total);
                    total = "";
                }
                else
                {
                    // floating marks that total holds a run of ordinary characters. The first such
                    // character pushes whatever is pending, and later ones extend the same
                    // identifier or number.
                    if (!floating)
                    {
                        if (total != "") tokens.Add(total);
                        total = chars[i].ToString();
                        floating = true; //for those trailing exxxx things
                    }
                    else
                    {
                        total += chars[i].ToString();

                        if (i > chars.Length - 5)
                        {
                            Console.WriteLine("i is greater than chars.length. <color=yellow>Why? What does this mean?</color>");
                        }
                    }
                }
            }
            // Nothing follows the last token to close it, so it is pushed here.
            if (total != "")
            {
                tokens.Add(total);
            }

            return tokens;
        }

        /// <summary>
        /// Returns at the first token that is exactly 'class'. It is false when that token follows
        /// '.', as in 'x.class', and the search does not go on past it.
        /// </summary>
        public static bool DetectClassDeclaration(string input)
        {
            List<string> inputParts = PartsList(input);

            if (inputParts.Count == 0) return false;

            for (int i = 0; i < inputParts.Count; i++)
            {
                if (inputParts[i] == "class")
                {
                    if ((i > 0) && (inputParts[i - 1] == ".")) { return false; }
                    else
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The decision rests on the positions of the first '=' and the first '(' and on the first
        /// characters of the first two tokens. Tokens are never empty, so indexing [0] is safe.
        /// </summary>
        public static bool DetectVariableDeclaration(string theText)
        {
            List<string> structuredInput = tools.PartsList(theText);
            int indexOfEqual = -1, indexOfParen = -1;

            if (structuredInput.Count < 2)
            {
                return false;
            }

            //find the '='
            for (int i = 0; i < structuredInput.Count; i++)
            {
                if (structuredInput[i] == "=")
                {
                    if (indexOfEqual == -1)
                    {
                        indexOfEqual = i;
                    }
                }
                else if (structuredInput[i] == "(" && indexOfParen == -1)
                {
                    indexOfParen = i;
                }
            }

            // With '=' at index 2 or later, a '(' before it rules the line out, and both leading
            // tokens must start with a letter. 'int x = 5' is true. 'x = 5' has '=' at 1, goes to
            // the else branch and is false.
            if (indexOfEqual > 1)
            {
                if (indexOfParen > -1 && indexOfEqual > indexOfParen) return false;

                if (!Char.IsLetter(structuredInput[0][0])) return false;

                if (!Char.IsLetter(structuredInput[1][0])) return false;

                return true;
            }
            else
            {
                // Two leading words with no '=' and no '(' count, as in 'int x'. A word followed
                // by '[' counts, as in 'int[] a' (tokens int, [, ], a).
                if (Char.IsLetter(structuredInput[1][0]) && Char.IsLetter(structuredInput[0][0]))
                {
                    if (indexOfEqual == -1 && indexOfParen == -1)
                    {
                        return true;
                    }
                }
                else if (Char.IsLetter(structuredInput[0][0]) && structuredInput[1] == "[")
                {
                    return true;
                }
                else if (Char.IsLetter(structuredInput[0][0]) && structuredInput[1] == "<")
                {
                    if (indexOfEqual == -1)
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True when any '(' directly follows a token that starts with a letter: 'a.b(c)' is true,
        /// '(a)' is false.
        /// </summary>
        public static bool DetectFunctionCall(string theText)
        {
            List<string> parts = PartsList(theText);
            if (parts.Count < 2)
                return false;

            for (int i = 1; i < parts.Count; i++)
            {
                if (parts[i] == "(" && Char.IsLetter(parts[i - 1][0]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the first token is checked. PartsList drops leading whitespace, so '  namespace X'
        /// counts.
        /// </summary>
        public static bool DetectNamespaceDeclaration(string theText)
        {
            List<string> structuredInput = tools.PartsList(theText);

            if (structuredInput.Count == 0)
            {
                return false;
            }

            if (structuredInput[0] == "namespace")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first token must be 'using' or 'import' as a whole token, so 'usingX' does not
        /// count.
        /// </summary>
        public static bool DetectUsingDeclaration(string theText)
        {
            List<string> structuredInput = tools.PartsList(theText);

            if (structuredInput.Count == 0)
            {
                return false;
            }

            if (structuredInput[0] == "using")
            {
                return true;
            }
            else if (structuredInput[0] == "import")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The whole first token must be 'return': 'return;' counts because ';' is split off,
        /// 'returnValue' does not.
        /// </summary>
        public static bool DetectReturnDeclaration(string theText)
        {
            List<string> structuredInput = tools.PartsList(theText);

            if (structuredInput.Count == 0)
            {
                return false;
            }

            if (structuredInput[0] == "return")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the first '=', '(' and '.' tokens, then rejects or accepts the line by their
        /// positions.
        /// </summary>
        public static bool DetectFunctionDeclaration(string theText)
        {
            List<string> structuredInput = tools.PartsList(theText);
            int indexOfEqual = -1, indexOfParen = -1, indexOfPeriod = -1;

            if (structuredInput.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < structuredInput.Count; i++)
            {
                if (structuredInput[i] == "=")
                {
                    if (indexOfEqual == -1)
                    {
                        indexOfEqual = i;
                    }
                }
                else if (structuredInput[i] == "(")
                {
                    if (indexOfParen == -1)
                    {
                        indexOfParen = i;
                    }
                }
                else if (structuredInput[i] == ".")
                {
                    if (indexOfPeriod == -1)
                    {
                        indexOfPeriod = i;
                    }
                }
            }

            // Any '.' token rules the line out, so 'x.Foo()' is false. A dot inside a number such
            // as 1.5 is not a separate token and does not count.
            if (indexOfPeriod > -1)
            {
                return false;
            }

            // At least two tokens must come before the '(': 'foo(1)' (paren at 1) is false, 'void
            // Main()' (paren at 2) is true.
            if (indexOfParen < 2)
            {
                return false;
            }

            // With no '=', the line is true at this point. With one, it must sit at index 3 or
            // later and after the '(': 'void A(int b = 1)' is true, while 'int x = f(1)' ('=' at
            // 2) ends false.
            if (indexOfEqual == -1)
            {
                if (indexOfParen > 1)
                {
                    return true;
                }
            }
            else if (indexOfEqual > 2)
            {
                if (indexOfEqual > indexOfParen)
                {
                    return true;
                }
            }
            if (indexOfEqual == -1)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Keeps the text before the first '(' and after the first '&gt;', removes '*', and when a
        /// space remains keeps the last word and its part after the last dot; last, any '&lt;...'
        /// suffix is cut. 'static int* Foo(x)' gives 'Foo' and 'List&lt;int&gt; Bar()' gives 'Bar'.
        /// Because the dot split only runs when a space remains, 'A.Foo(x)' gives 'A.Foo'.
        /// </summary>
        public static string functionName(string s)
        {
            int paren = s.IndexOf("(");

            string beforeParen = s;

            if (paren != -1) beforeParen = beforeParen.Substring(0, paren);

            int start = beforeParen.IndexOf(">");
            // Adding 1 moves start past the '>' itself.
            if (start == -1) start = 0; else start += 1;
            string name = beforeParen.Substring(start).Replace("*", "");

            name = name.Trim(); //extra spaces screw things up

            if (name.IndexOf(' ') != -1)
            {
                name = name.Trim();
                string[] words = name.Split(' ');
                string[] dotParts = words[words.Length - 1].Split(".".ToCharArray());

                name = dotParts[dotParts.Length - 1];
            }
            if (name.Contains("<"))
            {
                string[] parts = name.Split('<');

                name = parts[0];
            }

            return name;
        }

        /// <summary>
        /// Cuts at the first '=' and returns the last space-separated word before it: 'int count =
        /// 5' gives 'count', 'int x;' gives 'x;', and '= 5' gives null.
        /// </summary>
        public static string VarName(string inputString)
        {
            string result = inputString;

            if (result.Contains("="))
            {
                result = result.Substring(0, result.IndexOf('='));
            }

            return result.LastWord();
        }

        //does overwrite in this situation
        public static void writeafile(string filepath, string data, bool overwrite = false)
        {
            if (overwrite)
            {
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
            }
            // The writer always opens in append mode and creates a missing file. Overwriting works
            // only by deleting the file first.
            using (System.IO.StreamWriter file = new System.IO.StreamWriter(filepath, true))
            {
                file.Write(data);
            }
        }

        /// <summary>
        /// Splits on the platform separator only, so a path with the other separator comes back
        /// whole. Each call also prints the separator to the console.
        /// </summary>
        public static string fileName(string path)
        {
            Console.WriteLine(" path separator is {0}", Path.DirectorySeparatorChar);
            var filePaths = path.Split(Path.DirectorySeparatorChar);
            return filePaths[filePaths.Length - 1];
        }

        /// <summary>
        /// By default the match ignores case under the current culture. An empty needle returns
        /// true, because IndexOf returns 0 for it.
        /// </summary>
        public static bool IContains(this string haystack, string needle, StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
        {
            return haystack.IndexOf(needle, stringComparison) >= 0;
        }
    }

}
