using UnityEngine;

/// <summary>
/// Shows the first string table row of the chosen type on this object's label. Callers that
/// change the type after Start call UpdateString.
/// </summary>
public class SetString : MonoBehaviour
{
    public Enums.StringTableType type;

    void Start()
    {
        UpdateString();
    }

    public void UpdateString()
    {
        GetComponent<UILabel>().text = XMLTable.StringTable.GetMent(type);
    }
}
