/*
 * Describes a grid of lines by cols tiles on two skewed axes: from origin's position, each row
 * adds TileSize.height to a point and each column adds TileSize.width. The point-to-tile methods
 * invert this mapping with a 2x2 determinant. Child layers are found on first use and cached for
 * loaded and setMask.
 */
using UnityEngine;


public class TileMap: MonoBehaviour
{
    public int lines, cols;
    public float height;

    public GameObject origin;
    public bool mask;
    
    public void pointToTile(Vector2 p, out int i, out int j)
    {
        Vector2 o = p - (Vector2)origin.transform.position;
        // tileProd is the determinant of the width and height vectors, so the two vectors must not
        // be parallel.
        float tileProd = TileSize.width.x * TileSize.height.y - TileSize.width.y * TileSize.height.x;

        // Solving o = i*height + j*width by Cramer's rule; flooring picks the tile that contains
        // the point. With width (1,0.5), height (-1,0.5), det = 1; offset (0,1) gives j = (0 -
        // 1*(-1))/1 = 1 and i = (0 - 1*1)/-1 = 1, and indeed height + width = (0,1).
        j = Mathf.FloorToInt((o.x * TileSize.height.y - o.y * TileSize.height.x) / tileProd);
        i = Mathf.FloorToInt((o.x * TileSize.width.y - o.y * TileSize.width.x) / -tileProd);        
    }

    public void pointToTileRound(Vector2 p, out int i, out int j)
    {
        Vector2 o = p - (Vector2)origin.transform.position;
        float tileProd = TileSize.width.x * TileSize.height.y - TileSize.width.y * TileSize.height.x;

        // Rounding instead of flooring gives the nearest tile corner rather than the tile
        // containing the point.
        j = Mathf.RoundToInt((o.x * TileSize.height.y - o.y * TileSize.height.x) / tileProd);
        i = Mathf.RoundToInt((o.x * TileSize.width.y - o.y * TileSize.width.x) / -tileProd);
    }

    public Vector2 tileToPoint(int i, int j)
    {
        return (Vector2)origin.transform.position + TileSize.height * i + TileSize.width * j;
    }

    public Vector2 tileToOffset(int i, int j)
    {
        return TileSize.height * i + TileSize.width * j;
    }

    public bool validTile(int i, int j)
    {
        return i >= 0 && i < lines && j >= 0 && j < cols; 
    }

    public Bounds getBounds()
    {
        // Spans the four grid corners, using lines and cols as end indices, then raises the top
        // edge by height.
        Bounds b = new Bounds(tileToPoint(0, 0), Vector3.zero);
        b.Encapsulate(tileToPoint(lines, 0));
        b.Encapsulate(tileToPoint(0, cols));
        b.Encapsulate(tileToPoint(lines, cols));

        b.Encapsulate(new Vector3(b.center.x, b.max.y + height, 0));
        return b;
    }

    MapLayer[] layers;

    public bool loaded()
    {
        // The child layer list is read once and reused, so layers added later are not included.
        if (layers == null) layers = GetComponentsInChildren<MapLayer>();

        for (int i = 0; i < layers.Length; i++)
            if (!layers[i].loaded()) return false;
        return true;
    }

    public void setMask(bool mask)
    {
        this.mask = mask;

        if (layers == null) layers = GetComponentsInChildren<MapLayer>();
        foreach (var layer in layers)
            layer.setMask(mask);
    }
}
