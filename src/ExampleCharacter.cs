using UnityEngine;

/// <summary>
/// ScriptableObject asset for one character; Player.setCharacter casts every configured character
/// to this type.
/// </summary>
[CreateAssetMenu]
public class ExampleCharacter : Character {
    // no margarinos in this case, but this could have some stuff,
    // like a sprite reference to display it somewhere
    public string visualName;
    public GameObject characterPrefab;
    public bool canBeRandomBuy = true;
}
