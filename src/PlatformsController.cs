/*
 * Turns horizontal drags during play into rotation around the local Z axis, either of
 * HurdletoRotate alone or of all its siblings when rotateall is set. Positions are fractions of
 * the screen width, and the baseline moves every frame, so each frame rotates only by the new
 * movement.
 */
using UnityEngine;

public class PlatformsController : MonoBehaviour
{
    public GameObject HurdletoRotate;
    public GameObject FinishLine;
    private float _lastMouseXPos;
    private float _currentMouseXPos;
    private float _diff;

    // Start is called before the first frame update
    void Start()
    {
    }

    void LateUpdate()
    {
        if (GameController.instance.GameInPlay)
        {
            if (Input.GetMouseButtonDown(0))
                _lastMouseXPos = Input.mousePosition.x / Screen.width;

            if (Input.GetMouseButton(0))
            {
                _currentMouseXPos = Input.mousePosition.x / Screen.width;
                // Dragging from 0.50 to 0.45 of the screen gives a diff of 0.05, which with
                // RotateSpeed 200 turns 10 degrees this frame. Dragging right turns the other way.
                _diff = _lastMouseXPos - _currentMouseXPos;

                if (GameController.instance.rotateall)
                {
                    if (HurdletoRotate != null)
                    {
                        foreach (Transform hurdle in HurdletoRotate.transform.parent)
                        {
                            hurdle.Rotate(0, 0, _diff * GameController.instance.RotateSpeed);
                        }
                    }
                }
                else
                {
                    if (HurdletoRotate != null)
                        HurdletoRotate.transform.Rotate(0, 0, _diff * GameController.instance.RotateSpeed);
                }
                _lastMouseXPos = _currentMouseXPos;
            }
        }
        else
        {
            // Outside play a press still sets the baseline, so a drag held into play starts from
            // its press point.
            if (Input.GetMouseButtonDown(0))
                _lastMouseXPos = Input.mousePosition.x / Screen.width;
        }

        // The flag is set every frame while the target has RotationDetection, whether or not a
        // drag is under way.
        if (HurdletoRotate != null)
            if (HurdletoRotate.GetComponent<RotationDetection>() != null)
                HurdletoRotate.GetComponent<RotationDetection>().rotating = true;
    }

    public void GetBack8()
    {
    }
}
