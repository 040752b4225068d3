/*
 * Builds option records from '|'-separated strings of exactly five fields, such as "a|b|c|d|true";
 * with any other count the strings stay null and the flag false.
 */
using System;
using UnityEngine;

public class S_PopOption
{
    public string id;
    public string name;
    public string description;
    public string imgSource;
    public bool b_availible;

    public static S_PopOption optionFromString(string optionString) {
        S_PopOption popOption = new S_PopOption();
        string[] optionArray = optionString.Split('|');
		if(optionArray.Length == 5)
		{
			popOption.id = optionArray[0];
	        popOption.name = optionArray[1];
	        popOption.description = optionArray[2];
	        popOption.imgSource = optionArray[3];
	        // Convert.ToBoolean accepts only "true" or "false", in any case, and throws
	        // FormatException otherwise.
	        popOption.b_availible = Convert.ToBoolean(optionArray[4]);
		}
        return popOption;
    }

    public override String ToString() {
        return String.Format("<S_PopOption>\nID: {0}\nName: {1}\nDescription: {2}\nImgSource: {3}\nAvailible: {4}", id, name, description, imgSource, b_availible);
    }
}
