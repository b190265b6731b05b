/*
 * Reads an on-screen stick from how far its RectTransform has moved from its starting position.
 * While a pad is pushed past its threshold, it can claim a shared slot kept per Type. Each frame
 * it holds that slot, it dispatches itself as a message.
 */
using System.Collections.Generic;
using MessageSystem;
using UnityEngine;

public class Pad : MonoBehaviour
{
    public enum Type { Direction, Movement }

    public readonly static Dictionary<Type, Pad> Priorities = new Dictionary<Type, Pad>();

    public Type type;
    public float Treshold;

    public Vector2 Value;

    private RectTransform rect;
    private Vector3 Origin;
    private float size;

	// Use this for initialization
	void Start ()
	{
	    rect = GetComponent<RectTransform>();
	    Origin = rect.anchoredPosition3D;
	    // Average of width and height, used to normalise the offset: a 100 by 60 pad gives 80, so
	    // a 40-unit push yields magnitude 0.5.
	    size = (rect.sizeDelta.x + rect.sizeDelta.y)/2;
	}

    void OnDisable()
    {
        if (Priorities.ContainsKey(type) && Priorities[type] == this)
        {
            Priorities.Remove(type);
        }

    }

    // Update is called once per frame
    void Update ()
	{
	    if (rect != null)
	    {
            var v = (rect.anchoredPosition3D - Origin)/size;
            Value = v;
	        if (v.magnitude > Treshold)
	        {
	            // The first pad of this type past its threshold keeps the slot; other pads of the
	            // type stay silent until it drops back under or is disabled.
	            if (!Priorities.ContainsKey(type) || Priorities[type] == this)
	            {
	                Priorities[type] = this;
                    MessageManager.Dispatch(this);
                }
            }
            else
            {
                if (Priorities.ContainsKey(type) && Priorities[type] == this)
                {
                    Priorities.Remove(type);
                }
            }
        }
	}
}
