/*
 * Holds one shared, lazily created object that loads a language-specific sprite set from Unity
 * Resources and returns its sprites by name.
 */
using UnityEngine;

public class GameSpriteManager {

    private JWSpriteScriptableObject gameSprites;
    public static GameSpriteManager Instance;
    public GameSpriteManager()
    {

    }

    public static GameSpriteManager GetInstance()
    {
        if (Instance == null)
        {
            Instance = new GameSpriteManager();
        }
        return Instance;
    }

    public void LoadGameSprites(string language)
    {
        string path = MultiLanguageTool.GetGameSpritePath(language);
        // A failed load sets the field to null and discards any earlier set, so lookups return
        // null until a later load succeeds.
        gameSprites = Resources.Load<JWSpriteScriptableObject>(path);
        if (gameSprites)
        {
            gameSprites.Init();
        }
    }

    public Sprite GetSprite(string name)
    {
        // Unknown names, or no loaded set, yield null instead of throwing.
        if(gameSprites && gameSprites.nameSpriteDir.ContainsKey(name))
        {
            return gameSprites.nameSpriteDir[name];
        }
        return null;
    }

}
