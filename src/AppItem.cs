using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component with no behaviour of its own; fields are set elsewhere.
/// </summary>
public class AppItem : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
