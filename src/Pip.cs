/*
 * Splits a token list into a tree of Pip nodes and lists the nodes that look like calls. Before an
 * assignment operator at depth 0, tokens outside parentheses and a group's opening '(' go into
 * contents. Tokens inside a group are gathered and become a child Pip at each depth-1 ',', each
 * arithmetic operator, or the closing ')'. After the assignment, the right side is split on
 * arithmetic operators at depth 0, and its last piece also becomes a child.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pip 
{
    public List<Pip> children;
    public Pip parent;
    public string contents;
    public int argumentCounter;

    /// <summary>
    /// For the tokens $x, =, foo, (, a, ',', b, ): contents is "$x ", and the right side becomes
    /// one child. That child's contents is "foo ( , ) ", with children for a and b, so functionList
    /// on the root returns "foo ( , ) " plus a newline.
    /// </summary>
    public Pip(List<string> meParts)
    {
        children = new List<Pip>();
        contents = "";
        bool equalsCheck = false;

        List<string> newParts = new List<string>();

        int bracketLevel = 0;

        for (int i = 0; i < meParts.Count; i++)
        {
            if (equalsCheck)
            {
                if (meParts[i] == "+" || meParts[i] == "-" || meParts[i] == "*" || meParts[i] == "/" || meParts[i] == "%")
                {
                    if (bracketLevel == 0)
                    {
                        Pip newPip = new Pip(newParts);
                        newPip.parent = this;
                        children.Add(newPip);
                        newParts = new List<string>();
                        continue;
                    }
                }

                if (meParts[i] == "(")
                {
                    bracketLevel++;
                }
                else if (meParts[i] == ")")
                {
                    bracketLevel--;
                }
                newParts.Add(meParts[i]);
            }
            else
            {
                if (meParts[i] == "(")
                {
                    bracketLevel++;
                    if (bracketLevel > 1) //only the first "opening" passed the bracket rule here
                    {
                        newParts.Add("(");
                    }

                    if (bracketLevel == 1)
                    {
                        contents += meParts[i] + " ";
                    }
                    continue;
                }

                if (meParts[i] == ")")
                {
                    bracketLevel--;
                    if (bracketLevel == 0)
                    {
                        Pip newPip = new Pip(newParts);
                        newPip.parent = this;
                        children.Add(newPip);
                        newParts = new List<string>();
                    }
                }

                // Only the first assignment at depth 0 switches mode. After it, '=' tokens are
                // ordinary parts of the right side.
                if (meParts[i] == "=" || meParts[i] == "+=" || meParts[i] == "-=" || meParts[i] == "*=" || meParts[i] == "/=")
                {
                    if (bracketLevel == 0)
                    {
                        equalsCheck = true;
                        continue;
                    }
                }

                if (meParts[i] == "+" || meParts[i] == "-" || meParts[i] == "*" || meParts[i] == "/" || meParts[i] == "%")
                {
                    if (bracketLevel == 1)
                    {
                        Pip newPip = new Pip(newParts);
                        newPip.parent = this;
                        children.Add(newPip);
                        newParts = new List<string>();
                        continue;
                    }

                }

                // A ',' at depth 0 matches neither case and is dropped.
                if (meParts[i] == ",")
                {
                    if (bracketLevel == 1)
                    {
                        //don't care about these functions, but we'll use the parameter associated with it as a parameter 
                        //to invoke

                        contents += meParts[i] + " "; //for simulated lines later.

                        Pip newPip = new Pip(newParts);
                        newPip.parent = this;
                        children.Add(newPip);
                        newParts = new List<string>();
                    }
                    else if (bracketLevel > 1)
                    {
                        newParts.Add(meParts[i]);
                    }
                }
                else
                {
                    if (bracketLevel > 0)
                    {
                        newParts.Add(meParts[i]);
                    }

                    if (bracketLevel == 0)
                    {
                        contents += meParts[i] + " ";
                    }
                }

            }
        }

        // Leftover tokens become a child only after an assignment. Without one, a group still open
        // at the end is discarded.
        if (equalsCheck == true && newParts.Count > 0)
        {
            Pip newPip = new Pip(newParts);
            newPip.parent = this;
            children.Add(newPip);
            newParts = new List<string>();
        }
    }

    /// <summary>
    /// Works in post-order: descendants' calls come before this node's own. A node adds its
    /// contents and a newline only if they hold "(".
    /// </summary>
    public string functionList()
    {
        string members = "";

        if (children.Count > 0)
        {
            for (int i = 0; i < children.Count; i++)
            {
                members += children[i].functionList();
            }
        }

        if (contents.Contains("("))
        {
            members += contents + "\n";
        }

        return members;
    }
}
