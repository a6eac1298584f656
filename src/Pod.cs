/*
 * Builds the same token tree as Pip, but each child is a new Pod GameObject spawned by
 * potTest.NewPod under this Pod's transform, so the parse shows up as a Transform hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pod : MonoBehaviour
{
    public PotTest potTest;

    public List<Pod> children;
    public Pod parent;
    public string contents;
    public int argumentCounter;

    /// <summary>
    /// Reduce does not create the children list, so the list must already exist, and potTest must
    /// be set, as NewPod does. Calling Reduce again resets contents but keeps the existing children
    /// and appends new ones.
    /// </summary>
    public void Reduce(List<string> meParts)
    {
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
                        // Each child is linked before its own Reduce runs, so the tree is built
                        // depth first.
                        Pod newPod = potTest.NewPod(transform).GetComponent<Pod>();
                        newPod.parent = this;
                        children.Add(newPod);
                        newPod.Reduce(newParts);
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
                        Pod newPod = potTest.NewPod(transform).GetComponent<Pod>();
                        newPod.parent = this;
                        children.Add(newPod);
                        newPod.Reduce(newParts);
                        newParts = new List<string>();
                    }
                }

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
                        Pod newPod = potTest.NewPod(transform).GetComponent<Pod>();
                        newPod.parent = this;
                        children.Add(newPod);
                        newPod.Reduce(newParts);
                        newParts = new List<string>();
                        continue;
                    }

                }

                if(meParts[i] == ",")
                {
                    if (bracketLevel == 1)
                    {
                        //don't care about these functions, but we'll use the parameter associated with it as a parameter 
                        //to invoke

                        contents += meParts[i] + " "; //for simulated lines later.

                        Pod newPod = potTest.NewPod(transform).GetComponent<Pod>();
                        newPod.parent = this;
                        children.Add(newPod);
                        newPod.Reduce(newParts);
                        newParts = new List<string>();
                    }
                    else if(bracketLevel > 1)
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

        if(equalsCheck == true && newParts.Count > 0)
        {
            Pod newPod = potTest.NewPod(transform).GetComponent<Pod>();
            newPod.parent = this;
            children.Add(newPod);
            newPod.Reduce(newParts);
            newParts = new List<string>();
        }

        // Each Pod logs when its Reduce finishes, so children log before their parent.
        print("my contents are " + contents);
    }
}
