using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Per-row view for a book list; references are assigned in the Inspector.
/// </summary>
public class BookListItem : MonoBehaviour
{
    public Text textNo;
    public Text textName;
    /// <summary>
    /// Click handlers are not wired here; the owning list must add them.
    /// </summary>
    public Button btnSelect;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
