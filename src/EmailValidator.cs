/*
 * Checks email syntax with a single regular expression; the Start and Update hooks do nothing.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class EmailValidator : MonoBehaviour {

    private static string mEmailRegEXPattern = @"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*" + "@" + @"((([\w]+([-\w]*[\w]+)*\.)+[a-zA-Z]+)|((([01]?[0-9]{1,2}|2[0-4][0-9]|25[0-5])\.){3}([01]?[0-9]{1,2}|2[0-4][0-9]|25[0-5])))\z";

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Requires a dot-separated local part, '@', then domain labels ending in letters or a dotted
    /// IPv4 address, up to the end of the string; a null argument makes Regex.IsMatch throw.
    /// </summary>
    public static bool IsEmailValid(string pEmailStr)
    {
        return Regex.IsMatch(pEmailStr, mEmailRegEXPattern);
    }
}
