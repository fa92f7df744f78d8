/*
 * Moves the local player with a CharacterController from Mobile input, switches between crouch,
 * walk and run speeds, and drives the third-person and head-bob animators. In a network session
 * only the owner's copy runs, and each frame it mirrors its animator values to other clients
 * through the SyncAnimation RPC. Coroutines animate crouching and standing: they ramp
 * Speed.CrouchState between 0 and 1 and move the camera toward CrouchPoint or StandPoint. Only
 * then do they set State, so State stays None while a transition runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Controller : MonoBehaviour {

	public CharacterController CC;
	private Vector3 moveDirection = Vector3.zero;
	public ControllerSpeed Speed;
	public ControllerSpeedState State;
	public Mobile mobile;
	public Animator ThirdAnimator;
	public ControllerWalkState CrouchingState;
	public Transform MainCamera;
	public Transform CrouchPoint;
	public Transform StandPoint;
	public PhotonView View;
	public Animator Bob;
	public float gravity = 9.81f;
	private WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
	private bool inNetwork;

	void Start()
	{
		inNetwork = Virtual.inNetwork;
		// Remote copies are driven by SyncAnimation calls, so their Update must not read local
		// input.
		if(inNetwork && !View.isMine)
		{
			this.enabled = false;
		}
	}

	void Update () {
		if(mobile.GetKeyDown(KeyCode.C))
		{
			if(State == ControllerSpeedState.Crouch)
			{
				// Setting None first means further C presses do nothing until the coroutine
				// finishes and sets the new state.
				State = ControllerSpeedState.None;
				ToStand();
			}
			else if(State == ControllerSpeedState.Stand)
			{
				State = ControllerSpeedState.None;
				ToCrouch();
			}
		}
		if(State == ControllerSpeedState.Stand)
		{
			Speed.curSpeed = Speed.WalkSpeed;
		}
		else
		{
			// This branch also runs while State is None, so a transition moves at crouch speed.
			Speed.curSpeed = Speed.CrouchSpeed;
		}
		ThirdAnimator.SetFloat("Direction",mobile.Move.x);
		// Keeps last frame's vertical velocity while airborne and restarts it from 0 on the
		// ground.
		float fall = CC.isGrounded ? 0 : moveDirection.y;
		moveDirection = new Vector3(mobile.Move.x,0,0);
		if(mobile.GetKey(KeyCode.LeftShift))
		{
			// Running always moves forward at full input, whatever Move.y is, and the animators
			// get a fixed speed of 2.
			moveDirection.z = 1;
			ThirdAnimator.SetFloat("PlayerSpeed", 2);
			Bob.SetFloat("Speed", 2);
            if (inNetwork)
            {
                View.RPC("SyncAnimation", PhotonTargets.Others, Speed.CrouchState, mobile.Move.x, 2f, false);
            }
            Speed.curSpeed = Speed.RunSpeed;
		}
		else
		{
			moveDirection.z = mobile.Move.y;
			ThirdAnimator.SetFloat("PlayerSpeed", mobile.Move.y);
			Bob.SetFloat("Speed", mobile.Move.y);
            if (inNetwork)
            {
                View.RPC("SyncAnimation", PhotonTargets.Others, Speed.CrouchState, mobile.Move.x, mobile.Move.y, false);
            }
        }
		moveDirection = transform.TransformDirection(moveDirection);
		moveDirection *= Speed.curSpeed;
		// Vertical speed is put back after the multiply, so curSpeed scales only horizontal
		// movement.
		moveDirection.y = fall;
		if(mobile.GetKeyDown(KeyCode.Space) && CC.isGrounded)
		{
            ThirdAnimator.SetTrigger("Jump");
            if (inNetwork)
            {
                View.RPC("SyncAnimation", PhotonTargets.Others, Speed.CrouchState, mobile.Move.x, mobile.Move.y, true);
            }
            moveDirection.y = Speed.JumpSpeed;
		}
        // Velocity is in units per second, so gravity is applied per second and Move scales by
        // Time.deltaTime. When grounded at deltaTime 0.02, y = -9.81 × 0.02 = -0.1962, and the
        // controller moves down about 0.0039 units, which keeps it pressed to the ground.
        moveDirection.y -= gravity * Time.deltaTime;
		CC.Move(moveDirection * Time.deltaTime);
    }
	void ToCrouch()
	{
		CrouchingState = ControllerWalkState.ToCrouch;
		StartCoroutine(toCrouch());
	}
	void ToStand()
	{
		CrouchingState = ControllerWalkState.ToWalk;
		StartCoroutine(toStand());
	}
	IEnumerator toCrouch()
	{
		// At 15 per second, CrouchState rises about 0.25 per frame at 60 frames per second, so
		// crouching takes about four frames. The camera lerp uses the same factor but may stop
		// short of CrouchPoint.
		while(Speed.CrouchState < 1f)
		{
			Speed.CrouchState += Time.deltaTime * 15f;
			MainCamera.localPosition = Vector3.Lerp(MainCamera.localPosition, CrouchPoint.localPosition, Time.deltaTime*15f);
			ThirdAnimator.SetFloat("Crouch", Speed.CrouchState);
            if (inNetwork)
            {
                View.RPC("SyncAnimation", PhotonTargets.Others, Speed.CrouchState, mobile.Move.x, mobile.Move.y, false);
            }
            yield return endOfFrame;
		}
		// The last step can overshoot 1, so the value is clamped and the final 1 is sent to the
		// animator and to other clients.
		if(Speed.CrouchState > 1f)
		{
			Speed.CrouchState = 1f;
			ThirdAnimator.SetFloat("Crouch", Speed.CrouchState);
            if (inNetwork)
            {
                View.RPC("SyncAnimation", PhotonTargets.Others, Speed.CrouchState, mobile.Move.x, mobile.Move.y, false);
            }
        }
        CrouchingState = ControllerWalkState.None;
        State = ControllerSpeedState.Crouch;
	}
	IEnumerator toStand()
	{
		while(Speed.CrouchState > 0f)
		{
			Speed.CrouchState -= Time.deltaTime * 15f;
			MainCamera.localPosition = Vector3.Lerp(MainCamera.localPosition,StandPoint.localPosition, Time.deltaTime*15f);
			ThirdAnimator.SetFloat("Crouch",Speed.CrouchState);
            if (inNetwork)
            {
                View.RPC("SyncAnimation", PhotonTargets.Others, Speed.CrouchState, mobile.Move.x, mobile.Move.y, false);
            }
            yield return endOfFrame;
		}
		// Mirrors the crouch clamp, pulling an overshoot below 0 back to exactly 0.
		if(Speed.CrouchState < 0f)
		{
			Speed.CrouchState = 0f;
			ThirdAnimator.SetFloat("Crouch", Speed.CrouchState);
            if (inNetwork)
            {
                View.RPC("SyncAnimation", PhotonTargets.Others, Speed.CrouchState, mobile.Move.x, mobile.Move.y, false);
            }
        }
        CrouchingState = ControllerWalkState.None;
        State = ControllerSpeedState.Stand;
	}
    [PunRPC]
    void SyncAnimation(float Crouch,float x,float y,bool jump)
    {
        ThirdAnimator.SetFloat("Crouch", Crouch);
        ThirdAnimator.SetFloat("PlayerSpeed", y);
        ThirdAnimator.SetFloat("Direction", x);
        if(jump)
        {
            ThirdAnimator.SetTrigger("Jump");
        }
    }
}

[System.Serializable]
public class ControllerSpeed
{
    public float CrouchSpeed;
    public float WalkSpeed;
    public float RunSpeed;
    public float JumpSpeed;
    public float curSpeed;
    /// <summary>
    /// 0 means standing and 1 fully crouched; the animator's Crouch parameter and remote copies
    /// read this value.
    /// </summary>
    public float CrouchState;
}
