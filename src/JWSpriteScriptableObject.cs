/*
 * Collects sprites into a serialized list and, on Init, builds a name-to-sprite lookup from it.
 * Call Init before reading nameSpriteDir.
 */
using System.Collections.Generic;
using UnityEngine;

public class JWSpriteScriptableObject : ScriptableObject
{
    public Dictionary<string, Sprite> nameSpriteDir;
    public List<Sprite> list = new List<Sprite>();
    
    public void ReadData(List<Sprite> listSprite)
    {
        foreach (Sprite sprite in listSprite)
        {
            if (sprite==null)
            {
                continue;
            }
            list.Add(sprite);
            Debug.Log(sprite.name);
        }
    }

    public void Init()
    {
        nameSpriteDir = new Dictionary<string, Sprite>();
        for (int i = 0; i < list.Count; i++)
        {
            // Two sprites with the same name make Dictionary.Add throw.
            nameSpriteDir.Add(list[i].name, list[i]);
        }
    }
}
