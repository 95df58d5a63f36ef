using UnityEngine;
using System.Collections.Generic;

public class TouchController : Singleton<TouchController> 
{
    /// ACTIVE
    public static int MAX_TOUCHES = 2;
    //toggle to disable input from mouse (for testing)
    const bool enableMouse = false;

	///EVENTS
	//touch event delegate
	public TouchEventDelegate touchEvent;
    
    //current iteration of moving frame
    private int currentFrame;

	//begin position
	private Dictionary<int, Vector3> beginTouchPositions = new Dictionary<int, Vector3>();

	//store the position of last few frames of touches
	private Dictionary<int, Vector3[]> previousFrameTouchPositions = new Dictionary<int, Vector3[]>();

    //store active touches
    private HashSet<int> activeTouchIDs = new HashSet<int>();

	//number of frames to keep
	private int framesToKeep = 5;

	//update called every frame
	void Update()
	{
        int touchCount = Input.touchCount;
        for (int i = 0; i < touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);

            int touchFingerId = touch.fingerId;

            if (touch.phase == TouchPhase.Began && activeTouchIDs.Count < MAX_TOUCHES)
            {
                activeTouchIDs.Add(touchFingerId);
            }
            else if (!activeTouchIDs.Contains(touchFingerId))
            {
                continue;
            }

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                activeTouchIDs.Remove(touchFingerId);
            }

            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(touch.position);

            TouchType calculatedTouchType = TouchType.Began;

            //began touch
            if (touch.phase == TouchPhase.Began)
            {
                calculatedTouchType = TouchType.Began;
                //set beginning position
                beginTouchPositions[touchFingerId] = worldPosition;

                //start phase

                if (!previousFrameTouchPositions.ContainsKey(touchFingerId))
                {
                    previousFrameTouchPositions[touchFingerId] = new Vector3[framesToKeep];
                }

                //set all positions to current one
                for (int i2 = 0; i2 < framesToKeep; i2++)
                {
                    previousFrameTouchPositions[touchFingerId][i2] = worldPosition;
                }

            }
            else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                calculatedTouchType = TouchType.Moved;

                if (!previousFrameTouchPositions.ContainsKey(touchFingerId))
                {
                    //initialize if not initialized already
                    previousFrameTouchPositions[touchFingerId] = new Vector3[framesToKeep];
                    for (int i2 = 0; i2 < framesToKeep; i2++)
                    {
                        previousFrameTouchPositions[touchFingerId][i2] = worldPosition;
                    }
                }

                //set cache it
                previousFrameTouchPositions[touchFingerId][currentFrame] = worldPosition;
            }
            else
            {
                calculatedTouchType = TouchType.Ended;
                //set cache it
                if (!previousFrameTouchPositions.ContainsKey(touchFingerId))
                {
                    //initialize if not initialized already
                    previousFrameTouchPositions[touchFingerId] = new Vector3[framesToKeep];
                    for (int i2 = 0; i2 < framesToKeep; i2++)
                    {
                        previousFrameTouchPositions[touchFingerId][i2] = worldPosition;
                    }
                }
                previousFrameTouchPositions[touchFingerId][currentFrame] = worldPosition;
            }

            if (touchEvent != null)
            {
                //call event on every touch system
                touchEvent(touchFingerId, calculatedTouchType, worldPosition);
            }

		}

    }

    void LateUpdate()
    {
        currentFrame = (currentFrame + 1) % (framesToKeep);
    }

	public Vector3 GetTouchBeganPosition(int touchIndex){
		if (beginTouchPositions.ContainsKey (touchIndex)) {
			return beginTouchPositions[touchIndex];
		}
        #if UNITY_EDITOR
        Debug.LogError("No begin touch position for: " + touchIndex);
        #endif
		return Vector3.zero;
	}

	public Vector3 GetLastFramePosition(int touchIndex){
        if (previousFrameTouchPositions.ContainsKey(touchIndex))
        {
            int lastFrame = (currentFrame + framesToKeep - 1) % (framesToKeep);
            return previousFrameTouchPositions[touchIndex][lastFrame];
        }
        #if UNITY_EDITOR
        Debug.LogError("No last frame position for: " + touchIndex);
        #endif
        return Vector3.zero;
	}

	public Vector3 GetTouchVelocity(int touchIndex){
        if (previousFrameTouchPositions.ContainsKey(touchIndex))
        {
            int nextFrame = (currentFrame + 1) % (framesToKeep);
            Vector3 diff = previousFrameTouchPositions[touchIndex][currentFrame] - previousFrameTouchPositions[touchIndex][nextFrame];

            Vector3 velocity = diff / ((Time.deltaTime * framesToKeep));
            return velocity;
        }
        #if UNITY_EDITOR
        Debug.LogError("No velocity for: " + touchIndex);
        #endif
        return Vector3.zero;
	}

	#region Proxy Defaults
	//add a touch to begin proxy positions
	public void SetProxyTouch(int touchIndex, TouchType touchType, Vector3 worldPosition){
		if (touchType == TouchType.Began || touchType == TouchType.Moved) {
			if(!beginTouchPositions.ContainsKey(touchIndex)){
				beginTouchPositions[touchIndex] = worldPosition;
			}


			if (!previousFrameTouchPositions.ContainsKey (touchIndex)) {
				//initialize if not initialized already
				previousFrameTouchPositions [touchIndex] = new Vector3[framesToKeep];
				for(int i = 0; i < framesToKeep; i++){
					previousFrameTouchPositions[touchIndex][i] = worldPosition;
				}
			}

			//set cache it
			previousFrameTouchPositions [touchIndex] [currentFrame] = worldPosition;
		} else {
			//remove from our stores
			beginTouchPositions.Remove(touchIndex);
			previousFrameTouchPositions.Remove(touchIndex);
		}
	}
	#endregion
}
