using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Linq;
using CustomExtensions;
public class MicroscopeParserInternal : MonoBehaviour
{
    #region Variables
    string version = "beta 1.04"; // Version
    public GameObject sourceWindow; // The Source Window that asks for a filepath, currently mostly unused.
    public InputField sourceInputField; // The Input Field that says where a file is located;
    public string sourceInput; // The generic place to store a filepath pointing to a file.
    public string finalFileName; // The final file name (.txt) where to store the JSON for non-"3D" loads
    public ClassReconstructor reconstructor; // Class Reconstructor, builds the trees and views out of the parsed JSON.
    public List<FileObject> Files; // A list of Files (cast as File Objects, basically one newly instanced as it is read.)
    public TextAsset depfunctions; // A text assest containing a list of deprecated functions.  Functions in this list when identified will lead to a red marking.
    int classIDForNamespaceFix = -1; // The ID of the namespace inserted ahead of a class when no namespace was found.
    int classID = -1; // The ID of the Class being parsed. used to denote all variables within the correct parent of a class as "classvariable". 
    string depListStrings = ""; // the words in the  deprecated text asset file, turned into one humonguous string and reparsed. allowing for new lines, and ","
    public int currentID; // the ID applied to a class, function, variable, or whatnot, which describes where it lands in the list of cross referenced methods to be sorted in the 3D mesh.  A bit sloppy.
    public string currentFilepath; // The filepath of the file currently being parsed.
    public string currentFile; // the file currently being parsed.
    public string chunk; // the tidbit broken off  after an encounter with a whitespace character, used to denote classes, functions, and words.
    public Text statusMessage; // Status message on the main page of where the parser currently is
    private int currentCounter; // counter of trees built for the current file.
    private bool foundNamespace; // has a namespace been identified in the first line?
    public Text FileError; // The error message displayed on the main page of the parser
    public LaunchFile lifty; // the transport object for launching files into the Source Code Window.

    public string[] deps; // An array of strings split by "\n" which contain the deprecated keywords and functions.
    public List<string> BadList; // Not Used but here, suprising how little it is used.

    List<string> DepList; // a list of detected deprecations. 
    public bool is3DVersion = false; // tells the parser if it is the 3D version of the code to not send it straight onto the Source Window. 
    List<string> includes; // A list of found namespace includes, or !in the case of java, the java "package"     
    int lineCount, objectCount;
    bool justAnalyze;
    public Text anaylizeSign;
    int fullFileCount;
    public Toggle loadAllFiles;
    private string[] hopper;
    public bool autoIncrementCheckins = false;
    private float nextParseAt;
    public string cacheFolder;
    public SortFolder folderSorter;
    private int cachedFileCount;
    private string currentProject;
    public TextAsset RetraceInjection;
    public TextAsset RetraceInjectionPy;

    // Toggle(checkbox, boolean variable in Unity pannel)
    public Toggle debugMode;  
    #endregion
    #region DLLFunctionCalls

    [DllImport("CWParserC")]
    public static extern IntPtr ParseC(string input);
    [DllImport("CWParserCS")]
    public static extern IntPtr ParseCS(string input);
    static IntPtr parsed; // The JSON last handed out by ParseCPP, ParseJAVA or ParsePython, freed by their Cleanup calls.
    // C-family and Java files go to ParserCPP, cleaned, with the conditional blocks that fail for
    // the active defines left out. The defines the file declares or tests are listed in a
    // "preprocessor" part under the root for the defines panel. Lines and parts are counted for
    // the analysis sign, as TreeBuilderPython counts its own.
    public IntPtr ParseCPP(string input, string defines)
    {
        List<string> found = new List<string>();
        ParserCPP parser = new ParserCPP(input);
        string text = new Cleaner().cleanText(MicroscopeParser.tools.readafile(input));
        lineCount += text.Count(c => c == '\n');
        parser.TreeBuilder(ActiveCode(text, defines.Split('\n'), found));
        if (found.Count > 0)
        {
            ClassMethodObject preprocessor = new ClassMethodObject();
            preprocessor.nodeID = parser.methods.Count;
            preprocessor.parentID = 0;
            preprocessor.filePath = input;
            preprocessor.branchTypeAsString = "preprocessor";
            preprocessor.contents = string.Join("\n", found.Distinct());
            parser.methods[0].childNodeIDs.Add(preprocessor.nodeID);
            parser.methods.Add(preprocessor);
        }
        objectCount += parser.methods.Count;
        return parsed = Marshal.StringToHGlobalAnsi(JsonConvert.SerializeObject(parser.methods, Formatting.Indented));
    }
    // Blanks the conditional directives and the lines of the blocks whose test fails, so line
    // numbers hold. A test passes when a name in it is active (#ifndef and '!' turn it round).
    // Every name a #define, #if or #elif declares or tests goes to found.
    static string ActiveCode(string text, string[] active, List<string> found)
    {
        string[] lines = text.Split('\n');
        Stack<bool[]> blocks = new Stack<bool[]>(); // each open #if: { the code around it is kept, one of its branches was taken }
        bool keep = true;
        for (int i = 0; i < lines.Length; i++)
        {
            string[] words = lines[i].Trim().Split(new char[] { ' ', '(', ')', '!', '&', '|' }, StringSplitOptions.RemoveEmptyEntries);
            string directive = words.Length > 0 ? words[0] : "";
            List<string> names = words.Skip(1).Take(directive == "#define" ? 1 : words.Length).Where(w => (char.IsLetter(w[0]) || w[0] == '_') && w != "defined").ToList();
            bool test = names.Any(n => active.Contains(n)) != (directive == "#ifndef" || lines[i].Contains("!"));
            if (directive == "#define" || directive.StartsWith("#if") || directive == "#elif")
            {
                found.AddRange(names);
            }
            if (directive.StartsWith("#if"))
            {
                blocks.Push(new bool[] { keep, keep && test });
                keep = keep && test;
            }
            else if ((directive == "#elif" || directive == "#else") && blocks.Count > 0)
            {
                keep = blocks.Peek()[0] && !blocks.Peek()[1] && (directive == "#else" || test);
                blocks.Peek()[1] |= keep;
            }
            else if (directive == "#endif" && blocks.Count > 0)
            {
                keep = blocks.Pop()[0];
            }
            else if (keep)
            {
                continue;
            }
            lines[i] = "";
        }
        return string.Join("\n", lines);
    }
    public IntPtr ParseJAVA(string input)
    {
        return ParseCPP(input, "");
    }
    // Python files go through TreeBuilderPython into the file object last added to Files.
    public IntPtr ParsePython(string input)
    {
        TreeBuilderPython(new Cleaner().cleanText(MicroscopeParser.tools.readafile(input)), false);
        return parsed = Marshal.StringToHGlobalAnsi(Files.Last().json());
    }
    [DllImport("CWParserCS")]
    public static extern IntPtr Info();
    [DllImport("CWParserC")]
    public static extern void CleanupC();
    [DllImport("CWParserCS")]
    public static extern void CleanupCS();
    public static void CleanupCPP()
    {
        Marshal.FreeHGlobal(parsed);
    }
    public static void CleanupJAVA()
    {
        CleanupCPP();
    }
    public static void CleanupPython()
    {
        CleanupCPP();
    }
    #endregion
    #region StartFunctions
    public void Start()
    {
        ActiveDefines = PlayerPrefs.GetString("ActiveDefines", "");
        AllDefines = ActiveDefines;
        // currentCheckin stays -1 until bumped, so cache folders are named "-1" before the first
        // bump.
        currentCheckin = PlayerPrefs.GetInt("checkin", -1);
        depListStrings = depfunctions.text;
        deps = depListStrings.Split('\n');

        // Cache and retrace folders live under the user's Documents folder and are created on
        // first start.
        cacheFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + Path.DirectorySeparatorChar + "CodeWalkerFiles" + Path.DirectorySeparatorChar;

        if (!Directory.Exists(cacheFolder))
        {
            Directory.CreateDirectory(cacheFolder);
        }

        string retraceFiles = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + Path.DirectorySeparatorChar + "CodeWalkerFiles" + Path.DirectorySeparatorChar +"RetraceData"+ Path.DirectorySeparatorChar;

        if (!Directory.Exists(retraceFiles))
        {
            Directory.CreateDirectory(retraceFiles);
        }

        currentFilepath = sourceInput; // store the original filepath in a variable helpful for cross mapping code lines later.
        sourceInputField.text = PlayerPrefs.GetString("LastPath", "");
        Files = new List<FileObject>(); //instance the list of contextual FileObjects. 
        AutoLoad();
    }
    string FolderContents(string currentDirectory)
    {
        string output = "";
        // append each file's filename location to be read in later, but also check if it has subdirectories, return the list with subdirs at the end.

        // worry about extension from where it is called.
        DirectoryInfo directory = new DirectoryInfo(currentDirectory);
        // Recursion descends before files are listed, so subfolder paths come before this folder's
        // own files. Names starting with '.' are skipped, and an empty name would throw on [0].
        foreach (var dirInfo in directory.GetDirectories())
        {
            if (dirInfo.Name[0] != '.')
            {
                output += FolderContents(dirInfo.FullName);//recursive
            }
        }

        // Analyze mode lists every file. Otherwise only the listed extensions are collected, one
        // group per extension, each path ending in '\n'.
        if (justAnalyze)
        {
            foreach (var fileInfo in directory.GetFiles("*.*"))
            {
                if (fileInfo.Name[0] != '.')
                {
                    output = output + (fileInfo.FullName + "\n");
                }
            }
            return output;
        }
        foreach (var fileInfo in directory.GetFiles("*.cs"))
        {
            if (fileInfo.Name[0] != '.')
            {
                output = output + (fileInfo.FullName + "\n");
            }
        }
        foreach (var fileInfo in directory.GetFiles("*.cpp"))
        {
            if (fileInfo.Name[0] != '.')
            {
                output = output + (fileInfo.FullName + "\n");
            }
        }

        foreach (var fileInfo in directory.GetFiles("*.php"))
        {
            if (fileInfo.Name[0] != '.')
            {
                output = output + (fileInfo.FullName + "\n");
            }

        }
        foreach (var fileInfo in directory.GetFiles("*.java"))
        {
            if (fileInfo.Name[0] != '.')
            {
                output = output + (fileInfo.FullName + "\n");
            }
        }
        foreach (var fileInfo in directory.GetFiles("*.py"))
        {
            if (fileInfo.Name[0] != '.')
            {
                output = output + (fileInfo.FullName + "\n");
            }
        }
        foreach (var fileInfo in directory.GetFiles("*.c"))
        {
            if (fileInfo.Name[0] != '.')
            {
                output = output + (fileInfo.FullName + "\n");
            }
        }

        foreach (var fileInfo in directory.GetFiles("*.cwx"))
        {
            if (fileInfo.Name[0] != '.')
            {
                output = output + (fileInfo.FullName + "\n");
            }
        }
        return output;
    }
    public void StartCleaning()
    {
        // worry about extension from where it is called.
        string filePath = sourceInputField.text;
        Cleaner cleaner = new Cleaner();
        string fileData = MicroscopeParser.tools.readafile(filePath);
        cleaner.cleanText(fileData);
    }

