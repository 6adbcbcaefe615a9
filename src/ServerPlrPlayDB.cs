using MySql.Data.MySqlClient;
using UnityEngine;

/// <summary>
/// Empty component; it adds no behaviour when attached to a GameObject.
/// </summary>
public class ServerPlrPlayDB : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
