/*
 * Drives the local player's character from two on-screen joysticks on each physics step. The left
 * stick moves it at a fixed speed relative to the camera. The right stick turns it smoothly, or
 * the left stick does when the right one is idle. Each FixedUpdate reads the sticks, turns, feeds
 * the animator, converts the stored move vector into local axes and then moves. Remote instances
 * in a room are disabled in Awake.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayerMovement1 : Photon.MonoBehaviour
{
    private ETCJoystick moveJoy;
    private ETCJoystick rotJoy;
    public float speed = 6f; 
    private Vector3 movement;
    private Animator anim;
    private Rigidbody playerRigidbody;
    private Transform cam;
    private Vector3 camForward;
    private Vector3 move;

    private Vector3 moveInput;
    private float forwardAmount;
    private float turnAmount;
    /// <summary>
    /// Rotation that eases toward the target over several steps, seeded from the spawn rotation in
    /// Awake.
    /// </summary>
    private Quaternion smoothRot;
    private float h;
    private float v;
    private Vector3 turnDir;

    private void Awake()
    {
        // In a room only the local player's own instance takes the sticks, camera and minimap.
        if (GetComponent<PhotonView>() && !GetComponent<PhotonView>().isMine)
        {
            enabled = false;
            return;
        }
        anim = GetComponent<Animator>();
        playerRigidbody = GetComponent<Rigidbody>();
        cam = Camera.main.transform;
        smoothRot = transform.rotation;
        moveJoy = GameObject.Find("Movement").GetComponent<ETCJoystick>();
        rotJoy = GameObject.Find("Rotate").GetComponent<ETCJoystick>();
        Camera.main.GetComponent<CameraFollow>().target = this.transform;
        GameObject.Find("MiniMap").GetComponent<bl_MiniMap>().m_Target = this.gameObject;
    }

    void FixedUpdate()
    {
        //进行左摇杆取值
        h = moveJoy.axisX.axisValue;
        v = moveJoy.axisY.axisValue;
        //此俩语句为 Player 围绕摄像机的特定方向 移动，默认值是相对于自己方向来移动
        if (cam != null)
        {
            // Flattens the camera's up vector onto the ground plane and renormalises it, so a
            // tilted camera still gives a unit heading.
            camForward = Vector3.Scale(cam.up, new Vector3(1, 0, 1)).normalized;
            move = v * camForward + h * cam.right;
        }
        else
        {
            move = v * Vector3.forward + h * Vector3.right;
        }
        //此为限制斜向移动的数值
        if (move.magnitude > 1f)
        {
            move.Normalize();
        }
        Turning();
        // Animating reads forwardAmount and turnAmount before ConvertMoveInput refreshes them, so
        // it uses the previous step's moveInput.
        Animating(h, v);
        ConvertMoveInput();
        // Dead zone on each raw axis: below 0.3 the character stays put and moveInput is zeroed,
        // which eases the animator floats toward 0.
        if (Mathf.Abs(h) > 0.3f || Mathf.Abs(v) > 0.3f)
        {
            Move(h, v, move);
            moveInput = move;
        }
        else{
            moveInput = new Vector3 (0f,0f,0f);
        }
        
    }

    void Move(float h, float v, Vector3 move1)
    {
        movement = move1;
        // Renormalising makes speed independent of stick tilt: at speed 6 and a 0.02 s fixed step,
        // each move is 0.12 units.
        movement = movement.normalized * speed * Time.deltaTime;
        playerRigidbody.MovePosition(transform.position + movement);
    }

    void ConvertMoveInput()
    {
        //计算移动
        Vector3 localMove = transform.InverseTransformDirection(moveInput);
        turnAmount = localMove.x;
        forwardAmount = localMove.z;
    }
    void Turning()
    {
        // Any non-zero right-stick value takes precedence over the left stick.
        if (Mathf.Abs(rotJoy.axisX.axisValue) > 0 || Mathf.Abs(rotJoy.axisY.axisValue) > 0)
        {
            turnDir = new Vector3(rotJoy.axisX.axisValue, 0f, rotJoy.axisY.axisValue);
        }
        else
        {
            turnDir = new Vector3(moveJoy.axisX.axisValue, 0f, moveJoy.axisY.axisValue);
        }

        if (turnDir != Vector3.zero)
        {
            // The position cancels out, so relative equals turnDir; stick X and Y map to world X
            // and Z, not camera axes.
            var relative = (transform.position + turnDir) - transform.position;

            relative.y = 0;

            var rot = Quaternion.LookRotation(relative);
            //产生旋转
            // Capped at 1 so the Slerp factor never overshoots the target.
            float turnSpeed = Mathf.Min(8 * Time.deltaTime, 1f);
            smoothRot = Quaternion.Slerp(smoothRot, rot, turnSpeed);

            playerRigidbody.MoveRotation(smoothRot);
        }

         
    }



    void Animating(float h, float v)
    {
        // A damping time of 0.1 s smooths the blend values between steps.
        anim.SetFloat("Vertical", forwardAmount, 0.1f, Time.deltaTime);
        anim.SetFloat("Horizontal", turnAmount, 0.1f, Time.deltaTime);
    }



}
