/*
 * Drives a history playback screen: it loads entries from a local retrace file, a Resources asset
 * or a file list fetched over HTTP, or gathers "Disk"-tagged scene objects, and maps a slider
 * position onto which of those disks are visible. The slider holds the current entry, from 1 up to
 * the entry count. Stepping, playback in Update and slider events all move it and then call
 * updateNodeList to redraw. Editor and desktop builds start from a local file path restored from
 * PlayerPrefs, while other platforms fetch a comma-separated file list into a dropdown.
 * dataControls stay hidden until data has loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Collections;
using System;
using MicroscopeParser;
using System.IO;

public class LoadRepository : MonoBehaviour
{

	/// <summary>
	/// Used by LoadOneHistory as a Resources asset name when loadFromAssets is true, otherwise as a
	/// file path.
	/// </summary>
	public string whichFile = "HuskTTT";

	public bool loadFromAssets = true;
	public Slider slider;


	/// <summary>
	/// Each loader replaces this list wholesale rather than appending to it, and the slider range
	/// is then set from its count.
	/// </summary>
	public List<string> lines;

	public List<Transform> lineToNodeList;
	public Text readout;
	public InputField RetraceFilePath;

	public Transform selectionbox;
	private Selection sel;
	public ClassReconstructor CRX;

	public PathSnake snek;

	public bool isPlaying;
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

	// Use this for initialization
	private void OnEnable()
	{

		// Editor and desktop players work from a local file path; every other platform takes the
		// else branch and uses the server list controls.
		if (Application.isEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			var lastLocalArchText = PlayerPrefs.GetString("LastRetrace", "");
			// PlayerPrefs returns the empty default when nothing has been saved yet, so the fixed
			// path is used instead.
			RetraceFilePath.text = lastLocalArchText != "" ? lastLocalArchText : "/git/repos/FBXExporter";
			statusSign.text = "";
			sel = selectionbox.gameObject.GetComponent<Selection>();
			pauseHistory();
			// Data controls are hidden until a load fills lines.
			if (lines.Count == 0)
			{
				for (var i = 0; i < dataControls.Length; i++)
				{
					dataControls[i].SetActive(false);

				}
			}
			return;
		}
		else
		{
			if (Application.isEditor)
			{
				listURL = "http://localhost/talon/listRetrace.php?file=UnitTest1.cs.txt";
			}
			else
			{
				listURL = "list.php";
			}
			statusSign.text = "";
			print("Enabled! " + Time.time);
			for (var i = 0; i < listControls.Length; i++)
			{
				listControls[i].SetActive(false);

			}
			for (var i = 0; i < dataControls.Length; i++)
			{
				dataControls[i].SetActive(false);

			}
			sel = selectionbox.gameObject.GetComponent<Selection>();
			pauseHistory();
		}

	}

	public void startDownloadingList()
	{
        string address = "";
        dropMenu.ClearOptions();

        if (Application.isEditor)
        {
            address = "http://localhost/talon/listRetrace.php?file=";
        }
        else
        {
            address = "/listRetrace.php?file=";
        }

        // The Talon object's dataURL becomes the file query parameter; without a tagged object a
        // fixed file name is requested.
        GameObject t = GameObject.FindWithTag("Talon");
		if (t != null)
        {
            var script = t.GetComponent<TalonObject>();
            address += script.dataURL;
        } else
        {
            address += "LightEstimateHack.cs.txt";
        }
        print("The file name is: " + address);

        listURL = address;
		// The dropdown was cleared above, so calling this again does not stack old options under
		// new ones.
		StartCoroutine(GetList());
	}

	private void LoadLocalRetraceFile()
	{
	    // A missing file returns without any change or message, and the path is saved to
	    // PlayerPrefs only after it is known to exist.
	    if (!File.Exists(RetraceFilePath.text)) return;
		PlayerPrefs.SetString("LastRetrace", RetraceFilePath.text);
	    string alltext = readafile(RetraceFilePath.text);
	    pauseHistory();
        lines = new List<string>();

        var templines = alltext.Split('\n');

        foreach (var t in templines)
        {
            // Only lines whose first space-separated token parses as a number are kept: "12.5 call
            // foo" is kept, while a header line or an empty line is dropped.
            var mytime = t.Split(' ')[0];
            double result;
            if (double.TryParse(mytime, out result))
            {
                lines.Add(t);
            }
        }

        print("lines length is " + lines.Count);
        readout.text = "Entry 1 of " + lines.Count;
        RangeStart.text = "1";
        RangeEnd.text = (lines.Count+1) + "";
        for (var i = 0; i < dataControls.Length; i++)
        {
            dataControls[i].SetActive(true);

        }
        statusSign.text = "";

        slider.value = 1;
        slider.maxValue = lines.Count;
    }



    private IEnumerator GetList()
	{
		print("About to send:"+listURL);
		UnityWebRequest www = UnityWebRequest.Get(listURL);
		// Yielding the send operation suspends the coroutine until the request has finished.
		yield return www.Send();
		print("Sent!" + listURL);

		if (www.isNetworkError || www.isHttpError)
		{
			// On failure listData holds the error text instead of a list, and the dropdown stays
			// empty.
			listData = www.error;
			print("error received: " + listData + " for " + listURL);
			statusSign.text = "Error reaching the server.";
		}
		else
		{
			listData = www.downloadHandler.text;
			print("list data is "+listData);

			// An empty response leaves the list controls hidden and the status sign unchanged.
			if (listData != "")
			{
				for (var i = 0; i < listControls.Length; i++)
				{
					listControls[i].SetActive(true);

				}

				List<string> menuItems = new List<string>();
				string[] subs = listData.Split(',');
				foreach (var t in subs)
				{
					// Empty pieces are skipped, so a response of "a.cs,b.cs," gives two options,
					// not three.
					if (t != "")
						menuItems.Add(t);
				}

				dropMenu.AddOptions(menuItems);
				statusSign.text = "Choose a file from the Retrace menu and click the Load button.";
			}


		}
	}


	public void downloadedList()
	{
		for (var i = 0; i < listControls.Length; i++)
		{
			listControls[i].SetActive(true);

		}

		List<string> menuItems = new List<string>();
		// Adds four placeholder entries ("Item 0" to "Item 3") after any options already in the
		// dropdown.
		for (var i = 0; i < 4; i++)
		{
			menuItems.Add("Item " + i);
		}

		dropMenu.AddOptions(menuItems);
	}


	public void startDownloadingData()
	{

		statusSign.text = "Loading... (this can take awhile on large repositories)";
		if (Application.isEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			for (var i = 0; i < listControls.Length; i++)
			{
				listControls[i].SetActive(false);

			}
		}

		for (var i = 0; i < dataControls.Length; i++)
		{
			dataControls[i].SetActive(false);

		}
		// GetData runs synchronously and clears the loading text itself before this method
		// returns.
		GetData();

	}



	/// <summary>
	/// Nodes come from scene objects tagged "Disk" rather than from a download, and the readout and
	/// slider count the disks found.
	/// </summary>
	private void GetData()
	{

		// get all manually dropped nodes
		allDisks = GameObject.FindGameObjectsWithTag("Disk");
		// lines is emptied here, because from now on the disk array, not text entries, sets the
		// slider range.
		lines = new List<string>();
		print("number of nodes:" + allDisks.Length);
		readout.text = "Entry 1 of " + allDisks.Length;
		slider.value = 1;
		slider.maxValue = allDisks.Length;

		RangeStart.text = "1";
		RangeEnd.text = allDisks.Length + "";



		// Applies the visibility for entry 1 right away, so only the first disk shows and it shows
		// in green.
		updateNodeList();

		for (var i = 0; i < dataControls.Length; i++)
		{
			dataControls[i].SetActive(true);

		}

		statusSign.text = "";

	}

	public void togglePlayHistory()
	{
		if (isPlaying)
		{
			pauseHistory();
		}
		else
		{
			// Pressing play at or next to the end rewinds first: with maxValue 10, a value of 9
			// gives 10 >= 10, so playback restarts from 1.
			if (slider.value+1 >= slider.maxValue)
			{
				slider.value = 1;
			}
			playHistory();
		}

	}

	private void playHistory()
	{
		isPlaying = true;
		playPauseSign.sprite = PauseIcon;
	}

	private void pauseHistory()
	{
		isPlaying = false;
		playPauseSign.sprite = PlayIcon;

	}

	public void goForwardOnce(bool alsoSnap = false)
	{

		// A step past the end stays on the last entry (maxValue) and stops playback.
		if (slider.value+1 > slider.maxValue)
		{
			slider.value = slider.maxValue;
			pauseHistory();
		}
		else
		{
			slider.value += 1;
		}

		updateNodeList();

	}

	public void stepForward()
	{
		pauseHistory();
		goForwardOnce(true);
	}


	public void stepBackward()
	{
		pauseHistory();
		// Going back from entry 1 clamps to the slider minimum instead of going to 0.
		if (slider.value-1 < 1)
		{
			slider.value = slider.minValue;
		}
		else
		{
			slider.value -= 1;
		}
		updateNodeList();
	}

	public void Update()
	{
		// While playing, the slider advances one entry per rendered frame until goForwardOnce
		// reaches the end and pauses.
		if (!isPlaying) return;

		goForwardOnce();
	}

    public void LoadOneHistory()
    {
        pauseHistory();
        string alltext = "";

        if (loadFromAssets)
        {
            TextAsset mytext = Resources.Load(whichFile) as TextAsset;
            // If no TextAsset has that name, the cast yields null and reading .text throws.
            alltext = mytext.text;
        } else
        {
            alltext = readafile(whichFile);
        }

        lines = new List<string>();

        var templines = alltext.Split('\n');

        foreach (var t in templines)
        {
            // Unlike LoadLocalRetraceFile, every line is kept here, including empty ones from
            // trailing newlines.
            lines.Add(t);
        }

        print("lines length is " + lines.Count);
        readout.text = "Entry 1 of " + lines.Count;
        slider.value = 1;
        slider.maxValue = lines.Count;
        RangeStart.text = "1";
        RangeEnd.text = (lines.Count+1) + "";
    }

    public void updateSliderData()
	{

		updateNodeList();
	}

	public void sliderChanged()
	{
		updateSliderData();
	}

	private GameObject[] allDisks;

	public void updateNodeList()
	{

		// The list is replaced by an empty one on every call, and nothing in this method adds to
		// it.
		lineToNodeList = new List<Transform>();

		// allDisks stays null until GetData has run, so slider events before a load do nothing.
		if (allDisks == null) return;

		if (allDisks.Length == 0) return;

		// grab all the nodes loaded in the scene at the beginning, and order by their time stamp - those are the lines
		// then show everything equal to and before the slider value
        CRX.ColorBlack();
		readout.text = "Entry " + slider.value + " of " + allDisks.Length;

		// A slider value past the disk count colors the scene red and leaves visibility as it was.
		if (slider.value > allDisks.Length)
		{
			CRX.ColorRed();
			return;
		}

        // With slider value 3 (entry 3), disks 0 to 2 are shown, disk 2 is green and disks from 3
        // on are hidden.
        for (int i = 0; i < allDisks.Length; i++)
        {
            // if equal to slider, color appropriately
            if (slider.value < i + 1)
            {
                // The disk's grandparent is the object that gets hidden or shown and that carries
                // the SimpleNode used for coloring.
                allDisks[i].transform.parent.parent.gameObject.SetActive(false);
            }
            else if (slider.value == i + 1)
            {
                allDisks[i].transform.parent.parent.gameObject.SetActive(true);
                allDisks[i].transform.parent.parent.GetComponent<SimpleNode>().showFileColor(0, 1, 0);
            }
            else
            {
                allDisks[i].transform.parent.parent.gameObject.SetActive(true);
            }
        }
    }


	private void fixNodeHitCounts()
	{
		// A root node pushes its own hitCount up from itself; any other node starts at its parent,
		// so each ancestor ends up with at least the largest count below it.
		for (var i = 0; i < lineToNodeList.Count; i++)
		{
			var hitCount = lineToNodeList[i].gameObject.GetComponent<Node>().hitCount;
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
	/// Every transform on the way to the root must carry a Node. Example: leaf 5, parent 3,
	/// grandparent 7 gives parent 5 and grandparent max(5, 7) = 7.
	/// </summary>
	private void pushHitCountToParent(Transform me, int hitCount)
	{
		var thisNode = me.gameObject.GetComponent<Node>();
		thisNode.hitCount = Mathf.Max(hitCount, thisNode.hitCount);
		if (me.parent != null)
		{
			pushHitCountToParent(me.parent, hitCount);
		}
	}

	public void removeDups()
	{
		if (lines.Count == 0) return;
		var newList = new List<string>();
		var last = lines[0];
		for (var i = 0; i < lines.Count; i++)
		{
			// Only runs of equal neighbours collapse: ["a","a","b","a"] becomes ["a","b","a"].
			if (lines[i] != last)
			{
				// then it's different, and we're on the new thing
				// so the last one has to be added
				newList.Add(last);
				last = lines[i];
			}

		}
		// The last run is never added inside the loop, so it is added here.
		newList.Add(last);
		lines = newList;
		print("lines length is now " + lines.Count);
		slider.value = 1;
		slider.maxValue = lines.Count;
		readout.text = "Entry 1 of " + lines.Count;
	}


	/// <summary>
	/// Each line is stored with "\n" appended, and the final null read appends one more "\n", so
	/// "a\nb" comes back as "a\nb\n\n". An empty file gives "".
	/// </summary>
	public static string readafile(string filepath)
	{

		string alltext = "";
		try
		{
			var theReader = new StreamReader(filepath, System.Text.Encoding.UTF8);
			using (theReader)
			{
				string line;

				// read in all the lines in the file
				line = theReader.ReadLine();
				if (line != null)
				{
					alltext += (line + "\n");
					do
					{
						line = theReader.ReadLine();
						alltext += (line + "\n");
					} while (line != null);
				}

				theReader.Close();
			}
		}
		catch (Exception)
		{
			// Any read error, such as a missing file or a denied access, returns "" instead of
			// throwing.
			return "";
		}

		return alltext;
	}
}
