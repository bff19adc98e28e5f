/*
 * Spawns one MonsterJump at a time, after a random delay. Each cycle scans every tile of the
 * objects layer and keeps those that have a spawnable prefab, match the current mode, fit the
 * layer and are inside the camera view. It then places one at random and alternates mode.
 * getActual chooses the prefab and monster name for a tile, and subclasses override it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterJumpGenerator : MonoBehaviour {

    public TileMapLayer objects;
    public float minDelay;
    public float maxDelay;

    protected float time;
    protected float delay;
    /// <summary>
    /// Matched against getActual's special flag, so cycles take turns between special and ordinary
    /// tiles.
    /// </summary>
    protected bool mode;
    private List<Vector2Int> validPos = new List<Vector2Int>();

    private void Start() {
        // The first spawn can come sooner than minDelay.
        delay = Random.Range(0, maxDelay);
    }

    /// <summary>
    /// Lend monsters use their own prefab on any ground type. Ground monsters need ground tiles,
    /// and water monsters need water tiles and count as special. Any other pairing, or an empty
    /// selection, gives null.
    /// </summary>
    public virtual TileObject getActual(int i, int j, out bool special, out string name) {
        special = false;
        name = MonsterMap.selectMonster(i, j);
        MonsterValues v = MonsterAttrs.instance.get(name);
        if (v == null) {
            return null;
        }
        MonsterTile tile = Maps.instance.getMap().getGround(i, j);
        if (v.isLend()) {
            return MonsterAttrs.instance.lendMonsterTile;
        }
        if(v.tile == MonsterTile.Ground && tile == MonsterTile.Ground) {
            return MonsterAttrs.instance.groundMonsterTile;
        } else if (v.tile == MonsterTile.Water && tile == MonsterTile.Water) {
            special = true;
            return MonsterAttrs.instance.waterMonsterTile;
        }
        return null;
    }

    private void Update() {
        bool special = false;
        time += Time.deltaTime;
        if(time > delay) {
            validPos.Clear();
            for (int i = 0; i < objects.tileMap.lines; i++) {
                for (int j = 0; j < objects.tileMap.cols; j++) {
                    string name = string.Empty;
                    TileObject to = null;
                    to = getActual(i, j, out special, out name);
                    if (to != null && mode == special && objects.validObject(to, i, j)) {
                        if (MainCamera.insideCamera(objects.tileMap.tileToPoint(i, j))) {
                            validPos.Add(new Vector2Int(i, j));
                        }
                    }
                }
            }
            int p = Random.Range(0, validPos.Count);
            if (validPos.Count > 0) {
                string name = string.Empty;
                TileObject to = null;
                // getActual is called again for the chosen tile, so the monster it rolls can
                // differ from the one found during the scan.
                to = getActual(validPos[p].x, validPos[p].y, out special, out name);
                if (to != null) {
                    TileObject obj = Instantiate(to.gameObject).GetComponent<TileObject>();
                    objects.placeObject(obj, validPos[p].x, validPos[p].y);
                    MonsterJump mj = obj.GetComponent<MonsterJump>();
                    mj.monsterName = name;
                }
            }
            if (mode) {
                mode = !mode;
            } else {
                if (!mode) {
                    mode = !mode;
                }
            }
            time = 0;
            // Later delays lie between minDelay and maxDelay.
            delay = Random.Range(minDelay, maxDelay);
        }
    }

}
