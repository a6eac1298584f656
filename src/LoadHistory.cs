/*
 * Loads a retrace, which is text whose useful lines begin with a number, and replays it as a walk
 * over scene nodes driven by a slider. The text comes from a local file, a server download picked
 * in a dropdown, or a Resources asset. Each loader fills lines and then calls updateNodeList,
 * which maps every non-empty line to a node Transform and its note in two parallel lists and rolls
 * hit counts up the hierarchy. The slider is one-based over those lists: goForwardOnce,
 * stepBackward and updateSliderData read entry value minus one, select and lock onto that node,
 * and strike matching PathSnake objects. Update advances one step per waitBetween seconds while
 * playing. A loader must run before any stepping, because it fetches the Selection that every step
 * uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.IO;
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class LoadHistory : MonoBehaviour {

    public Slider slider;
    /// <summary>
    /// Retrace entries kept by the last loader; updateNodeList parses the first word of each
    /// non-empty one as a number.
    /// </summary>
    public List<string> lines;
    /// <summary>
    /// Parallel to lineToCommentList: entry k holds the node matched for the k-th non-empty line in
    /// lines, so indices drift from lines when blank lines are present.
    /// </summary>
    public List<Transform> lineToNodeList;
    public List<string> lineToCommentList;
    public MicroscopeParserInternal MPI;
    public ClassReconstructor CRX;
    public Text readout;
    public Transform selectionbox;
    /// <summary>
    /// Selection component of selectionbox, fetched by each loader; stepping before any load leaves
    /// it null.
    /// </summary>
    Selection sel;
    public ZoomToFocus ztf;

    public PathSnake snek;

    /// <summary>
    /// True while Update auto-advances; changed only through playHistory and pauseHistory so the
    /// play/pause icon stays in step.
    /// </summary>
    bool isPlaying;

    public Image playPauseSign;
    public Sprite PauseIcon;
    public Sprite PlayIcon;

    public Text RangeStart;
    public Text RangeEnd;
    public GameObject[] listControls;
    public GameObject[] dataControls;

    public Text filenamer;
    public Dropdown dropMenu;
    public string listURL;
    public string listData;

    public Text statusSign;
    public Text retraceNotes;

    /// <summary>
    /// Picks the threaded parser in LoadLocalRetraceFile; set from the path, then cleared if the
    /// file's first line begins with a digit.
    /// </summary>
    public bool isGDBThreaded;
    public List<PathSnake> sneks;

    public Text filePathLabel;

    public Toggle snapMode;

    /// <summary>
    /// Read by LoadLocalRetraceFile and also compared with snake object names, so a snake named
    /// after the file strikes on every step.
    /// </summary>
    public string ThisRetraceFilePath = "";

    //Load a csv from assets
    public string whichFile = "HuskTTT";
    /// <summary>
    /// When true LoadOneHistory loads whichFile as a Resources TextAsset, otherwise it reads
    /// whichFile from disk with readafile.
    /// </summary>
    public bool loadFromAssets = true;
    public float waitBetween = 0.01f; //the wait between steps while playing, for example 0.05 will give 20 fps, 0.04 shoudl give us 25 fps

    /// <summary>
    /// Each time the component is enabled the status text is cleared and playback is paused, so
    /// reopening the panel never resumes playing.
    /// </summary>
    private void OnEnable()
    {
        statusSign.text = "";
        pauseHistory();
    }


    /// <summary>
    /// Builds listURL from the list script plus the data file of the object carrying the tag
    /// searched for below, then starts GetList; the dropdown is emptied first so repeated calls
    /// don't stack options.
    /// </summary>
    public void startDownloadingList()
    {
        //Clear any old list the Dropdown has
        dropMenu.ClearOptions();

        //Figure out whether we are in edit mode or not.
        string theURL = "";
        // The editor needs an absolute address to a local server; a built player uses a relative
        // path.
        if (Application.isEditor)
        {
            theURL = "http://localhost/talon/listRetrace.php?file=";
        }
        else
        {
            theURL = "/listRetrace.php?file=";
        }

        //Add the talon object file name
        GameObject talonObject = GameObject.FindWithTag("Talon");
        if (talonObject != null)
        {
            TalonObject talon = talonObject.GetComponent<TalonObject>();
            theURL += talon.dataURL;
          
        }
        else
        {
            // With no tagged object a fixed default file name is appended so the request still has
            // a file argument.
            theURL += "LightEstimateHack.cs.txt";
        }
        print("The file name is: " + theURL);
        listURL = theURL;

        StartCoroutine(GetList());
    }


    /// <summary>
    /// Reads ThisRetraceFilePath from disk and builds lines in one of two formats, then rebuilds
    /// the node mapping, shows the data controls and selects entry 1. A missing file returns at
    /// once and leaves the previous retrace in place; the path is stored in PlayerPrefs under
    /// LastRetrace only once the file exists.
    /// </summary>
    public void LoadLocalRetraceFile()
    {
        if (!File.Exists(ThisRetraceFilePath))
        {
            //no file to load
            return;
        }

        isGDBThreaded = ThisRetraceFilePath.Contains(".gdb");
        

        sel = selectionbox.gameObject.GetComponent<Selection>();

        //save the path to start with next time
        PlayerPrefs.SetString("LastRetrace", ThisRetraceFilePath);

        

        string input = readafile(ThisRetraceFilePath);

        pauseHistory();

        lines = new List<string>();

        //split the data into lines
        string[] inputLines = input.Split('\n');

        //see if this retrace file has threads...
        
        if (inputLines[0].Length > 0 && Char.IsNumber(inputLines[0].ToCharArray()[0]))
        {
            //if the line starts with a number, its not a threaded gdb file
            isGDBThreaded = false;
        }
        
        // The snake list is reset on every local load, so only snakes added after this point can
        // strike.
        sneks = new List<PathSnake>();


        // Distinct thread ids, taken as the fourth space-separated word of each line starting with
        // '*'; only their count is printed.
        List<string> detectedThreads = new List<string>();

        if (isGDBThreaded)
        {
            //Detect the threads
            for (var i = 0; i < inputLines.Length; i++)
            {
                char[] theChars = inputLines[i].ToCharArray();
                if (theChars.Length != 0)
                {
                    if (theChars[0] == '*')
                    {
                        string[] words = inputLines[i].Split(' ');



                        //check to see if we already have this thread:
                        bool isDetected = false;
                        for (var j = 0; j < detectedThreads.Count; j++)
                        {
                            if (detectedThreads[j] == words[3])
                            {
                                isDetected = true;
                                break;
                            }
                        }

                        if (!isDetected)
                        {
                            detectedThreads.Add(words[3]);
                        }
                    }
                }
            }  
        }
        

        print(detectedThreads.Count);

        if (isGDBThreaded)
        {
            string currentTime = "0";
            string currentThread = "0";

            for (var i = 0; i < inputLines.Length; i++)
            {
                string[] lineItems = inputLines[i].Split(' ');

                string tag = lineItems[0];

                if (tag == "*")
                {

                    // The time is the piece after the first colon in the last word; if it doesn't
                    // parse as a number the line adds nothing.
                    string mytime = lineItems[lineItems.Length - 1].Split(':')[1];

                    //check if it starts with a number
                    double result = 0;
                    if (Double.TryParse(mytime, out result))
                    {
                        string snekSearch = mytime + " Thread: " + lineItems[6];
                        currentTime = mytime;
                        currentThread = lineItems[6];
                        lines.Add(snekSearch);
                    }


                    
                }
                else if (tag == "%")
                {
                    // Lines before the first valid '*' line get time 0 and thread 0. The leading
                    // time keeps each entry's first word numeric for updateNodeList.
                    string snekLine = currentTime + " " + inputLines[i] + "\t" + currentThread;
                    lines.Add(snekLine);
                }

            }
        }
        else
        {


            //original stuff
            for (var i = 0; i < inputLines.Length; i++)
            {
                //Check the first word in the line.  If its a number, its a line we want.
                string firstWord = inputLines[i].Split(' ')[0];
                double n = 0;
                // Plain format: only lines whose first space-separated word parses as a number are
                // kept, so headers and blank lines are dropped here rather than in updateNodeList.
                if (Double.TryParse(firstWord, out n))
                {
                    
                    lines.Add(inputLines[i]);    
                }
                
            }
        }


        print("lines length is " + lines.Count);
        readout.text = "Entry 1 of " + lines.Count;
        RangeStart.text = "1";
        RangeEnd.text = "" + (lines.Count - 1);
        updateNodeList();

        //Now that we have loaded, lets make make the buttons appear
        for (var i = 0; i < dataControls.Length; i++)
        {
            dataControls[i].SetActive(true);
        }

        statusSign.text = "";
        // Slider value 1 reads index 0 of the node lists, and updateSliderData then presents that
        // first entry at once.
        slider.value = 1;
        slider.maxValue = lines.Count;
        updateSliderData();
    }

    /// <summary>
    /// Coroutine for startDownloadingList: it either reports the error in statusSign or fills the
    /// dropdown from a comma-separated reply. An empty reply leaves the list controls hidden and
    /// the status unchanged.
    /// </summary>
    IEnumerator GetList()
    {
        print("About to send:" + listURL);

        UnityWebRequest www = UnityWebRequest.Get(listURL);
        // The request is awaited, so the code below runs only once a reply or failure has arrived.
        yield return www.Send();
        print("Sent!" + listURL);


        if (www.isNetworkError || www.isHttpError)
        {
            
            listData = www.error;
            print("error received: " + listData + " for " + listURL);
            statusSign.text = "Error reaching the server.";
        }
        else
        {
            //Show results as text
            listData = www.downloadHandler.text;
            print("list data is " + listData);

            if (listData != "")
            {

                for (var i = 0; i < listControls.Length; i++)
                {
                    //now that we have downloaded the list, lets make it visible for us
                    listControls[i].SetActive(true);

                }

                //parse into the dropdown
                List<string> options = new List<string>();

                // Empty pieces, such as the one after a trailing comma, are skipped:
                // 'a.txt,b.txt,' gives two options.
                string[] files = listData.Split(',');

                for (var i = 0; i < files.Length; i++) {
                    if (files[i] != "")
                    {
                        options.Add(files[i]);
                    }
                }

                dropMenu.AddOptions(options);

                statusSign.text = "Choose a file from the Retrace menu and click the Load button.";
            }
            
        }
    }


    /// <summary>
    /// Shows the list controls and appends four fixed entries, Item 0 to Item 3, without contacting
    /// the server.
    /// </summary>
    public void downloadedList()
    {
        //Make these visible
        for (var i = 0; i < listControls.Length; i++)
        {
            //now that we have hit the button, lets make them visible for us
            listControls[i].SetActive(true);

        }

        //Build a new list?
        List<string> options = new List<string>();
        for (var i = 0; i < 4; i++) {
            options.Add("Item " + i);
        }

        dropMenu.AddOptions(options);
    }


    /// <summary>
    /// Load button handler. In the editor and on desktop players it hides the list controls and
    /// synchronously loads the local file at ThisRetraceFilePath; everywhere else it hides the data
    /// controls and has GetData download the dropdown's selection.
    /// </summary>
    public void startDownloadingData()
    {
        //Lets make things disappear so clicking back and new starts over.
        statusSign.text = "Loading... (this can take awhile on big files)";

        //check to see if we are in the editor:
        if (Application.isEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            //We are on a computer
            for (var i = 0; i < listControls.Length; i++)
            {
                listControls[i].SetActive(false);

            }

            LoadLocalRetraceFile();

            return; //exit the buttonDown    
        }



        //TALON ONLY, yay

        for (var i = 0; i < dataControls.Length; i++)
        {
            //after we hit load, make sure that the rewind and power don't work
            dataControls[i].SetActive(false);
        }

        // The data controls come back only when GetData succeeds; after an error they stay hidden.
        StartCoroutine(GetData());
    }

    /// <summary>
    /// Downloads the document named by the selected dropdown option and keeps every line as an
    /// entry, blank ones included, which updateNodeList later skips. Unlike the local loader there
    /// is no format filtering or thread handling, and updateSliderData is not called, so no entry
    /// is presented until the slider moves.
    /// </summary>
    IEnumerator GetData() {
        //time to ask the download our information!

        //lets find out what item is selected
        int index = dropMenu.value;

        string theOption = dropMenu.options[index].text;

        string downloadURL = "/code.php?document=" + theOption;

        if (Application.isEditor)
        {
            downloadURL = "http://localhost/talon/code.php?document=" + theOption;
        }
            
            
        print("About to send:" + downloadURL);

        UnityWebRequest www = UnityWebRequest.Get(downloadURL);
        yield return www.Send();


        print("Getting Retrace File: " + downloadURL);

        if (www.isNetworkError || www.isHttpError)
        {
            string e = "";
            e = www.error;
            print("error received: " + e + " for " + downloadURL);
            statusSign.text = "error..." + e;
        }
        else
        {
            //Show results as text
            var stringinfo = www.downloadHandler.text;

            pauseHistory();
            sel = selectionbox.gameObject.GetComponent<Selection>();


            lines = new List<string>();


            //split the data into lines
            string[] inputLines = stringinfo.Split('\n');

            for (var i = 0; i < inputLines.Length; i++)
            {
                lines.Add(inputLines[i]);
            }

            print("lines length is " + lines.Count);
            readout.text = "Entry 1 of " + lines.Count;
            slider.value = 1;
            slider.maxValue = lines.Count;
            RangeEnd.text = "1";
            RangeEnd.text = "" + (lines.Count + 1);
            updateNodeList();


            //Now that we have loaded, lets make make the buttons appear
            for (var i = 0; i < dataControls.Length; i++)
            {
                //now that we have downloaded the list, lets make it visible for us
                dataControls[i].SetActive(true);

            }


            statusSign.text = "";

        }
    }


    /// <summary>
    /// When playback starts on the last or next-to-last entry, the slider first rewinds to 1: with
    /// maxValue 50 and value 49, 49 + 1 &gt;= 50, so play restarts from the top.
    /// </summary>
    public void togglePlayHistory()
    {
        //toggle playing
        if (!isPlaying)
        {
            if (slider.value + 1 >= slider.maxValue)
            {
                slider.value = 1;
                
            }

            playHistory();
        }
        else
        {
            pauseHistory();
        }
    }

    

    void playHistory()
    {
        isPlaying = true;
        playPauseSign.sprite = PauseIcon;
    }

    void pauseHistory()
    {
        isPlaying = false;
        playPauseSign.sprite = PlayIcon;
    }

    /// <summary>
    /// Advances one entry, or clamps at the last entry and pauses playback. It then presents the
    /// entry at index value minus one: the note goes to retraceNotes, the node is selected and
    /// locked, snakes strike it and, with snapMode on, the camera zooms to it. The bounds check is
    /// needed because the slider counts every line while the node lists hold only non-empty ones.
    /// </summary>
    public void goForwardOnce(bool alsoSnap = false)
    {

        if (slider.value + 1 > slider.maxValue)
        {
            slider.value = slider.maxValue;
            pauseHistory();
        }
        else
        {
            slider.value = slider.value + 1;
        }

        //Find the node we are hovering over:
        if (slider.value - 1 < lineToNodeList.Count)
        {
            //who is the agent?
            Transform theAgent = lineToNodeList[(int)slider.value - 1];
            string theComment = lineToCommentList[(int)slider.value - 1];
        
            //Show the comment in the CSV
            retraceNotes.text = theComment;

            //Find the comment for the sneek

            string[] commentSplit = theComment.Split(' ');
            // The snake name is the note's second word: the note 'Thread: 7' selects the snake
            // named '7'. A one-word note is used whole.
            if (commentSplit.Length > 1)
            {
                theComment = commentSplit[1];
            }


            Node data = theAgent.gameObject.GetComponent<Node>();

            selectionbox.position = theAgent.position;

            sel.lockOntoObject(theAgent);

            sel.setSelection(data); //This seems necessary to still get the notes to update

            //show him the snake!
            for (var i = 0; i < sneks.Count; i++)
            {

                // A snake strikes when its name matches that word or the retrace path; both tests
                // can hit the same snake.
                if (sneks[i].gameObject.name == theComment)
                {
                    sneks[i].Strike(theAgent);
                }

                if (sneks[i].gameObject.name == ThisRetraceFilePath)
                {
                    sneks[i].Strike(theAgent);
                }
            }

            

            //If I want to zoom to focus, Seems pretty difficult.  Here is mostly what we have to do.

            if (snapMode.isOn)
            {
                ztf.ZoomSnap(theAgent);
            }
            
        }
        
    }

    /// <summary>
    /// Manual step: pauses first so Update does not also advance.
    /// </summary>
    public void stepForward()
    {
        pauseHistory();
        goForwardOnce(true);
    }

    /// <summary>
    /// Presents the previous entry the same way goForwardOnce presents the next one, including
    /// snake strikes and the optional zoom, but always pauses playback first.
    /// </summary>
    public void stepBackward()
    {
        pauseHistory();
        // Stops at the first entry. As in goForwardOnce, nothing is looked up past the end of
        // the node list.
        if (slider.value - 1 < 1)
        {
            // Values below 2 snap to minValue rather than going further down.
            slider.value = slider.minValue;
        }
        else
        {
            slider.value = slider.value - 1;
        }
        if (slider.value - 1 >= lineToNodeList.Count)
        {
            return;
        }

        Transform theAgent = lineToNodeList[(int)slider.value - 1];
        
        retraceNotes.text = lineToCommentList[(int)slider.value - 1];
        string theComment = lineToCommentList[(int)slider.value - 1];

        string[] commentSplit = theComment.Split(' ');
        if (commentSplit.Length > 1)
        {
            theComment = commentSplit[1];
            
        }


        
        Node data = theAgent.gameObject.GetComponent<Node>();

        selectionbox.position = theAgent.position;


        sel.lockOntoObject(theAgent);
        sel.setSelection(data);


        //show him the snake!
        for (var i = 0; i < sneks.Count; i++)
        {

            if (sneks[i].gameObject.name == theComment)
            {
                sneks[i].Strike(theAgent);
            }

            if (sneks[i].gameObject.name == ThisRetraceFilePath)
            {
                sneks[i].Strike(theAgent);
            }
        }

        //If I want to zoom to focus, Seems pretty difficult.  Here is mostly what we have to do.
        if (snapMode.isOn)
        {

            ztf.ZoomSnap(theAgent);
        }
    }

    /// <summary>
    /// Time after which Update may take the next step; it starts at 0, so the first step is
    /// immediate.
    /// </summary>
    float lastTime;
    public void Update()
    {
        if (isPlaying)
        {
            // At most one step per frame: with waitBetween 0.01 and 60 frames per second, each
            // frame already lasts longer than the wait, so playback advances about 60 entries per
            // second.
            if (lastTime < Time.time)
            {
                
                goForwardOnce();
                
                lastTime = Time.time + waitBetween;


            }
        }
    }

    /// <summary>
    /// Loads a retrace from Resources or disk, keeps every line unfiltered and rebuilds the node
    /// mapping. It neither shows the data controls nor presents the first entry.
    /// </summary>
    public void LoadOneHistory()
    {
        
        pauseHistory();
        sel = selectionbox.gameObject.GetComponent<Selection>();



        string input = "";

        if (loadFromAssets)
        {
            input = (Resources.Load(whichFile) as TextAsset).text;
        }
        else
        {
            input = readafile(whichFile);
        }
        

        lines = new List<string>();
        

        //split the data into lines
        string[] inputLines = input.Split('\n');
        for (var i = 0; i < inputLines.Length; i++)
        {
            lines.Add(inputLines[i]);
        }
        
        print("lines length is " + lines.Count);
        readout.text = "Entry 1 of " + lines.Count;
        slider.value = 1;
        slider.maxValue = lines.Count;
        RangeStart.text = "1";
        RangeEnd.text = "" + (lines.Count+1);
        updateNodeList();

    }


    /// <summary>
    /// Presents the entry under the slider without moving it, using the same selection and snake
    /// logic as the step methods but with no camera zoom. readout shows the zero-based index, so
    /// slider value 1 displays 0. Returns early when maxValue is below 1.
    /// </summary>
    public void updateSliderData()
    { 
        int readValue = (int)slider.value - 1;

        if (slider.maxValue < 1)
        {
            return;
        }

        readout.text = "" + readValue;
        if (readValue < lineToNodeList.Count)
        { 
            Transform theAgent = lineToNodeList[readValue];

            retraceNotes.text = lineToCommentList[readValue];
            string theComment = lineToCommentList[readValue];

            string[] commentSplit = theComment.Split(' ');
            if (commentSplit.Length > 1)
            {
                theComment = commentSplit[1];

            }

            

            Node data = theAgent.gameObject.GetComponent<Node>();

            selectionbox.position = theAgent.position;

            sel.lockOntoObject(theAgent);
            sel.setSelection(data);

            //show him the snake!
            for (var i = 0; i < sneks.Count; i++)
            {


                if (sneks[i].gameObject.name == theComment)
                {
                    sneks[i].Strike(theAgent);
                }

                if (sneks[i].gameObject.name == ThisRetraceFilePath)
                {
                    sneks[i].Strike(theAgent);
                }
            }
        }
    }

    public void sliderChanged()
    {
        updateSliderData();

    }

    /// <summary>
    /// Rebuilds lineToNodeList and lineToCommentList from lines. Each non-empty line's first word
    /// is a line number, mapped to a class part from CRX whose contents is searched for near the
    /// previously matched node; otherwise the Node-tagged object with the closest line number at or
    /// below it is used. Hit counts are reset, counted per entry and rolled up by fixNodeHitCounts.
    /// With no Node-tagged object the lists stay empty, so stepping shows nothing.
    /// </summary>
    public void updateNodeList()
    {

        lineToNodeList = new List<Transform>();
        lineToCommentList = new List<string>();

        GameObject[] starterNodes = GameObject.FindGameObjectsWithTag("Node");
        if (starterNodes == null)
        {
            return;
        }
        if (starterNodes.Length == 0)
        {
            return;
        }

        // Counts are zeroed on every node CRX holds, so a reload or removeDups does not add to old
        // totals.
        for (var i = 0; i < CRX.nodes.Count; i++)
        {
            CRX.nodes[i].GetComponent<Node>().hitCount = 0;
        }
        GameObject lastObject = null;
        for (var i = 0; i < lines.Count; i++)
        {
            string theLine = lines[i];

            if (theLine == "")
            {
                continue;
            }

                string[] theLinePieces = theLine.Split(' ');

                string theNumberString = theLinePieces[0];
                string theCommentString = "";
                if (theLinePieces.Length > 1)
                {
                    // The note is everything after the first space: '42 foo bar' gives number '42'
                    // and note 'foo bar'.
                    int commentStart = theNumberString.Length + 1;
                    theCommentString = theLine.Substring(commentStart);
                }

                // The first word is read as a number, so a decimal such as "12.5" counts as line
                // 12.
                int theNumber = (int)Double.Parse(theNumberString);

                // The parsed number is lowered by one before it is compared with part line
                // numbers.
                theNumber--;

                Transform match = starterNodes[0].transform;
                Node starterData = null;
                int bestMatch = 0;
                int thisNumber = 0;
                // Takes the part just before the first part whose lineNumber exceeds theNumber,
                // and moves theNumber to that part's lineNumber. With parts at 0, 10 and 25, the
                // value 14 picks part 1 and becomes 10. If no part exceeds theNumber, part 0 is
                // used and theNumber is unchanged.
                for (var j = 0; j < CRX.parts.Count; j++)
                {
                    if (CRX.parts[j].lineNumber > theNumber)
                    {
                        if (j > 0)
                        {
                            thisNumber = j - 1;
                            theNumber = CRX.parts[thisNumber].lineNumber;
                            break;
                        }
                        else
                        {
                            print("this can only happen if thisNumber is less than 0, which seems unlikely:" + theNumber);
                        }
                    }
                }

                //match to the most recent running Class part 
                string pathFind = CRX.parts[thisNumber].contents;


            bool wasPathFound = false;
                // The previous entry's node is tried first: FindDeepChild runs on lastObject, then
                // on each ancestor up to the root, so consecutive lines in the same region resolve
                // to neighbouring nodes.
                if (lastObject != null) //try to match the cell hit to the last node found
                {
                    Transform masterTransform = lastObject.transform;
                    while (!wasPathFound && masterTransform != null)
                    {


                        Transform matchOld = masterTransform.FindDeepChild(pathFind);
                        
                        if (matchOld != null)
                        {
                            Node nodeData = matchOld.GetComponent<Node>();
                            int hitCount = nodeData.nodesListOffset;
                            match = matchOld;
                            starterData = nodeData;
                            lastObject = matchOld.gameObject;
                            wasPathFound = true;
                            
                        }
                        else
                        {
                            masterTransform = masterTransform.parent;
                        }
                    }

                }

                // Fallback: the Node-tagged object with the largest non-zero cmo.lineNumber not
                // above theNumber. With candidates at 5, 12 and 20 and theNumber 10, the one at 5
                // wins. If none qualifies, the entry maps to the first tagged object and no hit is
                // counted.
                if (!wasPathFound)
                {
                    for (var j = 0; j < starterNodes.Length; j++)
                    {
                        Node starter = starterNodes[j].GetComponent<Node>();
                        Transform tempTrans = starterNodes[j].transform;

                        //Also make sure theNumber is greater than the previous theNumber
                        if (starter.cmo.lineNumber != 0 && starter.cmo.lineNumber <= theNumber && starter.cmo.lineNumber > bestMatch)
                        {
                            bestMatch = starter.cmo.lineNumber;
                            match = tempTrans;
                            GameObject m = starterNodes[j].transform.GetChild(0).gameObject;
                            lastObject = starterNodes[j].gameObject;
                            starterData = starterNodes[j].GetComponent<Node>();
                            
                        }
                    }
                }
               


                // One entry is appended per non-empty line, which keeps the two lists the same
                // length.
                lineToNodeList.Add(match);
                lineToCommentList.Add(theCommentString);

                //ADD to the hit count of the node found.
                if (starterData != null)
                {
                    starterData.hitCount++;
                }
        }



        fixNodeHitCounts();
    }

    /// <summary>
    /// Raises every ancestor's hitCount to at least the count of each listed node, so a parent
    /// shows the largest count among its visited descendants rather than a sum; a node without a
    /// parent pushes into itself. A child with 7 hits raises a parent holding 3 to 7.
    /// </summary>
    void fixNodeHitCounts()
    {
        //For each node in our list, add the hit count to their momma

        for (var i = 0; i < lineToNodeList.Count; i++)
        {
            Node myNode = lineToNodeList[i].gameObject.GetComponent<Node>();
            int hitCount = myNode.hitCount;


            if (lineToNodeList[i].parent == null)
            {
                pushHitCountToParent(lineToNodeList[i], hitCount);
            }
            else 
            {
                pushHitCountToParent(lineToNodeList[i].parent, hitCount);
            }

            
        }
        
    }

    /// <summary>
    /// Recursive walk to the root that applies the max at each level; every ancestor it reaches
    /// needs a Node component.
    /// </summary>
    void pushHitCountToParent(Transform me, int hitCount)
    {
        Node myNode = me.gameObject.GetComponent<Node>();
        myNode.hitCount = Mathf.Max(hitCount, myNode.hitCount);
        if (me.parent != null)
        {
            pushHitCountToParent(me.parent, hitCount);
        }
    }
    

    

    

    public void CreateStopPointListForRetrace()
    {
        
    }

    
    /// <summary>
    /// Collapses runs of identical consecutive entries into one, then resets the slider and
    /// rebuilds the node mapping. ['a','a','b','a'] becomes ['a','b','a']; repeats that are not
    /// adjacent stay.
    /// </summary>
    public void removeDups()
    {
        if (lines.Count == 0)
        {
            return;
        }
        List<string> newLines = new List<string>();

        // olderString holds the current run's value and is written only when a different line ends
        // the run; the last run is added after the loop.
        string olderString = lines[0];
        for (var i = 0; i < lines.Count; i++)
        {
            if (lines[i] != olderString)
            {
                newLines.Add(olderString);
                olderString = lines[i];
            }
        }
        newLines.Add(olderString);

        lines = newLines;

        print("lines length is now " + lines.Count);
        slider.value = 1;
        slider.maxValue = lines.Count;
        readout.text = "Entry 1 of " + lines.Count;
        updateNodeList();

    }

    /// <summary>
    /// Reads a UTF-8 text file line by line and rejoins it with '\n', so CRLF files come back with
    /// plain newlines for the callers' Split('\n'). Any exception, such as a missing file, returns
    /// an empty string. The final null read also appends a newline, so a non-empty result ends in a
    /// blank line, which the loaders skip.
    /// </summary>
    public static string readafile(string filepath)
    {
        string rcontents = "";

        try
        {
            using (StreamReader sr = new StreamReader(filepath, System.Text.Encoding.UTF8))
            {
                //read in a line 
                string line;
                line = sr.ReadLine();
                if (line != null)
                {
                    rcontents += line + "\n";
                    do
                    {
                        line = sr.ReadLine();
                        rcontents += line + "\n";
                    } while (line != null);

                }
                sr.Close();
            }
        }
        catch
        {
            return "";
        }
        return rcontents;
    }
}
