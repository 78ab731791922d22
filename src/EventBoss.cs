/*
 * Serializable boss event data holding the share of life it removes.
 */
using UnityEngine;

[System.Serializable]
public class EventBoss 
{
    /// <summary>
    /// 減るライフ割合（1~50)
    /// </summary>
    [SerializeField]
    public int damagePer;
}
