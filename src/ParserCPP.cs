using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;


public class ParserCPP
{
	string cacheFolder = "";
	string version = "beta 1.05";

	int classIDForNamespaceFix = -1;

	public string currentClassName;
	public string sourceInput;
	public string finalFileName;

	public List<ClassMethodObject> methods;

	public List<ClassVariable> classVariables;

	public int currentID;


	public string currentFile;
	public string chunk;

	public List<ObjectBranch> roots;

	int currentCounter;



	
	bool foundNamespace;
	
	bool inClass;



	//----------------------------------------
	//      Tracer
	//----------------------------------------
	bool TracerStarted;
	List <string> TracerData;
	
	void TTTTT(int lineNumber, string comment = ""){ }
	void TracerSample()	{ }
	 void TracerStartNow()	{ TTTTT(1, "start");  }
	 void TracerStop() { TTTTT(0, "stop");  }

	public ParserCPP(string currentFilepath)
	{
		TracerStartNow();TTTTT(47,"" );


		sourceInput = currentFilepath;
		currentFile = CustomExtensions.StringExtension.LastWordOfFilePath(sourceInput);
		currentID = -1;
		roots = new List<ObjectBranch>();
		classVariables = new List<ClassVariable>();
		currentCounter = 0;

		methods = new List<ClassMethodObject>();

	}

	//------------------------------------------------------
	void StartGeneratingObjects(string namespaceName)
	{

		GenerateObjectWithParentID(roots[0], -1);TTTTT(538,"" );

		for(int i  = 1; i < roots.Count; i ++)
		{
			ObjectBranch branch = roots[i];

			// Every root after the first is attached under node 0, the root generated from
			// roots[0].
			GenerateObjectWithParentID(branch, 0);
		}

	}

	int findParentFunction(int myID)
	{
		TTTTT(554,"" );

		// A negative ID means the node has no parent.
		if(myID < 0) return -1;

		if(methods[myID].branchTypeAsString == "function")
			return myID;

		// Any non-function ID maps to node 0 rather than walking further up the tree.
		return 0;
	}

	//--------------------------------------
	void findParentFunctions()
	{
		TTTTT(569,"" );

		for(int i =0; i < methods.Count; i++)
		{
			ClassMethodObject theBranch = methods[i];

			//find all lines and then climb all ancestors to see if they belong to a parent
			// function. Apply that parent function's ID to the line's functionID variable.
			if(theBranch.branchTypeAsString == "line" || theBranch.branchTypeAsString == "logic")
			{
				if(theBranch.parentID != -1)
				{	
					if(theBranch.branchTypeAsString == "function")
					{
					}
					else
					{
						ClassMethodObject branch = methods[theBranch.parentID];

						while(branch.parentID != -1)
						{

				            if(branch.branchTypeAsString == "function")
				               {
				               	theBranch.functionID = branch.nodeID;
				                     		TTTTT(586,"" );
				                break;
				               }

				               // A node that is its own parent would loop forever, so the climb
				               // stops there.
				               if(branch.parentID == branch.nodeID)
				               {TTTTT(593,"" );
				                    break;
				               }
				               branch = methods[branch.parentID];
	    				}

					}

				}
			}
			

		}

	}

	//------------------------------------------
	void findFunctionReferences()
	{
		TTTTT(608,"" );

		for(int i =0; i < methods.Count; i++)
		{
			ClassMethodObject theObject = methods[i];

				if(theObject.branchTypeAsString == "line" && theObject.contents.Contains("("))
				{

					//this is a function callout
					string myFunctionName = MicroscopeParser.tools.functionName(theObject.contents);

					//find that function

					for(int j = 0; j < methods.Count; j++)
					{
						ClassMethodObject thisGuy = methods[j];

						// Matching uses only the short name, so every overload or same-named
						// function in other classes is linked.
						if(thisGuy.branchTypeAsString == "function" && myFunctionName == thisGuy.simpleFunctionName)
						{
							theObject.calloutIDs.Add(thisGuy.nodeID);

							// The callee is also recorded on the enclosing function, so a function
							// lists every call made by its lines. This relies on
							// findParentFunctions having run first; a call outside any function has none.
							if(theObject.functionID != -1)
								methods[theObject.functionID].calloutIDs.Add(thisGuy.nodeID);

							thisGuy.isCalled = true;
						}
				}

				}


 
			
		}
	}

