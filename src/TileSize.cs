/*
 * Derives the two isometric tile axes from three marker objects and converts positions between
 * world and tile coordinates.
 */
using UnityEngine;

public class TileSize : MonoBehaviour
{
    public GameObject p0;
    public GameObject pw;
    public GameObject ph;

    public static Vector2 width;
    public static Vector2 height;

    public void Awake()
    {
        Update(this);
    }

    public static void Update(TileSize t)
    {
        // Each axis points from its marker back to p0; the fields are static, so the last TileSize
        // to run sets them for all.
        width = -(t.pw.transform.position - t.p0.transform.position);
        height = -(t.ph.transform.position - t.p0.transform.position);
    }

    public static Vector2 getIsoPos(Vector2 pos)
    {
        Vector2 wortho = ortho(height);
        Vector2 hortho = ortho(width);

        // Dotting with a vector perpendicular to the other axis cancels that axis, solving pos =
        // width*x + height*y; e.g. width (1,0.5), height (-1,0.5) and pos (0,1) give (1,1).
        return new Vector2(Vector2.Dot(pos, wortho) / Vector2.Dot(width, wortho), Vector2.Dot(pos, hortho) / Vector2.Dot(height, hortho));
    }

    public static Vector2 getPos(Vector2 pos)
    {
        return width * pos.x + height * pos.y;
    }

    private static Vector2 ortho(Vector2 v)
    {
        return new Vector2(v.y, -v.x);
    }
}
