/*
 * Parses one source file into a flat list of nodes for blocks, statements, directives, namespaces,
 * classes and functions, and saves that list as JSON. TreeBuilder scans the text into a tree of
 * ObjectBranch objects and lets SpelunkForClasses retype and rename class blocks.
 * GenerateObjectWithParentID then flattens the tree depth first into methods, handing out
 * sequential node IDs and recording parent and child links. Later passes, run in a fixed order,
 * fill short function names, each line's enclosing function, call references and a
 * "Class.function" lineage, and saveObject writes the list to finalFileName. currentID, methods,
 * roots and the two found flags live on the instance, and TreeBuilder does not reset them.
 */
using System.Linq;
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

using MicroscopeParser;
using CustomExtensions;


public class ParserPHP
{

    public string currentClassName;
    public string sourceInput;
    public string finalFileName;
    List<string> alphaMethod;

    /// <summary>
    /// Flat node list built by GenerateObjectWithParentID. Each node is appended right after its ID
    /// is taken, so methods[n] is the node whose nodeID is n. findParentFunctions,
    /// findFunctionReferences and findHierarchy rely on this when they index by parentID or
    /// functionID.
    /// </summary>
    public List<ClassMethodObject> methods;
    public List<ClassVariable> classVariables;
    
    /// <summary>
    /// Last node ID handed out. Starting at -1 makes the first root node 0, the node that
    /// findHierarchy treats as the top of every chain.
    /// </summary>
    public int currentID = -1;
    public string currentFile;
    /// <summary>
    /// Text of the statement or block header being scanned. TreeBuilder empties it whenever it
    /// makes a branch or closes a block.
    /// </summary>
    public string chunk;

    /// <summary>
    /// Trees built by TreeBuilder. StartGeneratingObjects flattens every tree held here, not only
    /// the newest one.
    /// </summary>
    public List<ObjectBranch> roots;
    int currentCounter = 0;
    string cacheFolder = "";
    int classIDForNamespaceFix = -1;    //used to expand global namespaces

    /// <summary>
    /// foundNamespace is set by a namespace node or by the "global" wrapper, and once set it stops
    /// any later class from getting a wrapper. foundClass gates SpelunkForClasses.
    /// </summary>
    bool foundNamespace = false;
    bool foundClass = false;

    /// <summary>
    /// Flattens every root into methods. The first root gets no parent (-1) and every later root gets
    /// parent 1. namespaceName is not read.
    /// </summary>
    void StartGeneratingObjects(string namespaceName)
    {
        GenerateObjectWithParentID(roots[0], -1);

        for (int i = 1; i < roots.Count; i++)
        {
            ObjectBranch myBranch = roots[i];
            GenerateObjectWithParentID(myBranch, 1);
        }

    }


    /// <summary>
    /// Gives -1 for a negative ID, the ID itself when that node is a function, and 0 otherwise. It
    /// does not climb the tree.
    /// </summary>
    int findParentFunction(int myID)
    {
        if (myID < 0)
        {
            return -1;
        }
        if (methods[myID].branchTypeAsString == "function")
        {
            return myID;
        }

        return (0);
    }

    /// <summary>
    /// For each "line" or "logic" node, climbs the parent chain and stores the nodeID of the
    /// nearest "function" ancestor in functionID. The climb ends when the ancestor being tested has
    /// parent -1, so the root itself is never tested, or when a node is its own parent. In either
    /// of those cases functionID is left as it was.
    /// </summary>
    void findParentFunctions()
    {
        for (int i = 0; i < methods.Count; i++)
        {
            ClassMethodObject thisObject = methods[i];
            if (thisObject.branchTypeAsString == "line" || thisObject.branchTypeAsString == "logic")
            {
                if (thisObject.parentID != -1)
                {
                    if (thisObject.branchTypeAsString != "function")
                    {
                        ClassMethodObject myParent = methods[thisObject.parentID];
                        while (myParent.parentID != -1)
                        {
                            if (myParent.branchTypeAsString == "function")
                            {
                                thisObject.functionID = myParent.nodeID;
                                break;
                            }
                            else
                            {
                                // infinite loop 
                                if (myParent.parentID == myParent.nodeID)
                                {
                                    break;
                                }
                                myParent = methods[myParent.parentID];
                            }
                        }




                    }
                }
            }
        }
    }

