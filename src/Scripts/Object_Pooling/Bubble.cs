using UnityEngine;
using Assets.ObjectPool.Scripts;
using Assets.PrototypingKit;

public class Bubble : MonoBehaviour
{
    public float MinSpeed, MaxSpeed;
    
	// Use this for initialization
	void Start ()
	{
	    Reset();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Called from Start and again by BubbleManager after each spawn, because a reused pooled
    /// object does not run Start again.
    /// </summary>
    public void Reset()
    {
        // reset the blob properties
        GetComponent<SinWaveMove>().Reset();
        this.GetComponent<Animator>().SetFloat("Speed", Random.Range(MinSpeed, MaxSpeed));
    }
    
    public void Recycle()
    {
        ObjectPool.Recycle(this.gameObject);
    }
}
