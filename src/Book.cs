/// <summary>
/// Serializable containers for a timed roll of text entries, each with a name and thumbnail, in a
/// form JsonUtility can fill.
/// </summary>
[System.Serializable]
public class RollList {
    [UnityEngine.SerializeField]
    public RollInfo[] rollList;
}

[System.Serializable]
public class RollInfo {
    [UnityEngine.SerializeField]
    public float nextEventTime = 0;

    [UnityEngine.SerializeField]
    public string text = string.Empty;

    [UnityEngine.SerializeField]
    public string name = string.Empty;

    [UnityEngine.SerializeField]
    public string thumbnail = string.Empty;
}
