/*
 * Reads and writes the player's coins, high score, counters, selected and unlocked characters,
 * purchase flags and daily reward time in PlayerPrefs. Every write made through setInt, and every
 * unlock, is saved at once. Missing keys read as 0, or as an empty list. Character lookups go
 * through CharacterManager.instance, and the first daily time comes from
 * VeltenixFlow.instance.configuration.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's saved data, kept in PlayerPrefs.
/// </summary>
public class SaveGameSystem : MonoBehaviour {
    public static SaveGameSystem instance;

    void Awake() {
        instance = this;
    }

    public int getCoins() {
        return PlayerPrefs.GetInt("coins", 0);
    }

    public void setCoins(int coins) {
        setInt("coins", coins);
    }

    public int getHighScore() {
        return PlayerPrefs.GetInt("highscore", 0);
    }

    // keeps the higher of the saved and the given score
    public void submitScore(int score) {
        if (score > getHighScore()) {
            setInt("highscore", score);
        }
    }

    public int getGamesPlayed() {
        return PlayerPrefs.GetInt("gamesPlayed", 0);
    }

    public void setGamesPlayed(int games) {
        setInt("gamesPlayed", games);
    }

    public int getSessionCount() {
        return PlayerPrefs.GetInt("sessionCount", 0);
    }

    public void setSessionCount(int sessions) {
        setInt("sessionCount", sessions);
    }

    public Character getSelectedChar() {
        return CharacterManager.instance.getCharacter(PlayerPrefs.GetInt("selectedChar", 0));
    }

    public void setSelectedChar(Character character) {
        // Only the id is stored; getSelectedChar turns it back into a character, giving id 0 when
        // nothing was saved.
        setInt("selectedChar", character.id);
    }

    // free characters are always owned
    public bool hasCharacter(Character character) {
        return character.price == 0 || Array.IndexOf(getUnlockedChars(), character.id) >= 0;
    }

    public void unlockCharacter(Character character) {
        // An id that is already unlocked is skipped, so no duplicates appear in the list.
        if (Array.IndexOf(getUnlockedChars(), character.id) >= 0) {
            return;
        }
        string ids = PlayerPrefs.GetString("unlockedChars", "");
        // The ids are kept comma separated; unlocking ids 2 and then 5 stores "2", then "2,5".
        PlayerPrefs.SetString("unlockedChars", ids == "" ? character.id.ToString() : ids + "," + character.id);
        PlayerPrefs.Save();
    }

    public int[] getUnlockedChars() {
        string ids = PlayerPrefs.GetString("unlockedChars", "");
        if (ids == "") {
            return new int[0];
        }
        return Array.ConvertAll(ids.Split(','), int.Parse);
    }

    // set by the rating and store side, which this project doesn't have
    public bool hasRated() {
        return PlayerPrefs.GetInt("rated", 0) == 1;
    }

    public bool hasNoAds() {
        return PlayerPrefs.GetInt("noAds", 0) == 1;
    }

    public bool hasDuplicate() {
        return PlayerPrefs.GetInt("duplicate", 0) == 1;
    }

    // the first wait is the first entry of timeForRewards
    public DateTime getNextDailyTime() {
        if (!PlayerPrefs.HasKey("nextDailyTime")) {
            // The first call stores now plus timeForRewards[0] minutes as a tick count, so later
            // calls return that same time until it is replaced.
            DateTime next = DateTime.Now.AddMinutes(VeltenixFlow.instance.configuration.timeForRewards[0]);
            PlayerPrefs.SetString("nextDailyTime", next.Ticks.ToString());
            PlayerPrefs.Save();
            return next;
        }
        return new DateTime(long.Parse(PlayerPrefs.GetString("nextDailyTime")));
    }

    void setInt(string key, int value) {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
