/*
 * A rank band of an item: from rank on, owning limit items moves the item's rank gate up to the
 * next band.
 */
using System;

[Serializable]
public class RankLimit
{
    public int rank;
    public int limit;
}