    public void AutoLoad()
    //This function checks the player prefs for a path to load automatically upon launch.
    //The stored path is cleared, then parsed.
    {
        string AutoLoadFilepath = PlayerPrefs.GetString("AutoLoad", "");
        if (AutoLoadFilepath != "")
        {
            // The stored path is cleared before parsing, so an auto-load that crashes does not
            // repeat on the next launch.
            PlayerPrefs.SetString("AutoLoad", "");
            sourceInputField.text = AutoLoadFilepath;
            StartParsing();
        }
    }


    // startParsing is called when the "Set Source Text" button is pressed.
    public string AllDefines; // string containing "all defines", used to make the define dropdown list.
    public string ActiveDefines; // the list of defines after they have been selected, and stored in the playerprefs file.
    public Text AllDefinesSign; // A text sign containing the Active Defines
    public void StartParsing()
    {
        ActiveDefines = PlayerPrefs.GetString("ActiveDefines", "");
        print("Active Defines are..." + ActiveDefines);
        // File and directory paths both go to reallyStartParsing, which chooses the route.
        // Anything else shows the not-found sign.
        if (File.Exists(sourceInputField.text))
        {
            FileError.gameObject.SetActive(false);
            justAnalyze = false;
            reallyStartParsing();
            return;
        }
        if (Directory.Exists(sourceInputField.text))
        {
            FileError.gameObject.SetActive(false);
            justAnalyze = false;
            reallyStartParsing();
            return;
        }
        FileError.text = "Error: File Not Found";
        FileError.gameObject.SetActive(true);
    }

    public void StartAnalyzing()
    {

        justAnalyze = true;
        if (statusMessage)
        {
            statusMessage.text = "Starting... ";
        }
        anaylizeSign.text = "Analysis Started, just a moment...";
        // Delayed by one second, so the analysis sign can appear before the blocking parse begins.
        Invoke("reallyStartParsing", 1); // forces the start parsing command to wait 1 second before it starts (allowing the adjacent text gameobject time to activate.)

    }
    #endregion

    /// <summary>
    ///  Patiently wait for the next frame, when one is ready, parse the next file, then proceed to do so, until done.
    /// </summary>
    /// <returns></returns>
    public IEnumerator parseNextFileWhenYouHaveTime()
    {

        bool eStop = false;
        // A yield here only delays the loop by one frame; it does not end the coroutine. The loop
        // below checks the offset again.
        if (currentFileOffset == -1)
        {
            yield return null;
        }
        // A null hopper sets the offset to -1, so the loop is skipped and buildTrees runs over
        // what is already in Files.
        if (hopper == null)
        {
            currentFileOffset = -1;
            yield return null;
        }

        while (currentFileOffset != -1) // -1 means we're done
        {
            string thisFile = hopper[currentFileOffset];


            // Display this file as it is being processed..
            string fileName = MicroscopeParser.tools.fileName(thisFile);
            if (statusMessage)
            {
                statusMessage.text = "Currently parsing: " + currentFileOffset + " of " + hopper.Length + " : " + fileName;
            }

            // Wait before continuing parsing...
            yield return null;

            // Check whether the escape key was pressed to stop the parsing
            if (Input.GetKey(KeyCode.Escape))
            {
                eStop = true;
                break;
            }
            // Files at or past regCountFromServer are still counted and shown but not loaded,
            // which caps how many files are parsed.
            if (currentFileOffset < regCountFromServer)
            {
                LoadThisFile(thisFile);
            }
            yield return null;

            currentFileOffset++;
            // Set offset to -1 if we're at the end of the array
            if (currentFileOffset == hopper.Length)
            {
                currentFileOffset = -1;
            }
            updateSign();
        }

        // once we don't have any more files to load (or escape is pressed)..
        // build all trees and the final JSON in one fell swoop
        // (as it's super awful for time performance to rebuild JSON without needing)

        if (!eStop)
        {
            buildTrees(); // don't build trees if you're stopping
        }
    }

    private float parseStartTime = -1;
    public int currentFileOffset = -1;
    public void BumpVersionAndRetokenize()
    {
        bumpCheckin();
        StartParsing();
    }
    public void updateSign()
    {
        if (justAnalyze)
        {
            string orientation = "Parsing...";
            if (currentFileOffset == -1)
            {
                orientation = "Parsing Complete:";
            }
            else
            {
                orientation = orientation + " " + hopper[currentFileOffset];
            }

            // Elapsed seconds are measured from parseStartTime, which is set at the start of
            // reallyStartParsing.
            anaylizeSign.text = orientation + "\n" + hopper.Length.ToString() + " Total Files Located\n" + cachedFileCount.ToString() + " Files Previously Analyzed\n" + fullFileCount.ToString() + " Total Files Analyzed\n" + Files.Count.ToString() + " Source Code Logic Files Validated\n" + lineCount.ToString() + " Lines of Code Analyzed\n" + objectCount.ToString() + " Unique Objects Found and cross-referenced\n" + Mathf.Round(-parseStartTime + Time.realtimeSinceStartup).ToString() + " Seconds Elapsed";
        }
    }
    /// <summary>
    /// Take in a file or folder path, and begin to parse the corresponding files.
    /// </summary>
    public void reallyStartParsing()
    {
        parseStartTime = Time.realtimeSinceStartup;

        //if this is a single file
        if (File.Exists(sourceInputField.text))
        {
            PlayerPrefs.SetString("LastPath", sourceInputField.text);

            // If this is the 3D CodeGarden version
            if (is3DVersion)
            {
                // if this is the 3D version, either load this one file and build the trees and garden, or load its whole folder.
                if (!loadAllFiles.isOn)
                {

                    // Counters are reset for each run. Files is not cleared here, so earlier
                    // results stay in the list.
                    lineCount = 0;
                    objectCount = 0;
                    fullFileCount = 0;
                    cachedFileCount = 0;
                    currentFileOffset = 0;
                    LoadThisFile(sourceInputField.text); // builds the list of tokens into FileObject classes, one for each file.
                    buildTrees();// here we pass the array of FileObjects (as they are each file) over to make branches, trees, and allek
                                 // then from there we attach them to the gadren and bloom
                }
                else
                {
                    lineCount = 0;
                    objectCount = 0;
                    fullFileCount = 0;
                    cachedFileCount = 0;
                    // With load-all on, the chosen file's whole parent folder is queued. Trim
                    // removes the trailing newline so no empty path ends the list.
                    string rootPath = Directory.GetParent(sourceInputField.text).FullName;
                    string textList = FolderContents(rootPath).Trim(); // returns a long string of file paths.

                    // rather than parse the directory ahead of time, spontaneously parse files once the next frame is available.
                    hopper = textList.Split('\n');
                    currentFileOffset = 0;
                    Files.Clear();
                    // Defaults to 10 files when no limit is stored.
                    regCountFromServer = PlayerPrefs.GetInt("RegistrationParserMax", 10);
                    StartCoroutine("parseNextFileWhenYouHaveTime");
                }
            }
            else // this is not the 3D version, so here it builds the tokens list for just one file.
            {
                LoadThisFile(sourceInputField.text);
            }
        }
        else if (Directory.Exists(sourceInputField.text))//this is a directory
        {
            PlayerPrefs.SetString("LastPath", sourceInputField.text);

            if (is3DVersion)
            {
                // The directory list is not trimmed, so its last entry is an empty string.
                // LoadThisFile counts it and then returns early.
                string textList = FolderContents(sourceInputField.text); // returns a long string of file paths.
                hopper = textList.Split('\n');
                currentFileOffset = 0;
                Files.Clear();
                regCountFromServer = PlayerPrefs.GetInt("RegistrationParserMax", 10);
                StartCoroutine("parseNextFileWhenYouHaveTime");
            }
        }
        if (is3DVersion && justAnalyze)
        {
            anaylizeSign.text = "Parsing Complete:\n" + fullFileCount.ToString() + " Total Files Analyzed\n" + Files.Count.ToString() + " Source Code Logic Files Validated\n" + lineCount.ToString() + " Lines of Code Analyzed\n" + objectCount.ToString() + " Unique Objects Found and cross-referenced\n" + Mathf.Round(-parseStartTime + Time.realtimeSinceStartup).ToString() + " Seconds Elapsed";
        }

    }

