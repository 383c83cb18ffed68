using UnityEngine;

/// <summary>
/// Turns a plane's preview model about its vertical axis: a one-finger drag turns it with the
/// finger, otherwise it turns slowly on its own.
/// </summary>
public class PlaneRotate : MonoBehaviour
{
    public float rotate_speed = 20f;
    public float drag_speed = 0.5f;

    private Transform model;

    /// <summary>
    /// Takes the model to turn; a model loaded later replaces the previous one.
    /// </summary>
    public void setModelling(Transform model)
    {
        this.model = model;
    }

    void Update()
    {
        if (model == null)
        {
            return;
        }

        if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            model.Rotate(0f, -Input.GetTouch(0).deltaPosition.x * drag_speed, 0f, Space.World);
        }
        else
        {
            model.Rotate(0f, rotate_speed * Time.deltaTime, 0f, Space.World);
        }
    }
}
