/*
 * Draws one tile of a floor map. Init stores the tile's FloorTileData and index, clears any old
 * portal and shades, and picks an icon from the tile type. SetReachableShade then grays out
 * unreachable tiles and puts a shared highlight material over reachable non-empty ones. SelectSlot
 * and TileSelected carry a click to the activator object and come back as a selection shade. Init
 * null-checks each optional renderer and the anchor, so a slot prefab may leave them unset.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TileSlot : MonoBehaviour {
    public GameObject activator;
    [HideInNormalInspector]
    public int tileNum;
    [HideInNormalInspector]
    public FloorTileData tileData;
    public SpriteRenderer tileInfoSprite;
    public SpriteRenderer isReachableShade;
    public SpriteRenderer isSelectedShade;
    public Transform portalAnchor;

    public void Init(FloorTileData tileData, int tileNum) {
        this.tileData = tileData;
        // A null tile returns before anything is cleared, so the slot keeps its previous icon,
        // shades and tileNum while tileData becomes null.
        if (tileData == null) {
            return;
        }
        this.tileNum = tileNum;

        if (portalAnchor != null) {
            // Removes any portal created by an earlier Init, so a reused slot does not stack
            // portals. Unity destroys these objects at the end of the frame, not at once.
            foreach (Transform child in portalAnchor) {
                Destroy (child.gameObject);
            }
        }

        if (isReachableShade != null) {
            isReachableShade.gameObject.SetActive(false);
        }

        if (isSelectedShade != null) {
            isSelectedShade.gameObject.SetActive(false);
        }

        switch (tileData.tileType) {
            case FloorTileType.Mob:
                if (tileInfoSprite != null) {
                    // The mob's grade is looked up by mobID. Punk-grade mobs get the plain monster
                    // mark, and every other grade gets the framed one.
                    if (MobOriginalData.dict[tileData.mobID].gradeType == MobGradeType.Punk) {
                        tileInfoSprite.sprite = GameObjectProvider.Instance.GetSprite("bi-mark-monster");
                    } else {
                        tileInfoSprite.sprite = GameObjectProvider.Instance.GetSprite("bi-mark-monsterCardre");
                    }
                }
                break;
            case FloorTileType.Boss:
                if (tileInfoSprite != null) {
                    tileInfoSprite.sprite = GameObjectProvider.Instance.GetSprite("bi-mark-boss");;
                }
                break;
            case FloorTileType.DevilKing:
                if (tileInfoSprite != null) {
                    tileInfoSprite.sprite = GameObjectProvider.Instance.GetSprite("bi-mark-devilKing");;
                }
                break;
            case FloorTileType.Recovery:
                if (tileInfoSprite != null) {
                    tileInfoSprite.sprite = GameObjectProvider.Instance.GetSprite("bi-mark-fountain");;
                }
                break;
            case FloorTileType.Treasure:
                if (tileInfoSprite != null) {
                    tileInfoSprite.sprite = GameObjectProvider.Instance.GetSprite("bi-mark-box");;
                }
                break;
            case FloorTileType.TownPotal:
                if (tileInfoSprite != null) {
                    tileInfoSprite.sprite = GameObjectProvider.Instance.GetSprite("bi-blank");;
                }
                if (portalAnchor != null) {
                    // The portal prefab is chosen by the tower at the player's current position,
                    // not by this tile's data.
                    string portalObjID = DataClass.Instance.userData.GetTowerDataPlayerPos().GetOriginal().portalObjName;
                    GameObjectProvider.Instance.InstancePrefab(portalObjID, null, portalAnchor.gameObject);
                }
                break;
            default:
                if (tileInfoSprite != null) {
                    tileInfoSprite.sprite = GameObjectProvider.Instance.GetSprite("bi-blank");;
                }
                break;
        }
    }

    public void SetReachableShade(bool isReachable) {
        // Nothing changes unless a reachable shade renderer exists, including the gray tint of the
        // tile itself.
        if (isReachableShade != null) {
            GetComponent<SpriteRenderer>().color = isReachable?Color.white:Color.gray;

            if (portalAnchor != null && portalAnchor.childCount > 0) {
                // Passes the reachable state on to the portal model. DontRequireReceiver keeps
                // Unity from reporting an error when the portal has no such handler.
                portalAnchor.GetChild(0).SendMessage("SetReachableShade", isReachable, SendMessageOptions.DontRequireReceiver);
            }

            if (tileInfoSprite != null) {
                tileInfoSprite.color = isReachable?Color.white:Color.gray;
            }
           
            // Empty tiles never get the highlight, whether reachable or not.
            if (tileData.tileType == FloorTileType.Empty || !isReachable) {
                isReachableShade.gameObject.SetActive(false);
            } else {
                isReachableShade.gameObject.SetActive (true);
                // sharedMaterial points every highlighted slot at the same material asset from
                // DataClass, so changing that material's color changes all highlights together.
                isReachableShade.sharedMaterial = DataClass.Instance.reachableTileMat;
            }
        }
    }

    public void SelectSlot() {
        // Hands this slot to the activator's TileSelect. Nothing happens if the activator has no
        // such handler.
        activator.SendMessage ("TileSelect", this, SendMessageOptions.DontRequireReceiver);
    }

    public void TileSelected() {
        if (isReachableShade == null) {
            return;
        }
        // The selection shade stays visible until the next Init hides it.
        isSelectedShade.gameObject.SetActive (true);
        isSelectedShade.material = DataClass.Instance.tileSelectedMat;
    }
}