	// remove all text after the first ( in each function name
	//--------------------------------------
	void createShortFunctionNames()
	{
		TTTTT(648,"" );

		for(int i = 0; i < methods.Count; i ++)
		{
			if(methods[i].branchTypeAsString == "function")
			{
				methods[i].simpleFunctionName = MicroscopeParser.tools.functionName(methods[i].contents);
							}
		}
	}

	//-------------------------------------------------------
	int GenerateObjectWithParentID (ObjectBranch ob ,int parentID)
	{
		TTTTT(662,"" );
		ClassMethodObject branch = new ClassMethodObject();
		
		branch.parentID = parentID;
		branch.filePath = sourceInput;
		// IDs are handed out in depth-first order starting at 0, which is what lets later passes
		// use a node ID as an index into methods.
		currentID ++;
		branch.nodeID = currentID;

		branch.contents = ob.contents;

		branch.branchTypeAsString = ob.branchTypeAsString();

		if(parentID == -1)
		{
			// The root node's contents are replaced by the file name so the top of the saved tree
			// shows which file it came from.
			branch.contents = currentFile;
		}
		
		if(CustomExtensions.StringExtension.FirstWord(branch.contents)== "class")
		{
			//if we haven't found a namespace in this file then create one
			//called global.

			if(!foundNamespace)
			{
				TTTTT(681,"" );

				ClassMethodObject namespaceBranch = new ClassMethodObject();

				namespaceBranch.parentID = parentID;
				namespaceBranch.filePath = sourceInput;

				namespaceBranch.lineNumber = 0;
				// The synthetic namespace takes the ID already given to this class, then the class
				// moves to the next ID, so both are registered in methods in ascending ID order.
				namespaceBranch.nodeID = currentID;
				// Its one child is the class, which takes the next ID.
				namespaceBranch.childNodeIDs.Add(currentID + 1);

				namespaceBranch.contents = "global";
				namespaceBranch.branchTypeAsString = "namespace";

				methods.Add(namespaceBranch);
				classIDForNamespaceFix = currentID;
				currentID ++;

				branch.parentID = namespaceBranch.nodeID;
				branch.nodeID = currentID;
				foundNamespace = true;
			}

			CustomExtensions.StringExtension.TrimAndReduce(branch.contents).Substring("class".Length + 1);


			branch.branchTypeAsString = "class";
			
			branch.contents = CustomExtensions.StringExtension.LastWordNoDots(branch.contents);
			
			
		}
		
		if(CustomExtensions.StringExtension.FirstWord(branch.contents) == "namespace")
		{TTTTT(705,"" );
			
			string temp =CustomExtensions.StringExtension.TrimAndReduce(branch.contents).Substring("namespace".Length).Trim();
			
			branch.branchTypeAsString = "namespace";
			
			branch.contents = temp;
			
			foundNamespace = true;
		}
		
		branch.lineNumber = ob.lineNumber;
		
		//argument list

		branch.argumentList = "";
		
		
		//main
		methods.Add(branch);


		//call this method for all children

		for(int i =0; i < ob.children.Count; i ++)
		{
			TTTTT(723,"" );

			ObjectBranch child = ob.children[i];
			
			// Recursion finishes the whole subtree before the next sibling, so a child's ID is
			// always greater than its parent's.
			int childID = GenerateObjectWithParentID(child,branch.nodeID);
			
			branch.childNodeIDs.Add(childID);
			
		}
		
		// A class that was given the "global" namespace hands its parent the namespace instead.
		return branch.parentID == parentID ? branch.nodeID : branch.parentID;
	}

	//---------------------------------------------------
	string extractClassName(string theLine)
	{
		string ret = "";TTTTT(747,"" );

		// For "class A : B" only the text before the colon is used, so the result is "A" and not
		// the base class.
		if(theLine.IndexOf(':') == -1)
		{
			ret = CustomExtensions.StringExtension.LastWord (theLine);
		}
		else
		{
			ret = CustomExtensions.StringExtension.LastWord(theLine.Split(':')[0]);
		}
		return ret; 
	}
	
