/*
 * Component with empty start and update hooks that adds no behavior.
 */
using UnityEngine;

public class PlayUIDealerCard : MonoBehaviour
{
	private void Start()
    {
	}
	
	private void Update()
    {
	}
}
