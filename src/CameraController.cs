using UnityEngine;

/// <summary>
/// Keeps the camera following the player vertically only; X and Z never change.
/// </summary>
public class CameraController : MonoBehaviour
{
    public GameObject Player;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.instance.Player != null)
        {
            // Moves a fixed share of the gap every frame, so CameraLerpStrenght between 0 and 1
            // sets how soon it catches up; 1 snaps straight to the target.
            transform.position = Vector3.Lerp(
                transform.position, 
                new Vector3(transform.position.x, GameController.instance.Player.transform.position.y +
                                                  GameController.instance.CameraYOffset, transform.position.z),
                GameController.instance.CameraLerpStrenght);
        }
    }

    public void SetCameraToStartingPosition()
    {
    }
}