	//--------------------------------------------------
	string climbForLongName(ObjectBranch startBranch)
	{
		string ret = "";
		string tempClassName = "";
		string tempNamespaceName = "";
		ObjectBranch parent = startBranch;
		
		//climb the hierarchy until you find class.
		TTTTT(772,"" );

		// Climbs at most ten levels, so a class more than ten levels up is not found and the name
		// comes back empty.
		for(int i = 0; i < 10; i ++)
		{
			if(CustomExtensions.StringExtension.ContainsWord(parent.contents, "class"))
			{
					tempClassName = extractClassName(parent.contents);

					break;
			}
			if(parent.parent == null)break;
			parent = parent.parent;
		}

		parent = startBranch;


		TTTTT(794,"" );

		
		for(int i = 0; i < 10; i ++)
		{
			if(CustomExtensions.StringExtension.ContainsWord(parent.contents, "namespace"))
			{
				int index = parent.contents.IndexOf("namespace");

				// Takes the text after "namespace" as the name; an anonymous namespace has none.
				tempNamespaceName =  CustomExtensions.StringExtension.TrimAndReduce(parent.contents.Substring(index+ "namespace".Length));
				
				break;
			}
			if(parent.parent == null)break;
			parent = parent.parent;
		}

		if(tempNamespaceName != "")
		{

			ret = tempNamespaceName;

		}

		if(tempClassName != "")
		{
			
			if(tempNamespaceName != "")
				ret = tempNamespaceName +"." + tempClassName;
			else
				ret = "global." + tempClassName;

		}
		
		return ret;
	}
	
	//--------------------------------------
	void SpelunkForClasses(ObjectBranch branch)
	{
		TTTTT(840,"" );

		// Once a branch is recognised as a class, its children are not searched, so nested classes
		// keep their original contents. A template's parameter list ("template<class T>") declares
		// no class, so only the text after it counts.
		if(CustomExtensions.StringExtension.ContainsWord(branch.contents.StartsWith("template") ? branch.contents.Substring(branch.contents.IndexOf('>') + 1) : branch.contents, "class"))
		{
			string longName = climbForLongName(branch);
			// Rewrites the contents as "class Namespace.Name"; GenerateObjectWithParentID later
			// keeps only the last dot-free word.
			branch.contents = "class " + longName;
			
			 branch.type = branchType.classs;
		}
		else
		{
			// Statements stay lines and includes stay defines, as they do inside a class.
			if(branch.type != branchType.line && branch.type != branchType.define)
				branch.type = branchType.container;
			for(int i = 0; i < branch.children.Count;i ++)
			{
				SpelunkForClasses(branch.children[i]);
			}

		}
	}
	