    public void ReloadFile()
    {
        reconstructor.DeleteCurrentFileForReload();
        // silently reload causes issues where text is undeleteable, so we gotta use this brand new, no spagetti code version.
        LoadThisFile(sourceInputField.text);
    }
    /// <summary>
    /// Generates the folder view for the loaded path, then builds a 3D tree for each parsed FileObject and shows the garden.
    /// </summary>
    /// 
    public void buildTrees()
    {
        // Strategy here, the directory will need to be parsed first 
        // (without caching, as it's assumed each file will be named seperatly)
        // each file will have to be parsed before too. 
        //  
        if (Directory.Exists(sourceInputField.text))
        {
            if (statusMessage)
            {
                statusMessage.text = "Loading... " + sourceInputField.text;
            }
            folderSorter.Generate(sourceInputField.text);
        }
        else
        {
            DirectoryInfo parent = Directory.GetParent(sourceInputField.text);
            if (statusMessage)
            {
                statusMessage.text = "Loading Parent... " + parent.FullName;
            }
            folderSorter.Generate(parent.FullName);
        }

        for (int i = 0; i < Files.Count; i++)
        {
            if (statusMessage)
            {
                statusMessage.text = "Path is ... " + Files[i].FilePath;
            }
            // Each file's JSON, includes and cache path go to the reconstructor in list order,
            // before the garden is shown.
            reconstructor.construct3DTreeBase(Files[i].json(), Files[i].includes, Files[i].cacheFilePath);
            if (statusMessage)
            {
                statusMessage.text = "File displaying: " + Files[i].FilePath;
            }
        }
        if (statusMessage)
        {
            statusMessage.text = "Parsing complete. Generating 3D Garden... ";
        }

        reconstructor.possiblyShowTrees(cacheFolder);
    }

    
    /// <summary>
    /// This function reads a Json token string from a given file, then proceeds to cast it into the FileObject
    /// it also starts a long chain of events to create the correlating objects.
    /// </summary>
    /// <param name="longFilePath"></param>
    public void LoadThisFile(string longFilePath)
    {
        // Counted before the empty-path check, so blank entries still raise the analyzed-file
        // total.
        fullFileCount++;
        if (longFilePath == "")
            return;

        sourceInput = longFilePath;

        string thisFileType = getFileType(longFilePath);

        if (thisFileType == "c")
        {
            ConstructHighSpeedObject(sourceInput, thisFileType);
        }

        else if (thisFileType == "cs")
        {
            ConstructHighSpeedObject(sourceInput, thisFileType);
        }
        else if (thisFileType == "php")
        {
            ConstructHighSpeedObject(sourceInput, thisFileType);
        }
        else if (thisFileType == "cpp")
        {
            ConstructHighSpeedObject(sourceInput, thisFileType);
        }

        else if (thisFileType == "java")
        {
            ConstructHighSpeedObject(sourceInput, thisFileType);
        }

        else if (thisFileType == "py")
        {
            ConstructHighSpeedObject(sourceInput, thisFileType);
        }
        else if (thisFileType == "cwx")
        {
            ConstructHighSpeedObject(sourceInput, thisFileType);
        }
        else if (thisFileType == "xxx")
        {

            string thisFileData = MicroscopeParser.tools.readafile(longFilePath);

            if (thisFileData == "")
            {
                Console.WriteLine("data read: " + thisFileData.Length);
                FileError.text = "Error: Empty File";
                FileError.gameObject.SetActive(true);
                return;
            }

            if (!FileIsSafe(thisFileData))
            {
                FileError.text = "Error: Binary Data In File";
                FileError.gameObject.SetActive(true);
                return;
            }

            ConstructFileObject(sourceInput, thisFileData);
        }
        else
        {
            ClassMethodObject error = new ClassMethodObject();
            error.contents = "Error:\nUnrecognized file extension: " + getFileType(sourceInput);

            FileError.gameObject.SetActive(true);
            FileError.text = "Error: Unknown File Type:" + getFileType(sourceInput);

            error.filePath = sourceInput;

            // Write the error out as Json format for GD2, apart from the files parsed before it
            MicroscopeParser.tools.writeafile(finalFileName, JsonConvert.SerializeObject(new List<ClassMethodObject> { error }, Formatting.Indented), false);
            return;
        }

        lifty.goHere = longFilePath;

        FileError.gameObject.SetActive(false);
        sourceInput = longFilePath;
        currentFilepath = longFilePath; // store the original filepath in a variable helpful for cross mapping code lines later.
        currentFile = longFilePath.LastWordOfFilePath();
        // The ID counter and tree counter are reset after the load, so the next file's numbering
        // starts at 0.
        currentID = -1;
        currentCounter = 0;
        sourceWindow.SetActive(false);

        // log the last function spotted, and its ID to find problems on input and whatnot.
        if (Files.Last().methods == null)
        {
            print("Last file has a null method! ");
        }
        else
        {
            if (Files.Last().methods.Count > 0)
            {
                // currentID is set to -1 just above, so this log never runs.
                if (currentID > 0)
                {
                    Console.WriteLine(" and the last one is id " + Files.Last().methods[currentID - 1].nodeID);
                }
            }
        }

    }



