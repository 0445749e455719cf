/*
 * Keeps a single provider that indexes its preparedSprite array by sprite name, so sprites can be
 * fetched by name or by a path whose last segment is that name. An instance survives Awake only
 * when no other instance is registered and an object tagged StartScene exists; otherwise its
 * GameObject is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteProvider : MonoBehaviour {
    public static SpriteProvider Instance;
    public Sprite[] preparedSprite;
    Dictionary<string, Sprite> spriteStock = new Dictionary<string, Sprite>();

    void Awake() {
        if (Instance != null || GameObject.FindGameObjectWithTag("StartScene") == null) Destroy(gameObject);
        else {
            Instance = this;
            PreparedSpriteToStock();
        }
	}

    void PreparedSpriteToStock() {
        foreach (Sprite _s in preparedSprite) {
            InsertSprite(_s);
        }
    }

    void InsertSprite(Sprite spr) {
        if (spriteStock == null) spriteStock = new Dictionary<string, Sprite>();
        // Assigning through the indexer lets a later sprite with the same name replace an earlier
        // one instead of throwing.
        spriteStock[spr.name] = spr;
    }

    public Sprite GetSprite(string spriteName) {
        if (spriteStock.ContainsKey(spriteName)) return spriteStock[spriteName];
        else return null;
    }

    public Sprite GetSpriteIgnorePath(string spriteName) {
        if (spriteName == null) return null;
        string spriteID = null;
        int lastPathIndex = spriteName.LastIndexOf("/");
        if (lastPathIndex < 0) spriteID = spriteName;
        else spriteID = spriteName.Substring(lastPathIndex + 1);

        if (spriteStock.ContainsKey(spriteID)) return spriteStock[spriteID];
        else return null;
    }
}