	/** This function takes in a massive text blob, reads the characters one by one and creates a first-pass hierarchy
     * of branch objects.
     *If you look at ObjectBranch, you will notice that it references its children and its parent. This way we can simulate
     * how c++ (or any curly brace language) reads in.
     * */
	public void TreeBuilder( string input) 
	{
		//---------------
		// PROPERTIES ---------
		//---------------
		int i = 0;
		
		ObjectBranch root = new ObjectBranch();
		root.type = branchType.namespacee;
		
		
		ObjectBranch current = root;

		root.filePath = sourceInput;
		
		/** Tracks whether or not we are inside an indexor declaration. We don't need to worry about these, but need to make sure
         * we don't accidentally turn them into branches.**/
		bool inSquareBrackets = false;
		
		/** Tracks whether or not we are inside a preprocessor instruction.**/
		bool inPreProcessorInstruction = false;
		
		List<string> currentUsings = new List<string>();
		
		/** high precedence logical chracters prevent low precedence characters from engaging.**/
		int logicalPrecedence = 0;
		
		char[] inputData = input.ToCharArray ();
		
		chunk = "";
		
		int currentLineNumber = 1;
		// The count goes up after the newline, so a preprocessor line, which ends at its newline, keeps its own number.
		bool lineEnded = false;

		bool inApostrophe = false;
		bool inQuote= false;

		bool inEscape = false;

		//MAIN LOOP
		for(i = 0; i < inputData.Length; i++) 
		{
			char currentCharacter = inputData[i];
			if(lineEnded) currentLineNumber ++;
			lineEnded = false;

			//set up escape logic.

			if(inApostrophe || inQuote)
			{
				if(currentCharacter == '\\')
				{
					if(inEscape == false)
					{
						inEscape = true;

					}
					else
					{
						inEscape = false;
					}
					chunk += currentCharacter.ToString();
					continue;
				}
			}

			// A comment is passed over, its line ends counted, so nothing in it reaches the tree.
			if(!inApostrophe && !inQuote && currentCharacter == '/' && i + 1 < inputData.Length && (inputData[i + 1] == '/' || inputData[i + 1] == '*'))
			{
				int end = inputData[i + 1] == '/' ? input.IndexOf('\n', i) : input.IndexOf("*/", i + 2);
				end = end == -1 ? inputData.Length : inputData[i + 1] == '/' ? end : end + 2;
				currentLineNumber += input.Substring(i, end - i).Split('\n').Length - 1;
				i = end - 1;
				continue;
			}

			if(currentCharacter == '\'')
			{

				if(inApostrophe)
				{
					if(inEscape)
					{
						inEscape = false;
					}
					else
					{
						inApostrophe = false;	
					}
				}
				else if(!inQuote)
				{
					inApostrophe = true;
				}
				else if (inEscape)
				{
						inEscape = false;
				}

				chunk += currentCharacter.ToString();
				continue;
			}

			if(currentCharacter == '\"')
			{
				if(inQuote)
				{
					if(inEscape)
					{
						inEscape = false;
					}
					else
					{
						inQuote = false;	
					}
				}
				else if(!inApostrophe)
				{
					inQuote = true;
				}
				else if (inEscape)
				{
						inEscape = false;
				}
				chunk += currentCharacter.ToString();
				continue;
			}

			// Everything inside a literal goes straight into the chunk, so braces, semicolons and
			// parentheses in strings never change the tree.
			if(inQuote || inApostrophe)
			{
				if(inEscape && currentCharacter != '\'' && currentCharacter != '\"')
				{
					inEscape = false;
				}
				chunk += currentCharacter.ToString();
				continue;
			}

			//end escape logic

			
			//we have to ignore preprocessor conditionals
			if(inputData[i] == '#' && CustomExtensions.StringExtension.TrimAndReduce(chunk) == "" && !inApostrophe && !inQuote)
			{
				chunk ="#";
				inPreProcessorInstruction = true;
			}
			else
			{
				// |==============================|
				// |    NEW LINE CHARACTER        |
				// |==============================|
				if(inputData[i] == '\n')
				{
					
					lineEnded = true;
					
					
					if(inPreProcessorInstruction)
					{

						//-------------------------
						//#if
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#if") == 0)
						{
							
							ObjectBranch newOne = new ObjectBranch();
							
							newOne.parent = current;
							newOne.type = branchType.define;
							newOne.lineNumber = currentLineNumber;
							newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
							
							current.children.Add(newOne);
							current = newOne;
							
							inPreProcessorInstruction = false;
							chunk = "";
							continue;
						}
						
						
						//-------------------------
						//#includes
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#include") == 0)
						{
							ObjectBranch newOne = new ObjectBranch();
							
							newOne.parent = current;
							newOne.type = branchType.define;
							newOne.lineNumber = currentLineNumber;
							
							
							
							newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
							
							
							current.children.Add(newOne);
							
							
							
							inPreProcessorInstruction = false;
							
							chunk = "";
							continue;
						}
						
						
						
						//-------------------------
						//#region
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#region") == 0)
						{
							ObjectBranch newOne = new ObjectBranch();
							
							newOne.parent = current;
							newOne.type = branchType.define;
							newOne.lineNumber = currentLineNumber;
							newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
							
							
							current.children.Add(newOne);
							current = newOne;
							
							
							inPreProcessorInstruction = false;
							
							chunk = "";
							continue;
						}
						
						//-------------------------
						//#else
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#else") == 0)
						{
							//move to branch
							
							
							
							current = current.parent;//go up one
							
							
							ObjectBranch newOne = new ObjectBranch();
							
							newOne.parent = current;
							newOne.type = branchType.define;
							newOne.lineNumber = currentLineNumber;
							newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
							
							current.children.Add(newOne);
							current = newOne;
							
							
							inPreProcessorInstruction = false;
							
							chunk = "";
							continue;
						}
						
						//-------------------------
						//#elif
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#elif") == 0)
						{
							
							
							
							
							current = current.parent;//go up one
							
							ObjectBranch newOne = new ObjectBranch();
							
							newOne.parent = current;
							newOne.type = branchType.define;
							newOne.lineNumber = currentLineNumber;
							newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
							
							
							current.children.Add(newOne);
							current = newOne;
							
							
							
							inPreProcessorInstruction = false;
							
							chunk = "";
							continue;
						}
						
						//-------------------------
						//#endif
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#endif") == 0)
						{
							
							
							
							current = current.parent;//go up one
							
							inPreProcessorInstruction = false;
							
							chunk = "";
							continue;
						}
						
						//-------------------------
						//#endregion
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#endregion") == 0)
						{
							
							
							
							current = current.parent;//go up one
							
							inPreProcessorInstruction = false;
							chunk = "";
							continue;
						}
						
						
						//-------------------------
						//#line
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#line") == 0)
						{
							
							
							ObjectBranch newOne = new ObjectBranch();
							
							newOne.parent = current;
							newOne.type = branchType.define;
							newOne.lineNumber = currentLineNumber;
							
							newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
							
							
							
							current.children.Add(newOne);
							
							inPreProcessorInstruction = false;
							
							chunk = "";
							continue;
							
						}
						
						//-------------------------
						//#error  ====
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#error") == 0)
						{
							ObjectBranch newOne = new ObjectBranch();
							
							newOne.parent = current;
							newOne.type = branchType.define;
							
							
							newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
							
							newOne.lineNumber = currentLineNumber;
							current.children.Add(newOne);
							
							inPreProcessorInstruction = false;
							
							chunk = "";
							continue;
						}
						
						//-------------------------
						//#warning  ====
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#warning") == 0)
						{
							ObjectBranch newOne = new ObjectBranch();
							
							newOne.parent = current;
							newOne.type = branchType.define;
							newOne.lineNumber = currentLineNumber;
							
							
							newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
							
							
							current.children.Add(newOne);
							
							inPreProcessorInstruction = false;
							
							chunk = "";
							continue;
						}
						
						//-------------------------
						//#define
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#define") == 0)
						{
							ObjectBranch newOne = new ObjectBranch();
							
							newOne.parent = current;
							newOne.type = branchType.define;
							newOne.lineNumber = currentLineNumber;
							
							newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
							
							
							
							current.children.Add(newOne);
							
							
							inPreProcessorInstruction = false;
							
							chunk = "";
							continue;
						}
						
						//-------------------------
						//#undef
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#undef") == 0)
						{
							ObjectBranch newOne = new ObjectBranch();
							
							newOne.parent = current;
							newOne.type = branchType.define;
							
							newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
							
							newOne.lineNumber = currentLineNumber;
							
							current.children.Add(newOne);
							
							inPreProcessorInstruction = false;
							
							chunk = "";
							continue;
						}

						//-------------------------
						//any other (#pragma...)
						//-------------------------
						if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("#") == 0)
						{
							ObjectBranch newOne = new ObjectBranch();
							newOne.parent = current;
							newOne.type = branchType.define;
							newOne.lineNumber = currentLineNumber;
							newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
							current.children.Add(newOne);
							inPreProcessorInstruction = false;
							chunk = "";
							continue;
						}
					}
				}//NEW LINE
				
				
				//count the parens - a semicolon inside of a paren set can be ignored.
				if(inputData[i] == '(') logicalPrecedence ++;
				
				if(inputData[i] == ')') logicalPrecedence --;
				
				
				
				
				if(inputData[i] == ';' && logicalPrecedence == 0)
				{

					// Any statement containing "using " is collected as a using directive and not
					// added to the tree.
					if(CustomExtensions.StringExtension.TrimAndReduce(chunk).IndexOf("using ") != -1)
					{

						currentUsings.Add(CustomExtensions.StringExtension.TrimAndReduce(chunk));
						
						chunk = "";
						
						
					}
					else
					{
						ObjectBranch newOne = new ObjectBranch();
						
						newOne.parent = current;
						
						newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
						
						newOne.type = branchType.line;
						newOne.lineNumber = currentLineNumber;
						chunk = "";
						
						
						current.children.Add(newOne);
					}
					
					
				}
				else
				{
					// A '[' at the start of a statement with depth zero begins an attribute;
					// characters are dropped until the next ']'.
					if(inputData[i] == '['  && inSquareBrackets == false && logicalPrecedence == 0 && CustomExtensions.StringExtension.TrimAndReduce(chunk) == "")
					{
						
						inSquareBrackets = true;
					}
					else
					{
						if(inputData[i] == ']'  && inSquareBrackets != false)
						{
							inSquareBrackets = false;
						}
						else
						{
							// Text collected before '{' becomes the header of the new container,
							// which then holds everything up to the matching '}'.
							if(inputData[i] == '{')
							{
								ObjectBranch newOne = new ObjectBranch();
								
								newOne.parent = current;
								newOne.contents = CustomExtensions.StringExtension.TrimAndReduce(chunk);
								newOne.type = branchType.container;
								
								
								newOne.lineNumber = currentLineNumber;
								chunk = "";
								
								
								
								
								
								current.children.Add(newOne);
								
								current = newOne;
							}
							else
							{
								if(inputData[i] == '}')
								{
									// An unmatched closing brace can move current to null, and the
									// next node added would then fail.
									current = current.parent;
									chunk = "";
								}
								else // inside indexor, or less-important logical expressions with commas. Basically
									// we don't care what is in an indexor (ex: Object[3])
									// what we do care about is the preceding term.
								{
									if(!inSquareBrackets)
									{
										chunk += inputData[i].ToString();
									}
								}


								
							}
						}
					}
				}
			}
		}
		
		
		//go one more stop to find classes with apis surrounding "class"
		