    /// <summary>
    /// For each "line" node whose text contains "(", takes the called name with tools.functionName
    /// and links it to every function whose simpleFunctionName equals it exactly, so two functions
    /// sharing a short name both gain the reference. It needs createShortFunctionNames and
    /// findParentFunctions to have run first. Every line is compared with every node, so the cost
    /// grows with lines times nodes.
    /// </summary>
    void findFunctionReferences()
    {
        for (int i = 0; i < methods.Count; i++)
        {
            ClassMethodObject thisObject = methods[i];
            if (thisObject.branchTypeAsString == "line")
            {
                if (thisObject.contents.Contains("("))
                {
                    string functionName = MicroscopeParser.tools.functionName(thisObject.contents);

                    for (int j = 0; j < methods.Count; j++)
                    {
                        ClassMethodObject thatObject = methods[j];
                        if (thatObject.branchTypeAsString == "function")
                        {
                            if (functionName == thatObject.simpleFunctionName)
                            {
                                //if we have an exact match, register this as a reference
                                thisObject.calloutIDs.Add(thatObject.nodeID);
                                // Also records the call on the enclosing function, so a function's
                                // outgoing calls can be read without visiting its lines; a call outside any function has none.
                                if (thisObject.functionID != -1)
                                    methods[thisObject.functionID].calloutIDs.Add(thatObject.nodeID);
                                // Marks the target as reached from at least one line.
                                thatObject.isCalled = true;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills simpleFunctionName for every "function" node from its header text.
    /// findFunctionReferences matches call sites only against these names.
    /// </summary>
    void createShortFunctionNames()
    {
        for (int i = 0; i < methods.Count; i++)
        {
            ClassMethodObject thisObject = methods[i];
            if (thisObject.branchTypeAsString == "function")
            {
                thisObject.simpleFunctionName = MicroscopeParser.tools.functionName(thisObject.contents);
            }
        }
    }

    /// <summary>
    /// Appends ob as a new node, then its children depth first, and returns the ID the caller
    /// should list as its child. IDs are handed out in visiting order, so a parent's ID is always
    /// lower than its children's. A class met while foundNamespace is false gets a "global"
    /// namespace node slipped in above it. For example, with parent 3 and next free ID 4, the
    /// namespace takes 4 and the class takes 5. The method returns 4, so the parent lists the
    /// namespace and the namespace lists the class.
    /// </summary>
    int GenerateObjectWithParentID(ObjectBranch ob, int parentID)
    {
        ClassMethodObject newObject = new ClassMethodObject();
        newObject.parentID = parentID;
        currentID++;
        newObject.nodeID = currentID;
        newObject.contents = ob.contents;
        newObject.branchTypeAsString = ob.branchTypeAsString();

        // Only the first root gets parent -1, and its text becomes the file name taken in the
        // constructor.
        if (parentID == -1)
        {
            newObject.contents = currentFile;
        }


        //////<<<<<<<<<<<<<<<<<<================================================================= START OF CLASS MANAGEMENT



        // SpelunkForClasses has typed each class and rewritten it to "class Namespace.Class"; a
        // statement such as "$class = 1" is no class.
        if (ob.type == branchType.classs)
        {
            foundClass = true;

            {
                // The wrapper is added only while foundNamespace is false, and the flag is set at
                // once, so each parser makes at most one wrapper. A namespace node also sets the
                // flag. The depth-first walk reaches a namespace before the classes inside it, so
                // those classes get no wrapper.
                if (foundNamespace == false)
                {
                    ClassMethodObject newNamespaceObject = new ClassMethodObject();
                    newNamespaceObject.parentID = parentID;
                    newNamespaceObject.lineNumber = 0;
                    // The wrapper takes the ID already reserved for this class, and the class
                    // takes the next one. Both are appended in ID order, so methods stays indexed
                    // by nodeID.
                    newNamespaceObject.nodeID = currentID;
                    // Its one child is the class, which takes the next ID.
                    newNamespaceObject.childNodeIDs.Add(currentID + 1);
                    // Same "global" word that climbForLongName puts in front of classes without a
                    // namespace.
                    newNamespaceObject.contents = "global";
                    newNamespaceObject.branchTypeAsString = "namespace";
                    methods.Add(newNamespaceObject);

                    //instead of assuming the parent is the namespace (which is not yet generated) we record this ID for later, when we can
                    //assign it's ID to it manually
                    classIDForNamespaceFix = currentID;

                    currentID++;
                    newObject.parentID = newNamespaceObject.nodeID;
                    newObject.nodeID = currentID;
                    foundNamespace = true;
                }



                string temp = newObject.contents.TrimAndReduce();
                temp.Substring("class".Length + 1);
                newObject.branchTypeAsString = "class";
            }
            // findHierarchy later reads this text as the class name.
            newObject.contents = newObject.contents.LastWordNoDots();
        }

        // Tested after the class step, on the text as it now stands. "namespace".Length + 1 is 10,
        // so after TrimAndReduce "namespace App.Core" is stored as "App.Core".
        if (newObject.contents.FirstWord() == "namespace")
        {
            string temp = newObject.contents.TrimAndReduce();
            string shorter = temp.Substring("namespace".Length + 1);
            newObject.branchTypeAsString = "namespace";
            newObject.contents = shorter;
            foundNamespace = true;
        }

        //////<<<<<<<<<<<<<<<<<<================================================================= END OF CLASS MANAGEMENT


        newObject.lineNumber = ob.lineNumber;
        newObject.argumentList = "";

        // Must stay before the child loop. Adding the node after its children would put them ahead
        // of it in methods and break the rule that a node's index equals its ID.
        methods.Add(newObject);


        for (int i = 0; i < ob.children.Count; i++)
        {
            ObjectBranch subChild = ob.children[i];
            int newID = GenerateObjectWithParentID(subChild, newObject.nodeID);
            newObject.childNodeIDs.Add(newID);
        }


        // A class that was given the "global" namespace hands its parent the namespace instead.
        return newObject.parentID == parentID ? newObject.nodeID : newObject.parentID;
    }




    /// <summary>
    /// The class name is the last word before the first ':' or, with no ':', the last word before
    /// "extends" or "implements". For example, "class Foo : Bar" and "class Foo extends Bar" give "Foo".
    /// </summary>
    string extractClassName(string theLine)
    {
        string result = "";
        if (theLine.IndexOf(':') == -1)
        {
            result = theLine.Split(new string[] { " extends ", " implements " }, StringSplitOptions.None)[0].LastWord();
        }
        else
        {
            result = theLine.Split(':')[0].LastWord();
        }
        return result;
    }


    //namespace, class must be prepended automatically here
    string climbForLongName(ObjectBranch startBranch)
    {
        // Builds a qualified class name from the nearest enclosing headers. It tests the branch
        // itself and then its ancestors for "class", and separately for "namespace". "class Foo
        // extends Bar" inside "namespace App" gives "App.Foo". With no namespace it gives
        // "global.Foo". With a namespace but no class it gives just the namespace, and with
        // neither it gives an empty string.
        string result = "";
        string className = "";
        string namespaceName = "";
        ObjectBranch spider = startBranch;


        // Ten steps bound each climb: the start branch and at most nine ancestors.
        for (int i = 0; i < 10; i++)
        {
            if (spider.contents.ContainsWord("class"))
            {
                className = extractClassName(spider.contents);
                break;
            }
            else
            {
                if (spider.parent == null)
                    break;

                spider = spider.parent;
            }
        }

        spider = startBranch;
        for (int i = 0; i < 10; i++)
        {
            if (spider.contents.ContainsWord("namespace"))
            {
                // namespaceAt + 10 skips the keyword and the one character after it, so "namespace
                // App" yields "App" after TrimAndReduce.
                int namespaceAt = spider.contents.IndexOf("namespace");
                namespaceName = spider.contents.Substring(namespaceAt + 10).TrimAndReduce();
                break;
            }
            else
            {
                if (spider.parent == null)
                    break;
                spider = spider.parent;
            }
        }

        if (namespaceName != "")
        {
            result = namespaceName;
        }
        if (className != "")
        {
            if (namespaceName != "")
            {
                result = namespaceName + "." + className;
            }
            else
            {
                result = "global." + className;
            }
        }
        return result;
    }

    /// <summary>
    /// Does nothing unless the file has a class. A block whose header declares a class is
    /// rewritten to "class Namespace.Class", typed as a class and not descended into. Any other
    /// block becomes a container and the recursion continues into it; statements and defines keep
    /// their type.
    /// </summary>
    void SpelunkForClasses(ObjectBranch branch)
    {
        if (foundClass)
        {
            if (branch.type == branchType.container && MicroscopeParser.tools.DetectClassDeclaration(branch.contents))
            {
                //all classes are now or should be declared with a long string.
                string newClassName = climbForLongName(branch);
                // The header is replaced, so the "extends" or "implements" part is lost. Later
                // steps see only "class Ns.Cls".
                branch.contents = "class " + newClassName;
                branch.type = branchType.classs;
                return;
            }
            else if (branch.type != branchType.line && branch.type != branchType.define)
            {
                branch.type = branchType.container;
            }

            for (int i = 0; i < branch.children.Count; i++)
            {
                SpelunkForClasses(branch.children[i]);
            }
        }
    }


    [ContextMenu("Tracer Sample")]
    void TracerSample()
    {
    }

    /// <summary>
    /// Context-menu commands that append a start marker (1) or a stop marker (0) through TTTTT.
    /// </summary>
    [ContextMenu("Tracer start now")]
    void TracerStartNow()
    {
        TTTTT(1, "start");
    }

    [ContextMenu("TracerStop")]
    void TracerStop()
    {
        TTTTT(0, "stop");
    }

    /// <summary>
    /// Appends one line, made of the number, a space and the comment, to a fixed text file. The
    /// StreamWriter is opened in append mode and closed after each write, so markers pile up across
    /// runs.
    /// </summary>
    void TTTTT(int lineNumber, string comment = "")
    {
        string myComment = lineNumber + " " + comment + "\n";
        write(myComment);

        void write(string ToWrite)
        {

            string path = "/Users/cylemex/Desktop/testCache/TTTTTData.txt";

            //Write some text to the test.txt file
            StreamWriter writer = new StreamWriter(path, true);
            writer.Write(ToWrite);
            writer.Close();
        }



    }


    /// <summary>
    /// Takes the source path, a cache folder and the JSON output path. currentFile keeps only the
    /// last part of the source path, which GenerateObjectWithParentID gives the root node as its
    /// text.
    /// </summary>
    public ParserPHP(string currentFilepath, string newCacheFolder, string outputPath)
    {
        sourceInput = currentFilepath;
        cacheFolder = newCacheFolder;
        finalFileName = outputPath;
        alphaMethod = new List<string>();
        currentFile = sourceInput.LastWordOfFilePath();
        currentID = -1;
        roots = new List<ObjectBranch>();
        classVariables = new List<ClassVariable>();
        currentCounter = 0;
        methods = new List<ClassMethodObject>();

    }

    //creates a root branch from the source
    public void TreeBuilder(string input)
    {
        // Scans the text one character at a time, with spider pointing at the innermost open
        // block. A '{' opens a container headed by the text gathered since the last break. A ';'
        // at parenthesis depth 0 closes a statement leaf. A '}' climbs back out, and '#' lines
        // become directive branches. For example, "function f($a) { echo $a; }" gives the root one
        // container headed "function f($a)" (after TrimAndReduce) holding one line "echo $a".
        // After the scan, TreeBuilder retypes classes, flattens the tree, runs the passes and
        // saves.
        int i = 0;

        ObjectBranch root = new ObjectBranch();
        // ExpandClassnames visits only the root's children, so the root keeps this type.
        root.type = branchType.namespacee;
        ObjectBranch spider = root;
        root.filePath = sourceInput;

        bool isSquareBracketOpen = false;
        bool isHashLineOpen = false;
        bool isLineCommentOpen = false;
        bool isBlockCommentOpen = false;

        List<string> otherIncludeTags = new List<string>();


        // Counts open parentheses outside strings and comments. The semicolons in "for ($i = 0; $i
        // < 3; $i++)" therefore do not end the statement, and the whole header stays in one chunk.
        int parenthesisLevel = 0;

        char[] letters = input.ToCharArray();
        chunk = "";
        // 1-based, incremented at each newline, including newlines inside block comments.
        int lineNumber = 1;

        bool inDoubleQuote = false;
        bool inSingleQuote = false;
        bool backslashpresent = false;

        for (i = 0; i < letters.Length; i++)
        {
            char character = letters[i];

            // A '#' line is gathered whole and a "//" or "/*" comment is skipped, so quotes, braces
            // and semicolons in them open and end nothing. Newlines still count.
            if (isHashLineOpen && character != '\n')
            {
                chunk += character;
                continue;
            }
            if ((isLineCommentOpen && character != '\n') || isBlockCommentOpen)
            {
                if (character == '\n') lineNumber++;
                if (character == '/' && letters[i - 1] == '*') isBlockCommentOpen = false;
                continue;
            }
            // Reached only on a newline or outside comments, so a line comment ends here and its
            // newline goes on to be counted below.
            isLineCommentOpen = false;
            if (character == '/' && i + 1 < letters.Length && (letters[i + 1] == '/' || letters[i + 1] == '*') && !inDoubleQuote && !inSingleQuote)
            {
                isLineCommentOpen = letters[i + 1] == '/';
                isBlockCommentOpen = letters[++i] == '*';
                continue;
            }

            // Inside a string, each backslash flips backslashpresent, so two backslashes in a row
            // leave it off and a single one leaves it on. With the flag on, the next quote is kept
            // as text instead of closing the string.
            if (inSingleQuote || inDoubleQuote)
            {
                if (character == '\\')
                {
                    if (backslashpresent == false)
                    {
                        backslashpresent = true;
                    }
                    else
                    {
                        backslashpresent = false;
                    }

                    chunk += character;
                    continue;
                }
            }

            // Traced on 'it\'s': the backslash sets the flag, the next quote only clears it, and
            // the final quote closes the string. Quote characters are always kept in chunk.
            if (character == '\'')
            {
                if (inSingleQuote == true) // a '...' string was open
                {
                    if (backslashpresent == true)
                    {
                        backslashpresent = false;
                    }
                    else
                    {
                        inSingleQuote = false;
                    }

                }
                else if (inDoubleQuote == false)
                {
                    inSingleQuote = true;
                }
                else
                {
                    //don't do anything. Only " may be closed with another "
                    if (backslashpresent == true)
                    {
                        backslashpresent = false;
                    }
                }

                chunk += character;
            }
            else if (character == '"')
            {
                if (inDoubleQuote == true)
                {
                    if (backslashpresent == true)
                    {
                        backslashpresent = false;
                    }
                    else
                    {
                        inDoubleQuote = false;
                    }


                }
                else if (inSingleQuote == false)
                {
                    inDoubleQuote = true;
                }
                else
                {

                    //don't do anything. Only ' may be closed with another '
                    if (backslashpresent == true)
                    {
                        backslashpresent = false;
                    }
                }

                chunk += character;
            }
            else if (inDoubleQuote || inSingleQuote)
            {
                //when this is happening, the other branches should not be being accessed at all.

                if (backslashpresent == true)
                {
                    if (character != '\'' && character != '"')
                        backslashpresent = false;
                }
                chunk += character;
            }
            else if (letters[i] == '#' && chunk.TrimAndReduce() == "" && inDoubleQuote == false && inSingleQuote == false)
            {
                chunk = "#";
                isHashLineOpen = true;
            }
            else
            {
                if (letters[i] == '\n')
                {
                    // A directive's branch is built after this increment, so it records the number
                    // of the line below the directive.
                    lineNumber++;

                    if (isHashLineOpen)
                    {
                        // "#if", "#region" and "include" open a nested branch. "#else" and "#elif"
                        // climb up and open a sibling. "#endif" and "#endregion" climb up. The
                        // rest become leaves.
                        if (chunk.TrimAndReduce().IndexOf("#if") == 0)
                        {
                            ObjectBranch newBranch = new ObjectBranch();
                            newBranch.parent = spider;
                            newBranch.type = branchType.define;
                            newBranch.lineNumber = lineNumber;
                            newBranch.contents = chunk.TrimAndReduce();
                            spider.children.Add(newBranch);
                            spider = newBranch;
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        else if (chunk.TrimAndReduce().IndexOf("include") == 0)
                        {
                            ObjectBranch newBranch = new ObjectBranch();
                            newBranch.parent = spider;
                            newBranch.type = branchType.define;
                            newBranch.lineNumber = lineNumber;
                            newBranch.contents = chunk.TrimAndReduce();
                            spider.children.Add(newBranch);
                            spider = newBranch;
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        else if (chunk.TrimAndReduce().IndexOf("#region") == 0)
                        {
                            ObjectBranch newBranch = new ObjectBranch();
                            newBranch.parent = spider;
                            newBranch.type = branchType.define;
                            newBranch.lineNumber = lineNumber;
                            newBranch.contents = chunk.TrimAndReduce();
                            spider.children.Add(newBranch);
                            spider = newBranch;
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        else if (chunk.TrimAndReduce().IndexOf("#else") == 0)
                        {
                            spider = spider.parent;
                            ObjectBranch newBranch = new ObjectBranch();
                            newBranch.parent = spider;
                            newBranch.type = branchType.define;
                            newBranch.lineNumber = lineNumber;
                            newBranch.contents = chunk.TrimAndReduce();
                            spider.children.Add(newBranch);
                            spider = newBranch;
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        else if (chunk.TrimAndReduce().IndexOf("#elif") == 0)
                        {
                            spider = spider.parent;
                            ObjectBranch newBranch = new ObjectBranch();
                            newBranch.parent = spider;
                            newBranch.type = branchType.define;
                            newBranch.lineNumber = lineNumber;
                            newBranch.contents = chunk.TrimAndReduce();
                            spider.children.Add(newBranch);
                            spider = newBranch;
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        else if (chunk.TrimAndReduce().IndexOf("#endif") == 0)
                        {
                            spider = spider.parent;
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        else if (chunk.TrimAndReduce().IndexOf("#endregion") == 0)
                        {
                            spider = spider.parent;
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        else if (chunk.TrimAndReduce().IndexOf("#line") == 0)
                        {
                            ObjectBranch newBranch = new ObjectBranch();
                            newBranch.parent = spider;
                            newBranch.type = branchType.define;
                            newBranch.lineNumber = lineNumber;
                            newBranch.contents = chunk.TrimAndReduce();
                            spider.children.Add(newBranch);
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        else if (chunk.TrimAndReduce().IndexOf("#error") == 0)
                        {
                            ObjectBranch newBranch = new ObjectBranch();
                            newBranch.parent = spider;
                            newBranch.type = branchType.define;
                            newBranch.lineNumber = lineNumber;
                            newBranch.contents = chunk.TrimAndReduce();
                            spider.children.Add(newBranch);
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        else if (chunk.TrimAndReduce().IndexOf("#warning") == 0)
                        {
                            ObjectBranch newBranch = new ObjectBranch();
                            newBranch.parent = spider;
                            newBranch.type = branchType.define;
                            newBranch.lineNumber = lineNumber;
                            newBranch.contents = chunk.TrimAndReduce();
                            spider.children.Add(newBranch);
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        else if (chunk.TrimAndReduce().IndexOf("#define") == 0)
                        {
                            ObjectBranch newBranch = new ObjectBranch();
                            newBranch.parent = spider;
                            newBranch.type = branchType.define;
                            newBranch.lineNumber = lineNumber;
                            newBranch.contents = chunk.TrimAndReduce();
                            spider.children.Add(newBranch);
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        else if (chunk.TrimAndReduce().IndexOf("#undef") == 0)
                        {
                            ObjectBranch newBranch = new ObjectBranch();
                            newBranch.parent = spider;
                            newBranch.type = branchType.define;
                            newBranch.lineNumber = lineNumber;
                            newBranch.contents = chunk.TrimAndReduce();
                            spider.children.Add(newBranch);
                            isHashLineOpen = false;
                            chunk = "";
                            continue;
                        }
                        // Any other '#' line is a comment, and is dropped.
                        isHashLineOpen = false;
                        chunk = "";
                        continue;
                    }
                }
                if (letters[i] == '(')
                {
                    parenthesisLevel++;
                }
                if (letters[i] == ')')
                {
                    parenthesisLevel--;
                }
                if (letters[i] == ';' && parenthesisLevel == 0)
                {
                    // A statement whose text contains "include " anywhere goes into
                    // otherIncludeTags instead of becoming a line branch.
                    if (chunk.TrimAndReduce().IndexOf("include ") != -1)
                    {
                        otherIncludeTags.Add(chunk.TrimAndReduce());
                        chunk = "";
                    }
                    else
                    {
                        // Its lineNumber is the line holding the ';'.
                        ObjectBranch endBranch = new ObjectBranch();
                        endBranch.parent = spider;
                        endBranch.contents = chunk.TrimAndReduce();
                        endBranch.type = branchType.line;
                        endBranch.lineNumber = lineNumber;
                        chunk = "";
                        spider.children.Add(endBranch);
                    }


                }
                else if (letters[i] == '[' && isSquareBracketOpen == false && parenthesisLevel == 0 && chunk.TrimAndReduce() == "")
                {
                    // A '[' that starts a statement opens a skipped span: the '[' and everything
                    // up to the next ']' stay out of chunk. A '[' after other text, as in "$a[0]",
                    // is kept.
                    isSquareBracketOpen = true; //if it's not an array assignment [0,1,2,][,,2,][""][] etc
                }
                else if (letters[i] == ']' && isSquareBracketOpen != false)
                {
                    isSquareBracketOpen = false;
                }
                else if (letters[i] == '{')
                {
                    // The gathered text becomes the block's header, and spider moves into the
                    // block, so everything up to the matching '}' lands among its children.
                    ObjectBranch endBranch = new ObjectBranch();
                    endBranch.parent = spider;
                    endBranch.contents = chunk.TrimAndReduce();
                    endBranch.type = branchType.container;
                    endBranch.lineNumber = lineNumber;
                    chunk = "";
                    spider.children.Add(endBranch);
                    // Seen here, so that ExpandClassnames, which runs before the flattening, types the classes.
                    foundClass = foundClass || MicroscopeParser.tools.DetectClassDeclaration(endBranch.contents);

                    spider = endBranch;
                }
                else if (letters[i] == '}')
                {
                    // An unmatched brace leaves the root as it is.
                    if (spider.parent != null)
                        spider = spider.parent;
                    // Text gathered since the last ';', such as a final statement written without
                    // one, is dropped when its block closes.
                    chunk = "";
                }
                else
                {
                    if (isSquareBracketOpen == false)

                        chunk += letters[i]; //ignoring new lines here actually will help the stringstuff
                }
            }
        }



        // Must run before flattening, because GenerateObjectWithParentID recognises a class only
        // by the classs type set here.
        ExpandClassnames(root);

        roots.Add(root);
        currentCounter++;

        roundUpZeroLevels(root);
        // Flattens every tree in roots into methods. The passes that follow depend on their order:
        // short names and enclosing functions must exist before findFunctionReferences reads them.
        StartGeneratingObjects("CylemexWhatAreYouDoing");

        //find all functions, and store them in a data structure
        //then revisit all functions again, for references that would would have HAD to have been already noted in the first pass. 


        createShortFunctionNames();

        //how connected to  a function is every line

        findParentFunctions();

        //find all function callouts and references
        findFunctionReferences();

        //find the hierarchy namespace>class>function  of all functions
        findHierarchy();

        saveObject(finalFileName);
    }

    void roundUpZeroLevels(ObjectBranch thisBranch)
    {
        ObjectBranch parent = thisBranch.parent;
    }

    /// <summary>
    /// For each node, collects its ancestors from the parent upward, leaving out node 0. When there
    /// are at least three, it names the node by the second- and third-highest ones, the class and
    /// the function. A line in function f of class Foo under the global wrapper has ancestors f,
    /// Foo, global, so its lineage becomes "Foo." followed by what tools.functionName extracts from
    /// f's header. Deeper lines keep the same two names, while functions and classes themselves
    /// have too few ancestors and get none.
    /// </summary>
    void findHierarchy()
    {
        for (int i = 0; i < methods.Count; i++)
        {
            ClassMethodObject evaluateMe = methods[i];

            List<ClassMethodObject> hierarchyList = new List<ClassMethodObject>();
            int nextParent = evaluateMe.parentID;

            // Climbs until it reaches node 0, so every chain must end at node 0 (whose own parent is -1).
            while (nextParent > 0)  //using a while instead a for because i don't know my stop sequence.
            {
                ClassMethodObject thatObject = methods[evaluateMe.parentID];
                thatObject = methods[nextParent];
                hierarchyList.Add(thatObject);
                nextParent = thatObject.parentID;
            }

            if (hierarchyList.Count > 2)
            {
                string possibleClassName = hierarchyList[hierarchyList.Count - 2].contents;
                if (possibleClassName.IndexOf("class ") != -1)
                {
                    possibleClassName = possibleClassName.Substring(6);
                }

                string possibleFunctionName = (hierarchyList[hierarchyList.Count - 3].contents);
                possibleFunctionName = MicroscopeParser.tools.functionName(possibleFunctionName);

                evaluateMe.lineage = possibleClassName + "." + possibleFunctionName;

            }
        }


    }

    /// <summary>
    /// Writes the whole node list, wrapper namespace nodes included, as indented JSON to the given
    /// path.
    /// </summary>
    void saveObject(string myFilePath)
    {
        tools.writeafile(myFilePath, Newtonsoft.Json.JsonConvert.SerializeObject(methods, Formatting.Indented), false);
    }


    /// <summary>
    /// Runs SpelunkForClasses on each direct child of the root. The root itself is never retyped.
    /// </summary>
    void ExpandClassnames(ObjectBranch rooty)
    {
        for (int i = 0; i < rooty.children.Count; i++)
        {
            ObjectBranch branchy = rooty.children[i];
            climbForLongName(branchy);
            SpelunkForClasses(branchy);
        }
    }
}
