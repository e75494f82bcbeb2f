/*
 * Eases its own transform position and the attached camera's orthographic size toward targets with
 * SmoothStep, each run independent and calling its callback once the target is reached. Move and
 * Resize only store start, end, speed and callback; Update advances a timer that stops where time
 * times the slowest speed is 1, so the last value is exact and the equality check ends the run. A
 * move lasts 1 / min(xSpeed, ySpeed) seconds, for example 0.5 s at speeds 2 and 3.
 */
using UnityEngine;

public class SmoothMoveTo : MonoBehaviour
{
    Vector3 movementStartPos = Vector3.zero;
    Vector3 movementEndPos = Vector3.zero;

    public delegate void OnEndMovement();
    public delegate void OnEndResize();

    OnEndMovement OnEndCallback;
    OnEndResize OnEndResizeCallback;

    bool isMoving = false;
    float movementTime;
    float x_speed;
    float y_speed;

    float resizeStart;
    float resizeEnd;
    float resizeTime;
    float resizeSpeed;
    bool isResizing;

    Camera cam;

    void Update()
    {
        if(isMoving)
        {
            // The slower axis reaches exactly 1 at this limit, and SmoothStep clamps the faster
            // axis at its end value.
            if(movementTime * Mathf.Min(x_speed, y_speed) < 1)
            {
                movementTime += Time.deltaTime;
            }
            else
            {
                movementTime = 1 / Mathf.Min(x_speed, y_speed);
            }

            transform.position = new Vector3(Mathf.SmoothStep(movementStartPos.x, movementEndPos.x, movementTime * x_speed),
                Mathf.SmoothStep(movementStartPos.y, movementEndPos.y, movementTime * y_speed),
                Mathf.SmoothStep(movementStartPos.z, movementEndPos.z, movementTime * x_speed));

            if(transform.position == movementEndPos)
            {
                movementTime = 0;
                isMoving = false;

                OnEndCallback();
            }
        }

        if(isResizing)
        {
            if(resizeTime * resizeSpeed < 1)
            {
                resizeTime += Time.deltaTime;
            }
            else
            {
                resizeTime = 1 / resizeSpeed;
            }

            cam.orthographicSize = Mathf.SmoothStep(resizeStart, resizeEnd, resizeTime * resizeSpeed);

            if(cam.orthographicSize == resizeEnd)
            {
                resizeTime = 0;
                isResizing = false;

                OnEndResizeCallback();
            }
        }
    }

    public void Move(Vector3 start, Vector3 end, OnEndMovement callback, float xSpeed = 1f, float ySpeed = 1f)
    {
        OnEndCallback = callback;
        
        movementTime = 0;

        movementStartPos = start;
        movementEndPos = end;

        x_speed = xSpeed;
        y_speed = ySpeed;

        isMoving = true;
    }

    /// <summary>
    /// Empty callback for runs that need no follow-up.
    /// </summary>
    public void doNothing()
    {

    }

    public void Resize(float finalSize, float resSpeed, OnEndResize callback)
    {
        OnEndResizeCallback = callback;

        // The camera is fetched on every Resize, so this component must sit on an object with a
        // Camera.
        cam = gameObject.GetComponent<Camera>();

        isResizing = true;

        resizeStart = cam.orthographicSize;
        resizeEnd = finalSize;

        resizeTime = 0;

        resizeSpeed = resSpeed;
    }
}
