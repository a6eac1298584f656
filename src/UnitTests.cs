/*
 * Runs manual checks on the MicroscopeParser.tools helpers and prints the results to the console.
 * TestNow labels every line of a fixed local text file with the first detector that accepts it.
 * showPart and xTestNow print the token list that PartsList returns for one line; xTestNow takes
 * that line from the input field when one is assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UnitTests : MonoBehaviour
{
    public string lineOfTextToTest = "var myVariable = 3;";
    public InputField inputField;

    public void Start()
    {
       // Seeds the field with a sample declaration line for xTestNow.
       inputField.text = " public static bool detectClassDeclaration(string input)  ";
    }


    public void TestNow()
    {
        string filename = "/Users/cylemex/Desktop/functions.txt";
        string fileText = MicroscopeParser.tools.readafile(filename);
        string[] lines = fileText.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string mystats = "";
            // Detectors are tried in a fixed order and the first match wins, so a line accepted by
            // several gets the earliest label.
            if (MicroscopeParser.tools.DetectClassDeclaration(lines[i]))
            {
                mystats = "class: " + lines[i];
            }
            else if (MicroscopeParser.tools.DetectNamespaceDeclaration(lines[i]))
            {
                mystats = "names: " + lines[i];
            }
            else if (MicroscopeParser.tools.DetectUsingDeclaration(lines[i]))
            {
                mystats = "using: " + lines[i];
            }
            else if (MicroscopeParser.tools.DetectReturnDeclaration(lines[i]))
            {
                mystats = "retur: " + lines[i];
            }
            else if (MicroscopeParser.tools.DetectVariableDeclaration(lines[i]))
            {
                mystats = "varia: " + lines[i];
            }
            else if (MicroscopeParser.tools.DetectFunctionDeclaration(lines[i]))
            {
                mystats = "<color=yellow>funct: " + lines[i] + " </color> ";
            }
            else
            {
                mystats = "Unkno: " + lines[i];
            }
            if (mystats != "")
            {
                print(mystats);
            }
        }
    }

    public string showPart(string lineOfTextToTest)
    {
        // Each token is wrapped, so tokens a and b give "<-[a]--[b]->".
        string blobby = "<";
        
        List<string> PartsList = MicroscopeParser.tools.PartsList(lineOfTextToTest);
        for (int index = 0; index < PartsList.Count; index++)
        {
            blobby += "-[" + PartsList[index]+ "]-";
        }
        blobby += ">";
        return blobby;
    }
    public void xTestNow()
    {
        if (inputField != null)
        {
            // An unassigned input field leaves the inspector's lineOfTextToTest in use.
            lineOfTextToTest = inputField.text;
        }
        List<string> PartsList = MicroscopeParser.tools.PartsList(lineOfTextToTest);
         print("number of lines in our parts list: " + PartsList.Count );
        
        string blobby = "<";

        for (int index = 0; index < PartsList.Count; index++)
        {
            blobby += "-[" + PartsList[index] + "]-";
        }
        blobby += ">";
        print(blobby);
    }
}
