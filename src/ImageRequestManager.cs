/*
 * Queues sprite loads from Resources and works through them in batches: once more than delay
 * frames have passed, Update loads list count / 8 + 1 requests, so 20 queued gives 3. Load also
 * loads the returned request at once, so it comes back already done.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ImageRequestManager : MonoBehaviour
{
    public static ImageRequestManager instance;
    public int delay = 5;
    private int t;
    private Queue<ImageRequest> list = new Queue<ImageRequest>();
    
    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        t++;
        int many = (list.Count / 8) + 1;
        if(t > delay)
        {
            for(int i=0;i<many && list.Count>0;i++)
            {
                ImageRequest r = list.Dequeue();
                r.sprite = Resources.Load<Sprite>(r.src);
                r.isDone = true;
                t = 0;
            }
        }
    }

    public ImageRequest Load(string src)
    {
        ImageRequest request = new ImageRequest();
        request.src = src;
        request.isDone = false;
        if(list.Count == 0)
        {
            // An empty queue primes t, so the next Update handles this request right away.
            t = delay;
        }
        list.Enqueue(request);
        request.sprite = Resources.Load<Sprite>(request.src);
        request.isDone = true;
        return request;
    }
}