    /// <summary>
    /// Parse manual file. return a file object instead now.
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="fileData"></param>
    public void ConstructFileObject(string filePath, string fileData)
    {

        FileObject f = new FileObject(filePath);
        // Plain-text tokenizing stores its cache under a project name separate from the parser
        // routes of ConstructHighSpeedObject.
        currentProject = "ExamplePythonRepo";
        Files.Add(f);
        Cleaner c = new Cleaner();
        // The text is cleaned before tokenizing, and the cleaned text is stored on the FileObject
        // for later display.
        string cleanedData = c.cleanText(fileData);
        Files.Last().SetCleansedFileData(cleanedData);
        TreeBuilderPython(cleanedData, false);
    }
    /// <summary>
    /// This function is the bread and butter of what this application is about.  the Json data returned from the refference dll file is cast into a FileObject
    /// If the debugMode checkbox is enabled, the folder for this checkin is created in the cache folder, and the returned data is also written to a file on the desktop.
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="fileType"></param>
    public void ConstructHighSpeedObject(string filePath, string fileType)
    {


        // copy file path and type to file


        MicroscopeParser.tools.writeafile(cacheFolder + Path.DirectorySeparatorChar + "LastFile.txt", filePath + " -- " + fileType  , true);


        FileObject f = new FileObject(filePath);
        Files.Add(f);
        f.cacheFilePath = "";


        string fileData = "";
        if (fileType == "c")
        {
            includes = new List<string>();
            print("Passing in Active Defines: |" + ActiveDefines + "|");
            // The parse call returns a pointer to a string that is copied with PtrToStringAnsi.
            // The matching Cleanup call comes after the copy, because the copy has to be made
            // before Cleanup frees it. C, C#, C++ and PHP all use the C++ parser with the
            // active defines.
            fileData = Marshal.PtrToStringAnsi(ParseCPP(filePath, ActiveDefines));
            CleanupCPP();
        }
        else if (fileType == "cs")
        {
            includes = new List<string>();
            fileData = Marshal.PtrToStringAnsi(ParseCPP(filePath, ActiveDefines));
            CleanupCPP();
        }
        else if (fileType == "cpp")
        {
            includes = new List<string>();
            fileData = Marshal.PtrToStringAnsi(ParseCPP(filePath, ActiveDefines));
            CleanupCPP();
        }
        else if (fileType == "php")
        {

            includes = new List<string>();

            fileData = Marshal.PtrToStringAnsi(ParseCPP(filePath, ActiveDefines));
            CleanupCPP();
            // No PHP tools
        }
        else if (fileType == "java")
        {
            includes = new List<string>();
            fileData = Marshal.PtrToStringAnsi(ParseJAVA(filePath));
            CleanupJAVA();
        }
        else if (fileType == "py")
        {
            includes = new List<string>();
            fileData = Marshal.PtrToStringAnsi(ParsePython(filePath));
            CleanupPython();
        }
        else if (fileType == "cwx")
        {
            includes = new List<string>();
            fileData = MicroscopeParser.tools.readafile(filePath);
            // For cached .cwx token files, the file contents are used as the JSON and the file
            // path is kept as the cache path.
            f.cacheFilePath = filePath; // special case reads previous token out as the new code.
        }

        currentProject = "ExampleRepo";
        string pathSaveCheckin = currentProject;

        // create a write folder name based on where you're at in this commit.
        string FileSavePath = cacheFolder + Path.DirectorySeparatorChar + pathSaveCheckin + Path.DirectorySeparatorChar + currentCheckin + Path.DirectorySeparatorChar;

        // new centralized Retrace info path
        string retraceInfoFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + Path.DirectorySeparatorChar + pathSaveCheckin + "-x.txt";

        // In debug mode, the returned JSON replaces the previous contents of a desktop file named
        // after the project.
        if (debugMode != null)
        if (debugMode.isOn)
        {

            if (!Directory.Exists(FileSavePath))
            {
                Directory.CreateDirectory(FileSavePath);
            }

                if (File.Exists(retraceInfoFilePath))
                {
                    File.Delete(retraceInfoFilePath); // Reinstantiate the file.
                }

            print("writing to "+retraceInfoFilePath);
            MicroscopeParser.tools.writeafile(retraceInfoFilePath, fileData, false); // Write the returned data
        }
        f.SetJSONData(fileData); // store cwx file...
        // JsonNodes counts methods, which only the Python route (TreeBuilderPython) fills, so it is
        // 0 here for the other file types.
        f.JsonNodes = Files.Last().methods.Count;
        f.ShortFileName = Files.Last().FilePath.Split(Path.DirectorySeparatorChar).Last();
        Files.Last().includes = includes;
        // Only the non-3D viewer loads the JSON at once (TreeBuilderPython has loaded a Python
        // file already). The 3D version waits for buildTrees.
        if (!is3DVersion && fileType != "py")
        {
            //init higher parsing for molecular view
            reconstructor.loadAndGo(fileData); 
        }
    }




