using UnityEngine;

/// <summary>
/// Component with no behaviour yet.
/// </summary>
public class GenDataExchange : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
	
	}

    // Update is called once per frame
    void Update ()
    {
	}
}
