/*
 * Turns raw touch input into static events that other scripts subscribe to. Each frame Update
 * checks the game state. While running or waiting for a touch it runs the gameplay path, which
 * tracks up to two fingers by id and raises single-touch, two-finger midpoint and pinch events.
 * Otherwise it runs the menu path, which reports frame-to-frame swipe deltas, then a tap or a
 * swipe end on release. Both paths share the position fields, with Vector2.zero meaning no
 * position is held, and the editor methods map the same events onto mouse buttons and the scroll
 * wheel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class TouchController : MonoBehaviour
{
    public delegate void PinchAction(float amount);
    public static event PinchAction OnPinch;

    public delegate void TouchPositionAction(Vector3 position);
    public static event TouchPositionAction OnSingleTouchBegan;
    public static event TouchPositionAction OnSingleTouchMoved;
    public static event TouchPositionAction OnSingleTouchEnded;

    public static event TouchPositionAction OnDualTouchBegan;
    public static event TouchPositionAction OnDualTouchMoved;
    public static event TouchPositionAction OnDualTouchEnded;

    public delegate void SwipeAction(Vector2 swipeDistance);
    public static event SwipeAction OnMenuSwipe;
    public static event SwipeAction OnMenuTap;
    public static event SwipeAction OnMenuSwipeEnd;

    /// <summary>
    /// Finger distance from the previous two-finger frame; 0 means no baseline yet, so the first
    /// frame of a pinch only records it.
    /// </summary>
    private float oldPinchDistance;
    /// <summary>
    /// One flag for all fingers, set by the latest Began touch; while true, Moved touches are
    /// ignored.
    /// </summary>
    private bool touchStartedOnUI;

    /// <summary>
    /// Finger ids held in the two tracking slots; -1 marks a slot as free.
    /// </summary>
    private int firstID = -1;
    private int secondID = -1;

    /// <summary>
    /// origPos is where a menu gesture began; firstPos and secondPos are the latest positions of
    /// the tracked fingers, with firstPos also serving as the last menu swipe point.
    /// </summary>
    Vector2 origPos = Vector2.zero;
    Vector2 firstPos = Vector2.zero;
    Vector2 secondPos = Vector2.zero;

    private void Update()
    {
        if (GameStateController.instance.GameState == GameStateController.GameStateStatus.RUNNING 
        || GameStateController.instance.GameState == GameStateController.GameStateStatus.WAITINGTOUCH)
        {
            CheckTouch();
        }
        else
        {
            CheckMenuTouch();
        }         
    }

    private void CheckMenuTouch()
    {
        // Only a lone finger drives the menu; with two or more fingers no menu event is raised.
        if (Input.touchCount == 1)
        {
            foreach(Touch touch in Input.touches)
            {
                if(touch.phase == TouchPhase.Began)
                {
                    firstPos = touch.position;
                    origPos = firstPos;
                } 

                else if(touch.phase == TouchPhase.Moved)
                {
                    if (OnMenuSwipe != null)
                    {
                        var currentPos = touch.position;

                        var diff = currentPos - firstPos;

                        OnMenuSwipe.Invoke(diff);

                        // Moving the reference point makes each OnMenuSwipe delta cover one frame
                        // only; this happens only while a listener is subscribed.
                        firstPos = touch.position;
                    }
                }

                else if(touch.phase == TouchPhase.Ended)
                {
                    var currentPos = touch.position;

                    var totalDiff = currentPos - origPos;

                    // Under 15 pixels of total travel counts as a tap, which reports the vector
                    // from the touch to the screen centre. Example: on a 1080 by 1920 screen, a
                    // release at (300, 1000) gives (540 - 300, 960 - 1000) = (240, -40); the
                    // screen halves use integer division.
                    if (totalDiff.magnitude < 15)
                    {
                        if (OnMenuTap != null)
                        {
                            OnMenuTap.Invoke(new Vector2(Screen.width / 2, Screen.height / 2) - currentPos);
                        }
                        
                    } else
                    {
                        if (OnMenuSwipeEnd != null)
                        {
                            OnMenuSwipeEnd.Invoke(totalDiff);
                        }
                    }

                    firstPos = Vector2.zero;
                    origPos = Vector2.zero;
                }
            }
        }
    }

    private void CheckMenuTouchEditor()
    {
        if (Input.GetMouseButtonDown(0))
        {
            firstPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            origPos = firstPos;
        }

        // Unlike the touch path, a delta is sent every frame the button is held, even with no
        // movement, when it is zero.
        if (Input.GetMouseButton(0) && OnMenuSwipe != null)
        {
            var currentPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            var diff = currentPos - firstPos;

            OnMenuSwipe.Invoke(diff);

            firstPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButtonUp(0))
        {
            var currentPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            var totalDiff = currentPos - origPos;

            if (totalDiff.magnitude < 15)
            {
                if (OnMenuTap != null)
                {
                    OnMenuTap.Invoke(new Vector2(Screen.width / 2, Screen.height / 2) - currentPos);
                }
            } else
            {
                if (OnMenuSwipeEnd != null)
                {
                    OnMenuSwipeEnd.Invoke(totalDiff);
                }
            }

            firstPos = Vector2.zero;
            origPos = Vector2.zero;
        }
        
    }

    void CheckTouch()
    {
        // With three or more fingers the loop is skipped entirely, and the pinch block below needs
        // exactly two, so nothing is raised.
        if (Input.touchCount < 3)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    // The UI check raycasts at this touch's position.
                    if (!IsPointerOverUIObject(touch.position))
                    {
                        touchStartedOnUI = false;

                        // The first free slot takes the new finger; a Began while both slots are
                        // held takes no slot.
                        if (firstID == -1)
                        {
                            firstID = touch.fingerId;
                            firstPos = touch.position;

                            if (OnSingleTouchBegan != null)
                            {
                                OnSingleTouchBegan.Invoke(new Vector3(touch.position.x, touch.position.y, 0));
                            }

                        }
                        else if (secondID == -1)
                        {
                            secondID = touch.fingerId;
                            secondPos = touch.position;

                            // Zero is the unset marker, so the dual-touch start is raised only
                            // when both fingers hold positions; its position is their midpoint,
                            // e.g. (100, 200) and (300, 400) give (200, 300, 0).
                            if (firstPos != Vector2.zero && secondPos != Vector2.zero)
                            {
                                if (OnDualTouchBegan != null)
                                {
                                    Vector3 pos = new Vector3((firstPos.x + secondPos.x) / 2, (firstPos.y + secondPos.y) / 2, 0);

                                    OnDualTouchBegan.Invoke(pos);
                                }

                            }
                        }
                    }
                    else
                    {
                        // A touch over UI takes no slot and raises nothing.
                        touchStartedOnUI = true;
                    }

                }

                else if (touch.phase == TouchPhase.Moved && !touchStartedOnUI)
                {
                    // With one finger the tracked finger raises its own position; with two, Moved
                    // only stores positions and the pinch block raises the events.
                    if (Input.touchCount < 2)
                    {
                        if (touch.fingerId == firstID)
                        {
                            if (OnSingleTouchMoved != null)
                            {
                                OnSingleTouchMoved.Invoke(new Vector3(touch.position.x, touch.position.y, 0));
                            }
                        }
                    }

                    else if (Input.touchCount == 2)
                    {
                        if (touch.fingerId == firstID)
                        {
                            firstPos = touch.position;
                        }
                        else if (touch.fingerId == secondID)
                        {
                            secondPos = touch.position;
                        }

                    }
                }

                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    // Ending either tracked finger clears all tracking and the pinch baseline, so
                    // lifting one of two fingers does not carry on as a single touch; a finger that
                    // is not tracked (one that began on UI) changes nothing.
                    if (touch.fingerId != firstID && touch.fingerId != secondID) continue;
                    if (touch.fingerId == firstID)
                    {
                        if (OnSingleTouchEnded != null)
                        {
                            OnSingleTouchEnded.Invoke(new Vector3(touch.position.x, touch.position.y, 0));
                        }
                    }

                    if (touch.fingerId == secondID)
                    {
                        // The dual-touch end is raised only when the second finger lifts, at the
                        // midpoint of the last stored positions.
                        if (firstPos != Vector2.zero && secondPos != Vector2.zero)
                        {

                            if (OnDualTouchEnded != null)
                            {
                                Vector3 pos = new Vector3((firstPos.x + secondPos.x) / 2, (firstPos.y + secondPos.y) / 2, 0);

                                OnDualTouchEnded.Invoke(pos);
                            }

                        }
                    }

                    secondID = -1;
                    secondPos = Vector2.zero;

                    firstID = -1;
                    firstPos = Vector2.zero;


                    // Dropping the baseline keeps the next pinch from comparing against a distance
                    // from an earlier gesture.
                    oldPinchDistance = 0f;
                }
            }
        }

        // An Ended touch still counts in touchCount during its frame, but the positions cleared
        // above keep this block from running then.
        if (Input.touchCount == 2)
        {
            if (firstPos != Vector2.zero && secondPos != Vector2.zero)
            {
                var pinchAmount = 0f;

                float currentPinchDistance = Mathf.Sqrt((firstPos.x - secondPos.x) * (firstPos.x - secondPos.x) + (firstPos.y - secondPos.y) * (firstPos.y - secondPos.y));
                if (oldPinchDistance != 0)
                {
                    // Scales the per-frame change in finger distance: 300 then 320 pixels gives
                    // (320 - 300) * 0.01 = 0.2, positive when the fingers spread apart.
                    pinchAmount = (currentPinchDistance - oldPinchDistance) * 0.01f;
                }
                oldPinchDistance = currentPinchDistance;

                // Changes of 0.05 or less, that is 5 pixels or less per frame at this scale, are
                // not raised; the baseline still moves, so slow pinches never add up.
                if (Mathf.Abs(pinchAmount) > 0.05f)

                {
                    if(OnPinch != null)
                    {
                        OnPinch.Invoke(pinchAmount);
                    }
                }

                if (firstPos != Vector2.zero && secondPos != Vector2.zero)
                {

                    // Raised every frame two tracked fingers are down, even if they have not
                    // moved.
                    if (OnDualTouchMoved != null)
                    {
                        Vector3 pos = new Vector3((firstPos.x + secondPos.x) / 2, (firstPos.y + secondPos.y) / 2, 0);

                        OnDualTouchMoved.Invoke(pos);
                    }

                }
            }
        }
    }

    void CheckTouchEditor()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!IsPointerOverUIObject(Input.mousePosition))
            {
                touchStartedOnUI = false;
                if (OnSingleTouchBegan != null)
                {
                    OnSingleTouchBegan.Invoke(Input.mousePosition);
                }
            }
            else
            {
                touchStartedOnUI = true;
            }
        }

        if (Input.GetMouseButton(0) && !touchStartedOnUI)
        {
            if (OnSingleTouchMoved != null)
            {
                OnSingleTouchMoved.Invoke(Input.mousePosition);
            }            
        }

        // The release is raised even when the press began over UI, since only the move check reads
        // touchStartedOnUI.
        if (Input.GetMouseButtonUp(0))
        {
            if (OnSingleTouchEnded != null)
            {
                OnSingleTouchEnded.Invoke(Input.mousePosition);
            }
        }

        float scroll = Input.GetAxis("Mouse ScrollWheel");

        if (scroll != 0)
        {
            if (OnPinch != null)
            {
                OnPinch.Invoke(scroll * 5);
            }
            
        }

        if (Input.GetMouseButtonDown(1))
        {
            if (OnDualTouchBegan != null)
            {
                OnDualTouchBegan.Invoke(Input.mousePosition);
            }
        }

        if (Input.GetMouseButton(1))
        {
            if (OnDualTouchMoved != null)
            {
                OnDualTouchMoved.Invoke(Input.mousePosition);
            }
        }

        if (Input.GetMouseButtonUp(1))
        {
            if (OnDualTouchEnded != null)
            {
                OnDualTouchEnded.Invoke(Input.mousePosition);
            }
        }
    }

    /// <summary>
    /// True when anything the current EventSystem raycasters hit lies under the position, including
    /// UI elements that do not respond to clicks.
    /// </summary>
    private bool IsPointerOverUIObject(Vector2 position)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = position;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}