    /// <summary>
    /// Initial Check for Non-Binary Data in User Input, raw file data.
    /// </summary>
    private bool FileIsSafe(string inputString)
    {
        // quickly iterates through the incoming file, checks that it can at least detect no binary in the data.
        for (int i = 0; i < inputString.Length; i++)
        {
            // Any NUL character marks the text as binary. An empty string passes, so callers check
            // for emptiness first.
            if (inputString[i] == '\0')
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Detect The Last File Extention part of a long file path passed in
    /// </summary>
    private string getFileType(string filepath)
    {
        // Returns the text after the last dot. A path with no dot returns the whole path, which
        // then reaches the unknown-type branch.
        string[] split = filepath.Split('.');
        return split[split.Length - 1];
    }

    /// <summary>
    /// This function is older, and some of its functions are being stripped for the new C# API integrations.
    /// It is responsible for going through the list of objects created by the file parsing portion of the code, and repairing missing relationships
    /// and embedding those relationships into the new JSON that gets saved for the 3D building portion of this program.
    /// </summary>
    private void AssignClassVarCalloutIDs()
    {

        // analyze each object assigned to this class with the parent ID and determine if it's a call out (not a call in) and add it to the tally of usages on this class.

        if (classID >= 0)
        {
            // for each class object,
            for (int i = 0; i < Files.Last().methods.Count; i++)
            {
                // First pass: nodes directly under the class that have no parenthesis, or that
                // assign outside a string with no semicolon, are collected as class variables.
                if ((Files.Last().methods[i].parentID) == classID)
                {
                    // classes have varibles, this detects that there is an assigned number, text, or other for a variable INSIDE the class.
                    string thisContents = Files.Last().methods[i].contents;
                    if (!thisContents.Contains("(") ||
                      (thisContents.outsideStringMatch("=") && !thisContents.Contains(";")))
                    {
                        Files.Last().methods[i].branchTypeAsString = "classvar";
                        Files.Last().classVariables.Add(Files.Last().methods[i]);
                    }
                }
            }

            // for each method object in the lst, 
            for (int i = 0; i < Files.Last().methods.Count; i++)
            {
                //if the object is NOT a classvar (this object isn't defined by me, it's somewhere else in this file)
                if ((Files.Last().methods[i].parentID) != classID)
                {
                    string  localMethodContents = Files.Last().methods[i].contents;
                    //go through every class var and check to see if it's in this object
                    for (int j = 0; j < Files.Last().classVariables.Count; j++)
                    {
                        string thisClassMethodVarData = Files.Last().classVariables[j].contents;
                        if (thisClassMethodVarData != "")
                        {
                            string variableName = MicroscopeParser.tools.VarName(thisClassMethodVarData);
                            if (variableName != null)
                            {
                                // A variable name containing "++" is replaced with a word that
                                // should not match, so a counter statement is not taken as a
                                // variable.
                                if (variableName.Contains("++"))
                                {
                                    variableName = "nothing"; // bug fix for auto counter as var
                                }
                                print("thisLine is " + variableName);

                                // if the object contains the class variable in it (unambiguous as all words are standardized 
                                if (localMethodContents.ContainsWord(variableName))
                                {
                                    // if this is a boolean check on this variable:
                                    if (localMethodContents.Contains(">="))
                                    {
                                        Files.Last().classVariables[j].calloutIDs.Add(-1 * Files.Last().methods[i].nodeID);
                                    }
                                    else if (localMethodContents.Contains("=="))
                                    {
                                        Files.Last().classVariables[j].calloutIDs.Add(-1 * Files.Last().methods[i].nodeID);
                                    }
                                    else if (localMethodContents.Contains("!="))
                                    {
                                        Files.Last().classVariables[j].calloutIDs.Add(-1 * Files.Last().methods[i].nodeID);
                                    }
                                    else if (localMethodContents.Contains("<="))
                                    {
                                        Files.Last().classVariables[j].calloutIDs.Add(-1 * Files.Last().methods[i].nodeID);
                                    }
                                    else if (localMethodContents.Contains("="))
                                    {
                                        // the variable on the left will be assigned
                                        if (localMethodContents.Substring(0, localMethodContents.IndexOf('=')).Contains(variableName))
                                        {
                                            Files.Last().classVariables[j].calloutIDs.Add(Files.Last().methods[i].nodeID);
                                        }
                                        else
                                        {
                                            Files.Last().classVariables[j].calloutIDs.Add(-1 * Files.Last().methods[i].nodeID);
                                        }
                                    }
                                    else
                                    {
                                        Files.Last().classVariables[j].calloutIDs.Add(-1 * Files.Last().methods[i].nodeID);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// End the pseudo tree creation call.
    /// </summary>
    /// <param name="namespaceName"></param>
    private void StartGeneratingObjects(string namespaceName)
    {
        // roots[0] becomes the top node with parent -1. Any later roots are attached under node 0.
        GenerateObjectWithParentID(Files.Last().roots[0], -1);

        for (int i = 1; i < Files.Last().roots.Count; i++)
        {
            ObjectBranch rootBranch = Files.Last().roots[i];
            GenerateObjectWithParentID(rootBranch, 0);

        }
    }

    /// <summary>
    /// This function is called when an un-organized object which is in need of a parent method is input.  
    /// It accepts a numerical index value for where the ClassMethodObject was written.
    /// it returns the index value of where it landed in the master ClassMethod list.
    /// </summary>
    /// <param name="myID">the int location where this newly identified logic method is input </param>
    /// <returns>the adjustable int of the parent logic ID instead.</returns>
    private int findParentFunction(int myID)
    {
        // Only a container counts as its own parent function. Everything else falls back to node
        // 0, the file root.
        if (myID < 0)
        {
            return -1;
        }

        ClassMethodObject currentObject = Files.Last().methods[myID];
        if (currentObject.branchTypeAsString == "container")
        {
            return myID;
        }
        else
        {
            return 0;
        }

    }

    /// <summary>
    /// #INFILE
    /// Tries to climb the tree of objects to find the parent function of the identified line of logic.
    /// and if found, it stores its position in the master list of all function objects as the ID of the parent function.
    /// </summary>
    private void findParentFunctions()
    {
        // Only line and logic nodes are resolved. The inner check for "function" is always true
        // for these types.
        for (int i = 0; i < Files.Last().methods.Count; i++)
        {
            ClassMethodObject classMethodObject = Files.Last().methods[i];
            if (classMethodObject.branchTypeAsString == "line" || classMethodObject.branchTypeAsString == "logic")
            {
                if (classMethodObject.parentID != -1) // anything not isolated
                {
                    if (classMethodObject.branchTypeAsString != "function")
                    {
                        ClassMethodObject testObject = Files.Last().methods[classMethodObject.parentID];
                        // Walks up the parent chain until a function is found or a node with
                        // parent -1 is reached. A node that is its own parent stops the walk,
                        // which prevents an endless loop on a self-reference.
                        while (testObject.parentID != -1)
                        {
                            if (testObject.branchTypeAsString == "function")
                            {
                                classMethodObject.functionID = testObject.nodeID;
                                break;
                            }

                            if (testObject.parentID == testObject.nodeID)
                            {
                                break;
                            }
                            else
                            {
                                testObject = Files.Last().methods[testObject.parentID];
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// #INFILE
    /// This function is used to assimilate existing line objects for a function and the invocation of a function, and to assign the function object ID into the calling line,
    /// and whilst storing the line object id into the list of called functions on the function being called upon.  Sadly this version doesnt find recurring functions, but no matter.
    /// </summary>
    private void findFunctionReferences()
    {
        // Quadratic matching: every line or function name is compared with every function's short
        // name. Calls are recorded only when the calling line has a resolved functionID.
        for (int i = 0; i < Files.Last().methods.Count; i++)
        {
            ClassMethodObject classMethodObject = Files.Last().methods[i];
            if (classMethodObject.branchTypeAsString == "line" || classMethodObject.branchTypeAsString == "function")
            {
                string simpleFunctionName = MicroscopeParser.tools.functionName(classMethodObject.contents);

                for (int j = 0; j < Files.Last().methods.Count; j++)
                {
                    ClassMethodObject methodObject = Files.Last().methods[j];
                    if (methodObject.branchTypeAsString == "function" && simpleFunctionName == methodObject.simpleFunctionName)
                    {
                        if (classMethodObject.functionID != -1)
                        {
                            classMethodObject.calloutIDs.Add((methodObject.nodeID));
                            // The called function's ID is also added to the enclosing function's
                            // callouts, so each call shows up on both the line and its function.
                            Files.Last().methods[classMethodObject.functionID].calloutIDs.Add((methodObject.nodeID));
                            methodObject.isCalled = true;
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// This function creates the shortform function name of a function for label purposes in the code garden.
    /// </summary>
    private void createShortFunctionNames()
    {
        for (int i = 0; i < Files.Last().methods.Count; i++)
        {
            ClassMethodObject classMethodObject = Files.Last().methods[i];
            if (classMethodObject.branchTypeAsString == "function")
            {
                classMethodObject.simpleFunctionName = MicroscopeParser.tools.functionName(classMethodObject.contents);
            }
        }
    }
    /// <summary>
    /// JSON Cross-Linking function
    /// This function takes hold of the object workflow and fixes it, by placing its ObjectBranch "code" into the ClassMethodObject, for later JSON serialization.
    /// </summary>
    /// <param name="ob"></param>
    /// <param name="parentID"></param>
    /// <returns></returns>
    private int GenerateObjectWithParentID(ObjectBranch ob, int parentID)
    { // parent id is the id from the index

        // Recursive, depth-first numbering. Each node takes the next currentID, so node IDs follow
        // pre-order, and children are numbered only after their parent is added to methods.
        ClassMethodObject me = new ClassMethodObject();

        me.parentID = parentID;
        me.filePath = ob.filePath;
        // fileID is the index of the file in Files, which assumes this file was the last one
        // added.
        me.fileID = Files.Count - 1;
        currentID++;

        me.nodeID = currentID;

        me.contents = ob.contents;

        me.branchTypeAsString = ob.branchTypeAsString();

        // The file root (parentID -1) is labeled with the current file name instead of its
        // contents.
        if (parentID == -1)
        {
            me.contents = currentFile;
        }

        // The first class in a file with no namespace gets a synthetic "global" namespace node.
        // That node takes the class's ID, and the class moves up by one. For example, with
        // currentID 3, the namespace becomes node 3 and the class becomes node 4 under it.
        if (me.contents.FirstWord() == "class")
        {
            if (!foundNamespace)
            {
                // insert a namespace class here as the 0, containing the old zero, then bpump the id up by 1 and continue that string to the class.

                ClassMethodObject globalNamespace = new ClassMethodObject();

                globalNamespace.parentID = parentID;

                globalNamespace.fileID = Files.Count - 1;
                globalNamespace.filePath = me.filePath;

                globalNamespace.lineNumber = 0;

                globalNamespace.nodeID = currentID;  // assign the current one this number, and bump up the base by 1.
                globalNamespace.childNodeIDs.Add(currentID + 1); // same slot as next above!
                globalNamespace.contents = "global";
                globalNamespace.branchTypeAsString = "namespace";
                Files.Last().methods.Add(globalNamespace);


                classIDForNamespaceFix = currentID;

                currentID++;

                me.parentID = globalNamespace.nodeID;
                me.fileID = Files.Count - 1;
                me.nodeID = currentID;
                foundNamespace = true;
            }

            me.branchTypeAsString = "class";
            // Class branches keep only the last dotted word, so "class global.Foo" becomes "Foo".
            me.contents = me.contents.LastWordNoDots();
            classID = me.nodeID;

        }

        if (me.contents.FirstWord() == "namespace")
        {


            // Cuts off the keyword after TrimAndReduce; an anonymous namespace has no name.
            string nsp = me.contents.TrimAndReduce().Substring("namespace" .Length).Trim();
            me.branchTypeAsString = "namespace";
            me.contents = nsp;
            foundNamespace = true;

        }

        // here is the variable declaration sniffing test.  it is based off of the type word of the language, but needs some supplementing to work universally.
        if (MicroscopeParser.tools.DetectVariableDeclaration(me.contents))
        {
            me.tags.Add("variable");
            // Looks up the parent by using parentID as an index into methods. This works only
            // while node IDs match list positions, which the synthetic namespace insert keeps
            // true. A root-level node with parentID -1 would throw.
            if (Files.Last().methods[me.parentID].branchTypeAsString == "class")
            {
                me.branchTypeAsString = "classvar";
            }
        }
        // A class-level declaration that also calls a function is treated as a plain line, not a
        // class variable.
        if (me.branchTypeAsString == "classvar")
        {
            if (MicroscopeParser.tools.DetectFunctionCall(me.contents))
            {
                me.branchTypeAsString = "line";
            }
        }
        me.lineNumber = ob.lineNumber;
        me.argumentList = "";
        Files.Last().methods.Add(me);


        // Child IDs are recorded in the same order as in the source tree.
        for (int i = 0; i < ob.children.Count; i++)
        {
            ObjectBranch child = ob.children[i];
            int childNode = GenerateObjectWithParentID(child, me.nodeID);
            me.childNodeIDs.Add(childNode);
        }

        // A class that was given the "global" namespace hands its parent the namespace instead.
        return me.parentID == parentID ? me.nodeID : me.parentID;
    }

    #region extraClassMethods
    /// <summary>
    /// Extracts the useful name of the object from a method tree, minus the descriptive data, assuming any fluff was put on the class beforehand.
    /// the language standard for namespace class identification is assumed throughout, this is due to "follow the standard method" deisgn construction.
    /// </summary>
    /// <param name="theLine"></param>
    /// <returns></returns>
    private string extractClassName(string theLine)
    {
        string preFormattedClassName = "";

        // Takes the last word before any ':' so that base types are dropped. For example, "public
        // class Foo : Bar" gives "Foo".
        if (theLine.IndexOf(':') == -1)
        {
            preFormattedClassName = theLine.LastWord();
        }
        else
        {
            preFormattedClassName = theLine.Split(new char[] { ':' })[0].LastWord();
        }

        return preFormattedClassName;
    }

    /// <summary>
    /// This in an earlier version of the version progress, and now only used for the namespace name extraction.
    /// </summary>
    /// <param name="startBranch"></param>
    /// <returns></returns>
    private string climbForLongName(ObjectBranch startBranch)
    {
        string longName = "";
        string className = "";
        string namespaceName = "";
        ObjectBranch thisBranch = startBranch;
        // Gives up after 10 levels so that a very deep or cyclic parent chain cannot loop forever.
        for (int i = 0; i < 10; i++)
        { //give up at 10 spaces up
            if (thisBranch.contents.ContainsWord("class"))
            {
                className = extractClassName(thisBranch.contents);
                break;
            }
            else
            {

                if (thisBranch.parent == null)
                {
                    break;
                }
                else
                {
                    thisBranch = thisBranch.parent;
                }
            }
        }

        thisBranch = startBranch;
        for (int j = 0; j < 10; j++)
        {
            if (thisBranch.contents.ContainsWord("namespace"))
            {
                int namespaceStart = thisBranch.contents.IndexOf("namespace");
                // Skips "namespace". For example, "namespace App.Core" gives "App.Core", and an
                // anonymous namespace gives "".
                namespaceName = thisBranch.contents.Substring(namespaceStart + 9).TrimAndReduce();

                break;
            }
            else
            {
                if (thisBranch.parent == null)
                {
                    break;
                }
                else
                {
                    thisBranch = thisBranch.parent;
                }
            }
        }


        if (namespaceName != "")
        {
            longName = namespaceName;
        }

        // With no namespace, a class gets the "global." prefix, matching the synthetic namespace
        // used in GenerateObjectWithParentID.
        if (className != "")
        {
            if(namespaceName != "")
            {
                longName = namespaceName + "." + className;
            }
            else
            {
                    longName = "global" + "." + className;
            }
        }



        return longName;
    }

    /// <summary>
    /// Similar to the climb for long name method, but takes the root of the children in an object branch.
    /// </summary>
    /// <param name="branch"></param>
    private void SpelunkForClasses(ObjectBranch branch)
    {

        // Stops at the first class on each path, so classes nested inside a class are not renamed.
        // A template's parameter list ("template<class T>") declares no class, so only the text
        // after it counts.
        if ((branch.contents.StartsWith("template") ? branch.contents.Substring(branch.contents.IndexOf('>') + 1) : branch.contents).ContainsWord("class"))
        {
            string longName = climbForLongName(branch);
            branch.contents = "class " + longName;
            branch.type = branchType.classs;

        }
        else
        {
            for (int i = 0; i < branch.children.Count; i++)
            {
                SpelunkForClasses(branch.children[i]);
            }
        }
    }
    #endregion

    int regCountFromServer;

    // if this line is indented by more than the "home branch" then it is subordinate of the home branch, else, it becomes the new home branch.
    // unless the new home branch is out due to index, and therefore is adjusted seperatly depending on when the string gets here.
    private void PlaceByIndentation(ObjectBranch home, ObjectBranch line)
    {
        if (line.indentation.Length > home.indentation.Length)
        {
            home.children.Add(line);
            line.parent = home;
        }
        else if (line.indentation.Length == home.indentation.Length)
        {
            // The file root has no parent, so a line at the root's own (empty)
            // indentation is added directly under the root instead of under
            // home.parent.
            if (home.type != branchType.filepath)
            {
                home.parent.children.Add(line);
                line.parent = home.parent;
            }
            else
            {
                home.children.Add(line);
                line.parent = home;
            }
        }
        else
        {
            // Climbs until the indentation length matches exactly or the root
            // is hit. If no ancestor has the same length, the line goes under
            // the root.
            do
            {
                if (home.type == branchType.filepath)
                {
                    break;
                }
                home = home.parent;
            }
            while (line.indentation.Length != home.indentation.Length);
            line.parent = home.type == branchType.filepath ? home : home.parent;
            line.parent.children.Add(line);
        }
    }

    /// <summary>
    /// The master version of the differential token parser.
    /// contained some minor changes for Json-C# tokenizing.
    /// </summary>
    /// <param name="input">a long string of input data flat read in from a source code file.</param>
    /// <param name="isC">an established difference check between C#/PHP/C++ and C, used as a fork on how to investigate the incoming data.  There are some conventions for C# that are missing from the collection of C languages, notably the class declaration convention and namespace conventions, but there are some, much fewer definition conventions that exist, i.e the "#define" or "<something> ?" which can be consistent across the whole language.</param>

    // Load and build 3D data from input of code in a plain text file
    private void TreeBuilderPython(string input, bool isC)
    {
        // Used for plain-text input (ConstructFileObject) and Python files (ParsePython). The parts
        // carry the path and name of the file last added to Files and are numbered from 0.
        currentFilepath = Files.Last().FilePath;
        currentFile = currentFilepath.LastWordOfFilePath();
        currentID = -1;
        foundNamespace = false;
        int j = 0;
        ObjectBranch root;
        objectCount++;
        root = new ObjectBranch();
        root.indentation = ""; // foolproof zero out!
        ObjectBranch home = root;
        root.filePath = currentFilepath;

        // The deprecation scan runs over the whole raw input once, before tokenizing, and only
        // when isC is false.
        if (!isC)
        {
            DepTrap(input, root);
        }

        root.type = branchType.filepath;
        bool readingIndentation = false;
        bool skipSemi = false;
        // includes is reset for each file, so every FileObject gets its own list (assigned at the
        // end).
        includes = new List<string>();
        chunk = "";
        // Line numbers go up at each newline before the flushed line's number is set, so they
        // start at 0: a flushed line gets the number of its own line.
        int thisLineNumber = 0;
        int bracketCount = 0;
        int arrayBracketCount = 0;
        bool inSingleQuotes = false;
        bool inDoubleQuotes = false;
        bool aboutToEscape = false; // we need the next character after an escape character in our build set.
        bool insideAStruct = false;
        string indentation = "";

        // Python-style tokenizer state machine. Quote tracking keeps braces, semicolons and
        // newlines inside string literals from splitting chunks. Indentation gathered after each
        // newline (readingIndentation) decides nesting: a deeper line becomes a child of the current home,
        // an equal line becomes a sibling, and a shallower line climbs parents until the
        // indentation lengths match or the file root is reached.
        for (j = 0; j < input.ToCharArray().Length; j++)
        {

            if (home != null)
            {
                char thisChar = input[j];
                // readingIndentation is only true right after a newline, so only leading spaces and tabs are
                // collected as indentation; the first other character ends the run and is then
                // handled normally.
                if(readingIndentation)
                {
                    if(thisChar==' '||thisChar=='\t')
                    {
                        indentation += thisChar;
                        continue;
                    }
                    else
                    {
                        readingIndentation = false;
                    }
                }
                if ( inSingleQuotes || inDoubleQuotes )
                {
                    // we need the next char to be stored no matter what!  so before anything else happens
                    if (thisChar == '\\')
                    {
                        if(!aboutToEscape)
                            aboutToEscape = true;
                        else
                            aboutToEscape = false;

                        chunk += thisChar;
                        continue;
                    }
                }
                // A quote of the other kind inside a literal neither opens nor closes anything; it
                // only clears a pending escape. Without this, an apostrophe inside a double-quoted
                // string would end the string early.
                if (thisChar == '\'')
                {
                    if (inSingleQuotes)
                    {
                        if (aboutToEscape)
                        {
                            aboutToEscape = false;
                        }
                        else
                            inSingleQuotes = false;
                    }
                    else
                    {
                        if (!inDoubleQuotes)
                        {
                            inSingleQuotes = true;
                        }
                        else if (aboutToEscape)
                        {
                            aboutToEscape = false;
                        }

                    }

                    chunk += thisChar;
                }
                               
                else if (thisChar == '\"')
                {
                    if (inDoubleQuotes)
                    {
                        if (aboutToEscape)
                        {
                            aboutToEscape = false;
                        }
                        else
                            inDoubleQuotes = false;
                    }
                    else
                    {
                        if (!inSingleQuotes)
                        {
                            inDoubleQuotes = true;
                        }
                        else if (aboutToEscape)
                        {
                            aboutToEscape = false;
                        }
                    }
                    chunk += thisChar;
                }
                else if (inDoubleQuotes || inSingleQuotes)
                {
                    // Any character inside a literal goes into the chunk unchanged. A pending
                    // escape is cleared only by a non-quote character, so an escaped quote is
                    // handled by the quote branches above.
                    if (aboutToEscape)
                    {
                        if ((thisChar != '\'') && (thisChar != '\"'))
                            aboutToEscape = false;
                    }
                    chunk += thisChar;
                }
                else if (input[j] == '\n')
                {
                    thisLineNumber++;
                    lineCount++;
                    // read the indentation of the next line
                    readingIndentation = true;
                    // Blank lines, and the spaces that end a line, produce no branch.
                    if (chunk.Trim() != "")
                    {
                        // skipSemi is never set in this method, so this branch cannot run here. It
                        // would attach the line to home and not move home.
                        if (skipSemi)
                        {
                            readingIndentation = false;
                            ObjectBranch line = new ObjectBranch();

                            objectCount++;
                            line.contents = chunk.TrimAndReduce();
                            line.type = branchType.line;
                            line.lineNumber = thisLineNumber;
                            line.filePath = home.filePath;
                            line.indentation = indentation;
                            home.children.Add(line);
                            line.parent = home.parent;
                            chunk = "";
                        }
                        else
                        {
                            ObjectBranch line = new ObjectBranch();
                            objectCount++;
                            line.contents = chunk.TrimAndReduce();
                            line.type = branchType.line;
                            line.lineNumber = thisLineNumber;
                            line.filePath = home.filePath;
                            line.indentation = indentation;
                            // Inside a list, each line is an element of the list's line (home).
                            if (arrayBracketCount > 0)
                            {
                                home.children.Add(line);
                                line.parent = home;
                            }
                            else
                            {
                                PlaceByIndentation(home, line);
                                home = line;
                            }
                            chunk = "";
                        }
                    }
                    // Each line's indentation is read afresh, also after a blank line or a list's closing line.
                    indentation = "";
                }
                else
                {
                    if (input[j] == '(')
                    {
                        bracketCount++;
                    }
                    if (input[j] == ')')
                    {
                        bracketCount--;
                    }
                    // A semicolon ends a statement only outside parentheses, so for(;;) headers
                    // stay in one chunk. using, import and package statements go into includes
                    // instead of becoming branches.
                    if (input[j] == ';' && bracketCount == 0)
                    {
                        Console.WriteLine("using is "+((chunk).TrimAndReduce().IndexOf("using ")));
                        // IndexOf finds the keyword anywhere in the chunk, not only at the start.
                        // A statement such as x = "using y" would be taken as an include, and the
                        // Substring then cuts at a fixed offset.
                        if (((chunk).TrimAndReduce().IndexOf("using ")) != -1)
                        {
                            // The skip length is the keyword plus one space. For example, "using
                            // System.IO" gives "System.IO".
                            string addressSpace = ((chunk).TrimAndReduce().Substring("using".Length + 1));
                            if (addressSpace.Contains("="))
                            {
                                print("Error: Possible Namespace Alias Found: " + addressSpace);
                            }

                            includes.Add(addressSpace); // need to process clean on the other end, using the sympolic branch-type detector.
                            chunk = "";
                        }
                        else if (((chunk).TrimAndReduce().IndexOf("import ")) != -1)
                        {
                            string addressSpace = ((chunk).TrimAndReduce().Substring("import".Length + 1));
                            if (addressSpace.Contains("="))
                            {
                                print("Error: Possible Namespace Alias Found: " + addressSpace);
                            }
                            includes.Add(addressSpace);
                            chunk = "";
                        }
                        else if (((chunk).TrimAndReduce().IndexOf("package ")) != -1)
                        {
                            // Package statements are stored in full, keyword included, unlike
                            // using and import.
                            string addressSpace = ((chunk).TrimAndReduce());
                            if (addressSpace.Contains("="))
                            {
                                print("Error: Possible Namespace Alias Found: " + addressSpace);
                            }
                            includes.Add(addressSpace);
                            chunk = "";
                        }
                        else
                        {
                            // home is the branch currently being filled
                            if (home != null)
                            {

                                // An empty chunk at a semicolon (for example "};") ends a struct
                                // body instead of making an empty line.
                                if (chunk == "")
                                {
                                    if (insideAStruct)
                                    {
                                        insideAStruct = false;
                                    }
                                }
                                else
                                {
                                    ObjectBranch line = new ObjectBranch();
                                    objectCount++;
                                    line.parent = home;
                                    line.contents = chunk.TrimAndReduce();
                                    line.type = branchType.line;
                                    line.lineNumber = thisLineNumber;
                                    line.filePath = home.filePath;
                                    line.indentation = indentation;
                                    chunk = "";

                                    home.children.Add(line);

                                }
                            }
                        }
                    }
                    else if ((input[j] == '[' || input[j] == '{') && j + 1 < input.Length && input[j + 1] == (input[j] == '[' ? ']' : '}'))
                    {
                        // An empty "[]" or "{}" opens no block: its line goes on as one part, holding the "[]"
                        // (GenerateInlineFunctions would split a line at a "{}").
                        chunk += input[j++] == '[' ? "[]" : "";
                    }
                    else if (input[j] == '[')
                    {
                        ObjectBranch line = new ObjectBranch();
                        objectCount++;
                        line.parent = home;
                        line.contents = chunk.TrimAndReduce();
                        line.type = branchType.line;
                        line.lineNumber = thisLineNumber + 1;
                        line.filePath = home.filePath;
                        line.indentation = indentation;
                        chunk = "";

                        // An outer list's line stands where its indentation puts it, an inner one in the list around it.
                        if (arrayBracketCount == 0)
                        {
                            PlaceByIndentation(home, line);
                        }
                        else
                        {
                            home.children.Add(line);
                            line.parent = home;
                        }

                        // add a home and set it for this data
                        home = line;
                        arrayBracketCount++;

                        readingIndentation = false;
                    }
                    else if (input[j] == ']')
                    {
                        //put a line of the current chunk
                        if (chunk.Length > 0)
                        {
                            ObjectBranch line = new ObjectBranch();
                            objectCount++;
                            line.parent = home;
                            line.contents = chunk.TrimAndReduce();
                            line.type = branchType.line;
                            line.lineNumber = thisLineNumber + 1;
                            line.filePath = home.filePath;
                            line.indentation = indentation;
                            chunk = "";
                            home.children.Add(line);
                        }

                        arrayBracketCount--;
                        // The outer list's line stays home, so the next statement is its sibling;
                        // the rest of the line goes on at the line's own indentation.
                        if (arrayBracketCount > 0)
                        {
                            home = home.parent;
                        }
                    }
                    else if (input[j] == '{')
                    {
                        // While indentation is still being read, a '{' goes straight to the
                        // container/define path below. The C-only struct and define handling
                        // applies only to a brace that comes in the middle of a line.
                        if (!readingIndentation)
                        {
                            if (isC)
                            {

                                // For C, a brace after a chunk that contains "struct" and no
                                // string or parenthesis marks the body as a struct, so nested
                                // blocks become defines until an empty statement ends it.
                                if (chunk.ContainsWord("struct"))
                                {
                                    if (!chunk.Contains("\""))
                                    {
                                        if (!chunk.Contains("("))
                                        {
                                            insideAStruct = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // For C, a brace with no parenthesis before it (an initializer
                                    // or enum, not a function) becomes a define branch with line
                                    // number 0. continue skips the generic container creation
                                    // below.
                                    if (!chunk.Contains("("))
                                    {
                                        ObjectBranch newBranch = new ObjectBranch();
                                        objectCount++;
                                        newBranch.parent = home;
                                        newBranch.type = branchType.define;
                                        newBranch.lineNumber = 0;
                                        newBranch.filePath = home.filePath;
                                        newBranch.contents = chunk.TrimAndReduce();
                                        Console.WriteLine("Chunk is >" + chunk + "<");
                                        chunk = ""; // needs to be closed here (bugfix)
                                        home.children.Add(newBranch);
                                        home = newBranch;
                                        continue;
                                    }
                                }
                            }
                        }
                        if (home != null)
                        {
                            ObjectBranch newBranch = new ObjectBranch();
                            objectCount++;
                            newBranch.parent = home;
                            newBranch.contents = chunk.TrimAndReduce();
                            newBranch.filePath = home.filePath;
                            if (insideAStruct)
                            {

                                newBranch.type = branchType.define;
                            }
                            else
                            {
                                newBranch.type = branchType.container;
                            }
                            newBranch.lineNumber = thisLineNumber;

                            chunk = ""; // needs to be closed here (bugfix)
                            home.children.Add(newBranch);
                            home = newBranch;
                        }


                    }
                    else if (input[j] == '}')
                    {

                        // '}' moves up one level without checking. More closing braces than
                        // opening ones make home null, and the home != null guard at the top of
                        // the loop then ignores the rest of the input.
                        home = home.parent;
                        chunk = "";


                    }
                    else
                    {

                        chunk += input[j];
                    }
                }
            }
        }
        // Order matters. Inline braces are split and branch types are fixed before class names are
        // expanded, and the tree must be added to roots before StartGeneratingObjects reads
        // roots[0].
        GenerateInlineFunctions(root);
        ExpandClassnames(root);
        Files.Last().roots.Add(root);
        currentCounter++;

        // This flattens the tree into Files.Last().methods. The parent-function lookup needs the
        // short names, so createShortFunctionNames runs before findParentFunctions.
        StartGeneratingObjects("GlobalNamespace");
        createShortFunctionNames();
        findParentFunctions();
        findHierarchy();

        // The serialized methods list is what the viewer loads, so any field added to
        // ClassMethodObject is exported here.
        string jsonData = JsonConvert.SerializeObject(Files.Last().methods, Formatting.Indented);
        FileObject fileObject = Files.Last();
        fileObject.SetJSONData(jsonData);
        fileObject.JsonNodes = Files.Last().methods.Count;
        fileObject.ShortFileName = Files.Last().FilePath.Split(Path.DirectorySeparatorChar).Last();

        // Create cachefolder for this checkin in the cache folder if it doens't exist

        string pathSaveCheckin = currentProject;
        // The per-checkin folder is only created here; nothing is written into it in this method.
        string FolderSavePath = cacheFolder + Path.DirectorySeparatorChar + pathSaveCheckin + Path.DirectorySeparatorChar + currentCheckin + Path.DirectorySeparatorChar;
        if (!Directory.Exists(FolderSavePath))
        {
            Directory.CreateDirectory(FolderSavePath);
        }

        Files.Last().includes = includes;
        if (!is3DVersion)
        {
            reconstructor.loadAndGo(jsonData);
        }

    }
    /// <summary>
    /// Returns the last checkin recorded for a file path; currently always empty.
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    string LastCheckin(string filePath)
    {
        return "";
    }

    /// <summary>
    /// Checks whether a cache file for the last checkin exists, returning true when it does, so the file can be re-shown rather than rewritten.
    /// </summary>
    /// <param name="methods"></param>
    /// <param name="filePath"></param>
    /// <returns></returns>
    bool matchesLastCheckin(List<ClassMethodObject> methods, string filePath)
    {
        if (File.Exists(filePath))
        {
            // Only checks that a file exists at the path; the methods argument is not compared.
            return true; // for determining re-show or load file from cache in the 3d version.
        }
        return false;
    }

    /// <summary>
    /// This is a data marker for later lookups, which denotes that this is the next check-in by one. for Retrace this denotes that this is the run is a spot-lite ahead of the last run.
    /// </summary>
    int currentCheckin = -1;
    void bumpCheckin()
    {
        // The checkin number is saved right away, so it persists across runs.
        currentCheckin++;
        PlayerPrefs.SetInt("checkin", currentCheckin);
    }

    /// <summary>
    /// This version is intended to mark the first function of a file to not have a parent.
    /// </summary>
    void identifyRootFunctions()
    {
        // root functions (functions with no parents, are functions that :
        // don't have "class"?
        // are indented like no other
        // are inside a namespace like nobody else
        // or, aren't called by anything!?
        for (int i = 0; i < Files.Last().methods.Count; i++)
        {
            ClassMethodObject classMethodObject = Files.Last().methods[i];
            if (classMethodObject.branchTypeAsString == "line" || classMethodObject.branchTypeAsString == "container")
            {

                string simpleLine = classMethodObject.contents.TrimAndReduce();

                string simpleFunctionName = MicroscopeParser.tools.functionName(classMethodObject.contents);

                for (int j = 0; j < Files.Last().methods.Count; j++)
                {


                }
            }
        }
    }




    void assimilateInlineCode(string textData, ObjectBranch parentBranch, bool canReplaceParent)
    {
    }

    void appendExpandedFunctionToBranch(ObjectBranch thisBranch)
    {
        //this is an error function hook used to deal with issues proper class/
        //namespace categorisation of class functions by appending their text data
        //to the subject branch

    }

    /// <summary>
    /// This function is used to catch deprecated functions found in the data, storing them in the list and in the flags of the root branch.
    /// </summary>
    /// <param name="sourceText"></param>
    /// <param name="rooty"></param>
    private void DepTrap(string sourceText, ObjectBranch rooty)
    {
        // The deprecation list is rebuilt for each file. Matching is plain substring search, so
        // each entry in deps (split on '\n' only) must not have trailing '\r' or blanks, or it
        // will not match or will match everything.
        DepList = new List<string>();
        for (int i = 0; i < deps.Length; i++)
        {
            if (sourceText.Contains(deps[i]))
            {

                DepList.Add(deps[i]);
                // Matches are stored on the root branch as a comma-separated list with a trailing
                // comma.
                rooty.flags += deps[i] + ",";
            }
        }
    }

    private void DepCatcher(string theLine)
    {
    }

    void FindDeprecatedFunctions(ObjectBranch thisBranch)
    {
    }

    /// <summary>
    /// This function parses the inline single definitions that do not contain strings into the object list
    /// </summary>
    /// <param name="thisBranch"></param>
    void GenerateInlineFunctions(ObjectBranch thisBranch)
    {
        // Splits leaf branches at inline braces into nested define branches. The shared chunk
        // field carries text across parts, so it must be empty when this starts; TreeBuilderPython
        // clears it at each '{' and '}'.
        ObjectBranch home = thisBranch;
        List<string> tokens = MicroscopeParser.tools.PartsList(thisBranch.contents);

        if (thisBranch.children.Count > 0)
        {
            for (int i = 0; i < thisBranch.children.Count; i++)
            {
                GenerateInlineFunctions(thisBranch.children[i]);
            }
        }
        else
        {
            for (int j = 0; j < tokens.Count; j++)
            {
                if (tokens[j] == "{")
                {
                    ObjectBranch newBranch = new ObjectBranch();
                    objectCount++;
                    newBranch.parent = home;
                    newBranch.type = branchType.define;
                    newBranch.lineNumber = thisBranch.lineNumber;
                    newBranch.filePath = thisBranch.filePath;
                    if (chunk == "")
                    {
                        newBranch.contents = "{";
                    }
                    else
                    {
                        newBranch.contents = chunk.TrimAndReduce();
                    }

                    home.children.Add(newBranch);
                    home = newBranch;
                    chunk = "";
                }
                else if (tokens[j] == "}")
                {
                    // A '}' first moves up one level, then adds a sibling at that level, and then
                    // moves up again. This means a leaf climbs two levels for each closing brace.
                    home = home.parent;

                    ObjectBranch newBranch = new ObjectBranch();
                    objectCount++;
                    newBranch.parent = home;
                    newBranch.lineNumber = thisBranch.lineNumber;
                    newBranch.filePath = thisBranch.filePath;
                    if (chunk == "")
                    {
                        newBranch.contents = "}";
                    }
                    else
                    {
                        newBranch.contents = chunk.TrimAndReduce();
                    }

                    home.children.Add(newBranch);
                    home = newBranch.parent;

                    chunk = ""; // needs to be closed here (bugfix)
                }
                else
                {
                    chunk += tokens[j];
                }
            }
        }

        if (MicroscopeParser.tools.DetectReturnDeclaration(thisBranch.contents))
        {
            thisBranch.type = branchType.line;
        }
        else if (MicroscopeParser.tools.DetectVariableDeclaration(thisBranch.contents))
        {
            // Reads thisBranch.parent, so a variable-like file root with no parent would throw.
            if (thisBranch.parent.type == branchType.classs)
            {
                thisBranch.type = branchType.classvar;
            }
        }
    }

    void findHierarchy()
    {
        for (int i = 0; i < Files.Last().methods.Count; i++)
        {
            ClassMethodObject node = Files.Last().methods[i];
            List<ClassMethodObject> ancestors = new List<ClassMethodObject>();
            int parentID = node.parentID;
            
            // Builds the ancestor list from nearest to farthest, passing over namespaces below the
            // root (the synthetic "global" one too). The second-to-last ancestor is taken as the
            // class and the third-to-last as the method for the lineage label.
            while (parentID != -1)
            {
                ClassMethodObject parent = Files.Last().methods[node.parentID];
                
                parent = Files.Last().methods[parentID];
                
                if (parent.branchTypeAsString != "namespace" || parent.parentID == -1)
                    ancestors.Add(parent);
                parentID = parent.parentID;
            }

            if (ancestors.Count > 2)
            {
                string className = ancestors[ancestors.Count - 2].contents;
                if (className.IndexOf("class ") != -1)
                {
                    className = className.Substring("class".Length + 1);
                }
                string branchName = ancestors[ancestors.Count - 3].contents;
                branchName = MicroscopeParser.tools.functionName(branchName);
                node.lineage = className + "." + branchName;
            }
        }
    }

    /// <summary>
    /// Writes the methods of the last file as Json to the given file path.
    /// </summary>
    /// <param name="myFilePath"></param>
    void saveObject(string myFilePath)
    {
        MicroscopeParser.tools.writeafile(myFilePath, JsonConvert.SerializeObject(Files.Last().methods, Formatting.Indented), false);
    }

    /// <summary>
    /// Expand Classnames identified in C bracket languages to include namespace prefix
    /// </summary>
    /// <param name="rooty"></param>
    void ExpandClassnames(ObjectBranch rooty)
    {
        for (int i = 0; i < rooty.children.Count; i++)
        {
            ObjectBranch child = rooty.children[i];
            climbForLongName(child);
            SpelunkForClasses(child);
        }
    }
}
