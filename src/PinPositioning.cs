/*
 * Creates ten pins, tracks which are still standing and racks them into a triangle at the lane's
 * end. Awake instantiates the pins, wraps each in a PinHolder marked active and lays them out;
 * setUpPins repeats the layout later, keeping fallen (inactive) pins below the lane. A pin counts
 * as fallen once its height is at or below height, and deactivateAndCountFallenPins turns that
 * test into the shared isActive flags that the list, count and all-down queries read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PinPositioning : MonoBehaviour
{
	public GameObject pinPrefab;

	public Transform lane;
	
	public float releaseY = 10.0f;

	public float height = 0.1f;
	
	public delegate void OnActionOver();

	public class PinHolder
	{
		public GameObject pin;
		public bool isActive;
	}

	private List<PinHolder> pins = new List<PinHolder>();

	private List<GameObject> bowlingPins = new List<GameObject>();

	void Start()
	{
	}

	void Update()
	{
		
	}
	
	public List<GameObject> ActivePinsList()
	{
		List<GameObject> active = new List<GameObject>();
		
		foreach (PinHolder pin in pins)
		{
			if (pin.isActive)
			{
				active.Add (pin.pin);
			}
		}
		
		return active;
	}

	/// <summary>
	/// Lays out the rack recursively: pins after pinIndex in this row go distance apart along x,
	/// and the first pin of the next row sits half a spacing left and sqrt(0.75) times distance
	/// back in z, an equilateral step. Starting at pin 0 with row 0, the rows become {0}, {1,2},
	/// {3,4,5}, {6..9}, and recursion stops when the next row index reaches 10. Heights are kept;
	/// only x and z change.
	/// </summary>
	private void positionPins(ref List<PinHolder> pins, int pinIndex, int row, float distance)
	{
		if (pinIndex >= pins.Count)
		{
			return;
		}

		Transform start = pins[pinIndex].pin.transform;

		for (int i = 0; i < row; ++i)
		{
			int currentIndex = pinIndex + 1 + i;

			Transform pin = pins[currentIndex].pin.transform;

			Vector3 pos = new Vector3(start.position.x + distance * (i + 1), pin.position.y, start.position.z);

			pin.position = pos;
		}

		int nextLine = pinIndex + row + 1;

		if (nextLine < pins.Count)
		{
			Transform pin = pins[nextLine].pin.transform;

			Vector3 pos = new Vector3(start.position.x - distance * 0.5f, pin.position.y, start.position.z - Mathf.Sqrt(0.75f) * distance);

			pin.position = pos;
		
			positionPins(ref pins, nextLine, row + 1, distance);
		}
	}
	
	public bool isAllPinsDown
	{
		get
		{
			foreach (PinHolder pin in pins)
				if (pin.isActive)
				return false;
			
			return true;
		}
	}
	
	public bool ShouldPinBeActive (GameObject pin)
	{
		return pin.transform.position.y > height;
	}
	
	/// <summary>
	/// Only pins still active are tested, so the result is the number that fell since the last
	/// check, not the total down.
	/// </summary>
	public int deactivateAndCountFallenPins()
	{
		int fallenPins = 0;

        foreach (PinHolder pin in pins)
        {
            if (!pin.isActive)
                continue;

            if (!ShouldPinBeActive(pin.pin))
            {
                pin.isActive = false;
                ++fallenPins;
            }
        }

        return fallenPins;
    }
    
    public void reactivatePins()
    {
        foreach (PinHolder pin in pins)
            pin.isActive = true;
    }
	
	public int numOfPinsDown()
	{
		int numAlive = 0;
		
		foreach (PinHolder pin in pins)
		{
			if (!pin.isActive)
			{
				++numAlive;
			}
		}
		
		return numAlive;
	}

    void Awake()
    {
        Debug.Log("Pin Positioning Awake Start");

        for (int i = 0, count = 10; i < count; i++)
        {
            bowlingPins.Add((GameObject)GameObject.Instantiate(pinPrefab) as GameObject);
        }

        PinHolder holder;

        foreach (GameObject pin in bowlingPins)
        {
            holder = new PinHolder();
            holder.pin = pin;
            holder.isActive = true;
            pins.Add(holder);
        }

        if (pins.Count != 10)
        {
            Debug.Log("There are no 10 pins!");
            return;
        }

        StartCoroutine(doSetUpPins(false));

        Debug.Log("Pin Positioning Awake End");
    }

    public void setUpPins()
    {
        StartCoroutine(doSetUpPins(true));
    }

    /// <summary>
    /// With wait false no yield is reached, so the whole layout runs inside StartCoroutine during
    /// Awake; with wait true it waits a frame and a physics step after making the pins kinematic
    /// before moving them.
    /// </summary>
    private IEnumerator doSetUpPins(bool wait)
    {
        if (wait)
        {
            yield return null;
        }
            

        foreach (PinHolder pin in pins)
        {
            pin.pin.rigidbody.isKinematic = true;
            pin.pin.rigidbody.useGravity = false;
        }

        if (wait)
            yield return new WaitForFixedUpdate();

        foreach (PinHolder pin in pins)
        {
            Vector3 pos = pin.pin.transform.position;

            if (pin.isActive)
            {
                pin.pin.rigidbody.useGravity = true;
                pin.pin.rigidbody.isKinematic = false;

                pos.y = 0.17f;
            }
            else if (!pin.isActive)
            {
                pos.y = -15.0f;
            }

            pin.pin.transform.position = pos;

            pin.pin.transform.eulerAngles = new Vector3(270, 0, 0);
        }

        Transform pinTransform = pins[0].pin.transform;

        Vector3 position = new Vector3(this.lane.position.x, pinTransform.position.y, this.lane.position.z - this.lane.localScale.z * 0.5f + 0.87f);

        pins[0].pin.transform.position = position;

        positionPins(ref pins, 0, 0, 0.3f);
    }
}