		ExpandClassnames(root);

		string myData = "";

		for(int j = 0; j < currentUsings.Count; j ++)
		{
			// Each using directive is written with depth 0, ahead of the formatted tree.
			myData += currentUsings[j] + "\t0\n";
		}
		
		for(int j = 0; j < root.children.Count; j ++)
		{
			myData += root.children[j].PowerFormat(0);
		}
		//we take a second pass to turn each branch's when the class name is butted up against the {, for example.
		
		roots.Add(root);


		myData = myData.Trim();

		
		currentCounter++;

		StartGeneratingObjects("CylemexWhatAreYouDoing");

		//look for all methods and assign them shortened
		//names without the params
		createShortFunctionNames();


		// The order of these passes matters: short names must exist before references are matched,
		// and functionIDs must be set before references are added to the enclosing function.
		findParentFunctions();

		findFunctionReferences();

		findHierarchy();

		// write out the data file when a caller names one
		if(finalFileName != null)
		{
			saveObject(finalFileName);
		}
	
		
	}

	void findHierarchy()
	{
		TTTTT(866,"" );
		//go through all methods and assign them full names - for example
		// if they are declared inside a class convert their contents from:
		// int Get_time():
		// to
		// int SoThis.Get_time():


		for(int i = 0; i < methods.Count; i ++)
		{
			ClassMethodObject passedInLine = methods[i];

			List<ClassMethodObject> ancestors = new List<ClassMethodObject>();

            int parentID = passedInLine.parentID;

            // Collects every ancestor but namespaces from the nearest parent up to the root, so the
            // last entry is the file root, the one before it is the top-level container and the one
            // before that is the next level down.
            while (parentID != -1)
            {

                // Both lookups index by node ID; this holds because GenerateObjectWithParentID
                // adds each node to methods right after taking its ID, so methods[n].nodeID == n
                // until a synthetic namespace node shares an ID with the class after it.
                ClassMethodObject parent = methods[passedInLine.parentID];

                parent = methods[parentID];

                // Namespaces below the root, the synthetic "global" one too, are passed over, so a
                // class stays second from the top whether or not a namespace holds it.
                if(parent.branchTypeAsString != "namespace" || parent.parentID == -1)
                	ancestors.Add(parent);

	            parentID = parent.parentID;

            }

            // With at least three ancestors, lineage joins the second-from-top name with the
            // third-from-top name; for ancestors [if, Get_time(), class SoThis, file] this gives
            // "SoThis.Get_time".
            if(ancestors.Count > 2)
            {
            	string c = ancestors[ancestors.Count-2].contents;

            	if(c.IndexOf("class ")!= -1)
            	{
            		// Drops the six characters of "class " so only the name after it remains.
            		c = c.Substring(6);
            	}
            	string m =ancestors[ancestors.Count-3].contents;

            	m = MicroscopeParser.tools.functionName(m);

            	passedInLine.lineage = c + "." + m;
            }

		}
	}

	private void saveObject(string myFilePath)
	{TTTTT(906,"" );
		
		// The whole flat node list is written as indented JSON; links between nodes are kept only
		// as parent, child and callout IDs.
		MicroscopeParser.tools.writeafile(myFilePath, JsonConvert.SerializeObject(methods, Formatting.Indented), false);
	}
	
	//use the class keyword to find the class that the unknown brackets probably belong to....
	private void ExpandClassnames(ObjectBranch rooty)
	{TTTTT(920,"" );
		
		
		
		
		for(int i = 0; i < rooty.children.Count; i ++)
		{
			ObjectBranch branch = rooty.children[i];
			
			climbForLongName(branch);
			
			
			
			SpelunkForClasses(branch);
		}
	}
}
