/*
 * Scans every file in a fixed log folder and, for each one, writes two tab-separated reports. The
 * first lists the 404 and 406 requests that remain after a list of excluded substrings; the second
 * gives per-date counts of those requests and of IP changes. Start walks the folder list and calls
 * ScanThisFile once per file. ScanThisFile rebuilds lines and its tallies on every call, and only
 * longCounter carries across files.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class CWLogFileReader : MonoBehaviour
{
	public TextAsset theData;
	public string[] lines;
	/// <summary>
	/// Total of non-empty lines across all scanned files, reset in Start and printed after the last
	/// file.
	/// </summary>
	public int longCounter;
	
	// Start is called before the first frame update
	void Start()
    {
		List<string> allTheFiles = MicroscopeParser.tools.FolderContentList("/Users/cylemex/Desktop/AllServerLogs/");
		print("all files says: " + allTheFiles.Count);
		// An empty folder list makes this index throw before any file is scanned.
		print("First file is " + allTheFiles[0]);
		longCounter = 0;
		for(int h= 0; h< allTheFiles.Count; h++)
		{
			ScanThisFile(allTheFiles[h]);
		}
		
		print("Walked: " + longCounter + " log file entries");
	}
	
	void ScanThisFile(string textFilePath)
	{
		string outputHits = "Date	Time	IP Address	Failed Request Data\n";
		
		// Only the last path segment is kept, and it names the two result files.
		string[] fileNameBits = textFilePath.Split(Path.DirectorySeparatorChar);
		string fileName = fileNameBits[fileNameBits.Length-1];
		
		lines = MicroscopeParser.tools.readafile(textFilePath).Split ('\n');
		
		string lasthour = "";
		int hitsInHour = 0;
		int uniqueIPsInHour = 0;
		string lastIP = "";
		string hourlyStats = "Date	Number Of Hack Attempts	Number of Distinct IPs\n";
		foreach (string n in lines)
		{  
			if(n != "")
			{
				longCounter ++;
				int rtParenLocation = n.IndexOf("]", StringComparison.Ordinal);
				int dashLocation = n.IndexOf("-", StringComparison.Ordinal)-1;
				string shortenedString = n.Substring(rtParenLocation+1);
				string ipAddress = n.Substring(0,dashLocation);
				
				string justTimeString = n.Substring(0,rtParenLocation);
				int lfParenLocation = justTimeString.IndexOf ("[");
				// The 20 characters after '[' cover a stamp like '10/Oct/2000:13:55:36'. Splitting
				// at its first colon gives theHour '10/Oct/2000' and theMinutes '13:55:36', so the
				// groups below are per date.
				int numCharacters = 20;
				string timeStamp = justTimeString.Substring (lfParenLocation + 1, numCharacters);
				int colonLocation = timeStamp.IndexOf (":");
				string theHour = timeStamp.Substring (0, colonLocation);
				string theMinutes = timeStamp.Substring (colonLocation + 1);
				
				// A line is counted if its request part contains ' 404 ', or failing that ' 406 '.
				// Each status has its own exclusion list, and the 406 list is shorter.
				if (shortenedString.Contains (" 404 ")) {
					if (!shortenedString.Contains ("alex-b.-reed.html") && !shortenedString.Contains ("peter-nolan") 
						&& !shortenedString.Contains ("frank-hale.html.html") && !shortenedString.Contains ("contact-us.html") 
						&& !shortenedString.Contains ("404testpage4525d2fdc")&& !shortenedString.Contains ("TRACE / HTTP/1.1") 
						&& !shortenedString.Contains ("sitemap.xml") && !shortenedString.Contains ("CONTACT.HTML") 
						&& !shortenedString.Contains ("frank-r.-hale") && !shortenedString.Contains ("404javascript.js") 
						&& !shortenedString.Contains ("gary-lund.html") && !shortenedString.Contains ("js/tumeyllp.js") 
						&& !shortenedString.Contains ("henry-t-voss") && !shortenedString.Contains ("practice-areas-1.html") 
						&& !shortenedString.Contains ("apple-touch-icon") && !shortenedString.Contains ("humans.txt") 
						&& !shortenedString.Contains ("Contact.html") && !shortenedString.Contains ("ivan-perle.html") 
						&& !shortenedString.Contains ("peter-q.-nolan.html") && !shortenedString.Contains ("industries-we-serve.html") 
						&& !shortenedString.Contains ("kyle-d.-marsh.html") && !shortenedString.Contains ("laura-brandt.html") 
						&& !shortenedString.Contains ("the-firm.html") && !shortenedString.Contains ("henry-t.-voss.html") 
						&& !shortenedString.Contains ("oliver-n.-grant.html") && !shortenedString.Contains ("oliver-n.-grant.html")
						&& !shortenedString.Contains ("oliver-n.-grant.html") && !shortenedString.Contains ("sam.ortiz")
						&& !shortenedString.Contains ("news---resources.html") && !shortenedString.Contains ("gary-s.-lund.html") 
						&& !shortenedString.Contains ("ray-v.-stone.html") && !shortenedString.Contains ("o.-neil-grant.html") 
						&& !shortenedString.Contains ("sam-ortiz.html") && !shortenedString.Contains ("ray-stone.html") 
						&& !shortenedString.Contains ("patent-litigation") && !shortenedString.Contains ("tel:555-555-0100") 
						&& !shortenedString.Contains ("robots.txt") && !shortenedString.Contains ("ads.txt") 
						&& !shortenedString.Contains ("ventactive") && !shortenedString.Contains ("bot")  
						&& !shortenedString.Contains ("favicon.ico") && !shortenedString.Contains ("http://www.opensiteexplorer.org/dotbot")
					    ) {
						
						// Within the same date the hit is appended and the counters grow. Once the
						// else branch has started a date, hitsInHour is at least 1 here.
						if (lasthour == theHour) {
							if (hitsInHour > 0) {
								outputHits = outputHits + theHour + "	" + theMinutes + "	" + ipAddress + "	---" + shortenedString + "\n";
							}
							// Distinct IPs are counted as changes from the previous IP, so a run
							// A, B, A counts 3.
							if(lastIP != ipAddress)
							{
								lastIP = ipAddress;
								uniqueIPsInHour++;
							}

							hitsInHour++;
						}
						else {
							// A new date first closes the previous date's row; on the first match
							// this writes a row with an empty date and zero counts. The new
							// tallies then start at 1.
							hourlyStats = hourlyStats + lasthour + "	" + hitsInHour + "	" + uniqueIPsInHour + "\n";
							outputHits = outputHits + theHour + "	" + theMinutes + "	" + ipAddress + "	---" + shortenedString + "\n";
							uniqueIPsInHour =1;
							lastIP = ipAddress;
							hitsInHour = 1;
							lasthour = theHour;
						}
					}
				}
				else if (shortenedString.Contains (" 406 ")) {
					if (!shortenedString.Contains ("robots.txt") && !shortenedString.Contains ("ads.txt") 
						&& !shortenedString.Contains ("ventactive") && !shortenedString.Contains ("bot")  
						&& !shortenedString.Contains ("favicon.ico") && !shortenedString.Contains ("http://www.opensiteexplorer.org/dotbot")) {
						
						if (lasthour == theHour) {
							if (hitsInHour > 0) {
								outputHits = outputHits + theHour + "	" + theMinutes + "	" + ipAddress + "	---" + shortenedString + "\n";
							}
							if(lastIP != ipAddress)
							{
								lastIP = ipAddress;
								uniqueIPsInHour++;
							}

							hitsInHour++;
						}
						else {
							hourlyStats = hourlyStats + lasthour + "	" + hitsInHour + "	" + uniqueIPsInHour + "\n";
							outputHits = outputHits + theHour + "	" + theMinutes + "	" + ipAddress + "	---" + shortenedString + "\n";
							uniqueIPsInHour =1;
							lastIP = ipAddress;
							hitsInHour = 1;
							lasthour = theHour;
						}
					}
				}
			}
		}
		// The last open date is never closed inside the loop, so its row is added here.
		hourlyStats = hourlyStats + lasthour + "	" + hitsInHour + "	" + uniqueIPsInHour + "\n";
		print ("Done!" + outputHits.Length);
		// Results go to a fixed folder as the log name plus -L.csv for hits and -A.csv for
		// per-date stats.
		MicroscopeParser.tools.writeafile ("/Users/cylemex/Desktop/Results/" + fileName + "-L.csv", outputHits, true);
		MicroscopeParser.tools.writeafile ("/Users/cylemex/Desktop/Results/" + fileName + "-A.csv", hourlyStats, true);
	}

    // Update is called once per frame
    void Update()
    {
        
    }
}
