/*
 * Spawns pooled bubble objects at random points between MinPos and MaxPos under Parent.
 * InitBubbleAmount bubbles appear at Start, then one more each time a random countdown between
 * BubbleMinTime and BubbleMaxTime runs out while MakeBubs is on.
 */
using UnityEngine;
using System;
using Assets.ObjectPool.Scripts;
using Random = UnityEngine.Random;

public class BubbleManager : MonoBehaviour
{
	public Vector3 MinPos, MaxPos;
    public GameObject Parent;
	public GameObject[] Bubbles;
    public float BubbleMinTime;
    public float BubbleMaxTime;
    private float _nextBubble;
    public int InitBubbleAmount;
    public bool MakeBubs;
    
	// Use this for initialization
	void Start () {
		// A pool must exist for each prefab before Spawn is called for it.
		foreach (GameObject Bubble in Bubbles)
			ObjectPool.CreatePool(Bubble);
        
        for (int i = 0; i < InitBubbleAmount; ++i)
        {
            ObjectPool.Spawn(Bubbles[Random.Range(0, Bubbles.Length)], Parent.transform,
                new Vector3(Random.Range(MinPos.x, MaxPos.x), Random.Range(MinPos.y, MaxPos.y), 0));
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if (!MakeBubs)
            return;
	    
        if (_nextBubble <= 0)
        {
            GameObject blob =  ObjectPool.Spawn(Bubbles[Random.Range(0, Bubbles.Length)], Parent.transform,
                new Vector3(Random.Range(MinPos.x, MaxPos.x), Random.Range(MinPos.y, MaxPos.y), 0));
            blob.transform.position = new Vector3(Random.Range(MinPos.x, MaxPos.x), Random.Range(MinPos.y, MaxPos.y));
            // Pooled bubbles are reused, so Reset gives each one a fresh sine motion and a new
            // random animation speed.
            blob.GetComponent<Bubble>().Reset();
            
            _nextBubble = Random.Range(BubbleMinTime, BubbleMaxTime);
        }
        
        else
            _nextBubble -= Time.deltaTime;
    }
}
