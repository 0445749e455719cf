/*
 * Three serializable sprite references each store an asset path and turn it into a Resources path
 * by removing "Assets/Resources/" and ".png". The sprite then loads through Resources.Load or, for
 * two of them, from SpriteProvider's stock by file name. SSpritedNameVal also carries an obscured
 * int and can produce an SSpritedName with the same path and name.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class SSprite {
    public string spriteAssetPath;

    public SSprite(string assetPath) {
        spriteAssetPath = assetPath;
	}

    public string Path
    {
		get
		{
			if (string.IsNullOrEmpty(spriteAssetPath)) return null;
							// Example: "Assets/Resources/ui/icon.png" becomes "ui/icon". Replace
							// removes every occurrence, not only a leading prefix or a trailing
							// extension.
							return spriteAssetPath.Replace("Assets/Resources/", string.Empty).Replace(".png", string.Empty);
        }
    }
    public Sprite GetSprite() {
        // Returns null when no Sprite exists at that Resources path.
        return (Sprite)Resources.Load(Path, typeof(Sprite));
	}
    public Sprite GetSpriteFromProvider() {
        // Requires SpriteProvider.Instance to exist. The provider keeps only the text after the
        // last slash, so just the file name has to match a stocked sprite.
        return SpriteProvider.Instance.GetSpriteIgnorePath(Path);
    }
}

[System.Serializable]
public class SSpritedName {
    public string spriteAssetPath;
    public string spriteName;

    public string Path
    {
		get
		{
			if (string.IsNullOrEmpty(spriteAssetPath)) return null;
							return spriteAssetPath.Replace("Assets/Resources/", string.Empty).Replace(".png", string.Empty);
        }
    }
    public Sprite GetSprite() {
        return (Sprite)Resources.Load(Path, typeof(Sprite));
	}
}

[System.Serializable]
public class SSpritedNameVal {
    public string spriteAssetPath;
    public string spriteName;
    public ObscuredInt val;

    public string Path
    {
		get
		{
			if (string.IsNullOrEmpty(spriteAssetPath)) return null;
							return spriteAssetPath.Replace("Assets/Resources/", string.Empty).Replace(".png", string.Empty);
        }
    }
    public Sprite GetSprite() {
        return (Sprite)Resources.Load(Path, typeof(Sprite));
    }
    public Sprite GetSpriteFromProvider() {
        return SpriteProvider.Instance.GetSpriteIgnorePath(Path);
    }
    public SSpritedName GetSSpritedName() {
        // Only the path and name are copied; val is dropped.
        return new SSpritedName { spriteAssetPath = spriteAssetPath, spriteName = spriteName};
    }
}
