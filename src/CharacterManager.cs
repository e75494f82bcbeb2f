using UnityEngine;
using UnityEngine.UI;

public class CharacterManager : MonoBehaviour {

    public static CharacterManager instance;
    public Character[] characters { get; private set; }

    void Awake () {
        instance = this;
    }

    /// <summary>
    /// This reads the configuration in Start, after VeltenixFlow.Awake has set the instance.
    /// </summary>
    void Start () {
        characters = VeltenixFlow.instance.configuration.characters;

        initializeCharacters();
    }

    private void initializeCharacters() {
        for (int i = 0; i < characters.Length; i++) {
            // Ids are array indexes, set again on every start, and getCharacter relies on this.
            characters[i].id = i;
            
            // if we're using the data specifically for the french premium, make sure the price isn't -1
            if (VeltenixFlow.instance.configuration.storeTarget == VeltenixFlowConfiguration.StoreTarget.FRENCH_PREMIUM && characters[i].price < 0) {
                // Negative prices mark social-link characters and become a 100-coin price here.
                characters[i].price = 100;
            }
        }
    }

    public Character getCharacter(int id) {
        // Negative ids fall back to the first character; an id at or past the array length throws.
        if (id < 0) {
            id = 0;
        }
        return characters[id];
    }

    public bool canBuyAnyCharacter() {
        foreach (Character character in characters) {
            // Requiring price > 0 leaves out social-link characters.
            if (!SaveGameSystem.instance.hasCharacter(character) && character.price > 0 && SaveGameSystem.instance.getCoins() >= character.price) {
                return true;
            }
        }
        return false;
    }
}
