/*
 * Asset holding one character's price and textures; CharacterManager assigns its id at runtime
 * from its array position.
 */
using UnityEngine;

public class Character : ScriptableObject {

    [HideInInspector]
    public int id;
    public string internalName = "Default";
    [Tooltip("Character price. -1 for FB Link, -2 for Instagram Link, -3 for Twitter Link.")]
    public int price = 100;
    
    public Texture menuTexture;
    [HideInInspector]
    public Texture deadTexture;
}
