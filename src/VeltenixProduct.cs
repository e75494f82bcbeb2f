/*
 * Asset describing one in-app product: its Unity Purchasing ProductType and per-store identifiers.
 */
using UnityEngine;
using UnityEngine.Purchasing;

[CreateAssetMenu]
public class VeltenixProduct : ScriptableObject {
    public ProductType type;
    public string productID;
    public string appleID;
    public string googleID;
    public string playphoneID;
}
